namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using PRIVARA.OrderController.PrinterInterface.Utilities.Exif;
    using Logging;

    /// <summary>
    /// vbmpデータからjpgに変換する。
    /// </summary>
    internal class RgbToJpgConverter : RgbToBmpConverter, IRgbConvertable
    {
        /// <summary>
        /// System sRGB profile, loaded once per instance. Thumbnails are converted to it, and the
        /// Exif sRGB flag is set only when the source context equals it.
        /// </summary>
        private readonly ColorContext sRGB;

        /// <summary>
        /// Gets or sets origin File of this.
        /// </summary>
        public string Origin { get; set; }

        /// <summary>
        /// Gets or sets a value of QualityLevel of Jpeg.
        /// </summary>
        public int QualityLevel { get; set; }

        /// <summary>
        /// Gets or sets a profile-embedded origin file Uri to be used ColorProfile.
        /// </summary>
        public Uri EmbeddedProfile { get; set; }
        
        /// <summary>
        /// Gets paths of bitmap files.
        /// </summary>
        private string Bitmap
        {
            // Intermediate BMP that Save(Stream) writes and then decodes lazily. It must stay on
            // disk until encoding finishes, so only the finalizer deletes it.
            get { return RgbPath + ".bmp"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RgbToJpgConverter"/> class.
        /// </summary>
        public RgbToJpgConverter()
        {
            this.QualityLevel = 75;
            // The profile path depends on the mscms colour-directory lookup done below.
            this.sRGB = new ColorContext(new Uri(Path.Combine(GetColorDirectory(), "sRGB Color Space Profile.icm")));
        }

        /// <summary>
        /// Finalizes an instance of the this.
        /// </summary>
        ~RgbToJpgConverter()
        {
            // Runs on the finalizer thread at an unspecified time after the converter becomes
            // unreachable, so each temporary BMP outlives its Save call until then.
            FileUtilities.Delete(this.Bitmap, 3);
        }

        /// <summary>
        /// Save jpg to the specified path.
        /// </summary>
        /// <param name="in_stream">
        /// jpg destination path.
        /// </param>
        public void Save(Stream in_stream)
        {
            // Writes the BMP first; the frame below reads that file.
            this.Save(this.Bitmap);

            // DelayCreation with no caching reads pixels from the file on demand, which is why the
            // BMP cannot be removed inside this method.
            BitmapSource bitmap = BitmapFrame.Create(new Uri(this.Bitmap), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

            // An explicit embedded profile wins; otherwise the context is derived from the
            // bitmap's pixel format.
            var colorContext = this.EmbeddedProfile != null ? new ColorContext(this.EmbeddedProfile) : new ColorContext(bitmap.Format);
            var thumbnail = this.CreateThumbnail(bitmap, colorContext);
            // Metadata is built from the unrotated bitmap, so Exif width and height are the
            // pre-rotation size. For example, 2000x3000 is recorded while the saved image is
            // 3000x2000.
            var metadata = this.MakeExifMetadata(bitmap, colorContext, thumbnail);
            var profiles = new ReadOnlyCollection<ColorContext>(new List<ColorContext>() { colorContext });

            // Portrait images are rotated to landscape here, and the thumbnail gets the same
            // rotation inside CreateThumbnail.
            bitmap = this.Rotate(bitmap);
            new JpegBitmapEncoder()
            {
                QualityLevel = this.QualityLevel,
                Frames = { BitmapFrame.Create(bitmap, thumbnail, metadata, profiles) }
            }.Save(in_stream);
        }

        /// <summary>
        /// Create thublnail from BitmapSource.
        /// </summary>
        /// <param name="in_source">
        /// Base Image to be created thumbnail.
        /// </param>
        /// <param name="in_colorContext">
        /// Color Profile of in_source.
        /// </param>
        /// <returns>
        /// The created thumbnail.
        /// </returns>
        private BitmapSource CreateThumbnail(BitmapSource in_source, ColorContext in_colorContext)
        {
            var stopWatch = Stopwatch.StartNew();

            // The box is oriented like the source. After Layout and Rotate, a portrait thumbnail
            // also ends up 160x120.
            var thumbSize = in_source.PixelWidth < in_source.PixelHeight ? new Size(120.0, 160.0) : new Size(160.0, 120.0);
            // Example: 3000x2000 into 160x120 gives scale min(0.0533, 0.06) = 0.0533, so the
            // result is 160x106.7. Layout then adds black bands of about 6.7 px above and below.
            var thumbnail = this.Reduce(in_source, thumbSize);
            thumbnail = this.Layout(thumbnail, thumbSize);
            thumbnail = this.Rotate(thumbnail);
            // Conversion runs on the final small image, after rotation, to keep the colour work
            // cheap.
            thumbnail = this.ColorConvert(thumbnail, in_colorContext);
            // The thumbnail goes through a real JPEG round trip, so the embedded thumbnail is
            // already JPEG data.
            thumbnail = this.Compress(thumbnail);

            stopWatch.Stop();
            Trace.WriteLine(string.Format("{0} - Create Thumbnail:{1}[msec]", this.GetType().Name, stopWatch.ElapsedMilliseconds));

            return thumbnail;
        }

        /// <summary>
        /// Reduct in_source to in_size without distorting the aspect ratio.
        /// </summary>
        /// <param name="in_source">
        /// Image to be reducted.
        /// </param>
        /// <param name="in_size">
        /// Reduct size.
        /// </param>
        /// <returns>
        /// Reducted image.
        /// </returns>
        private BitmapSource Reduce(BitmapSource in_source, Size in_size)
        {
            var widthScale = in_size.Width / in_source.PixelWidth;
            var heightScale = in_size.Height / in_source.PixelHeight;
            // Capped at 1.0, so images smaller than the box are never enlarged; Layout just
            // centres them on black.
            var scale = Math.Min(1.0, Math.Min(widthScale, heightScale));

            // scale が1の時は描写上の負荷軽減のため処理を行わない。
            if (scale == 1.0)
            {
                return in_source;
            }

            return new TransformedBitmap(in_source, new ScaleTransform(scale, scale));
        }
        
        /// <summary>
        /// Drawing in_source on center of a rectangle which same as the in_size.
        /// </summary>
        /// <param name="in_source">
        /// Image to be drawing.
        /// </param>
        /// <param name="in_size">
        /// Size of destination drawing.
        /// </param>
        /// <returns>
        /// Drawed image.
        /// </returns>
        private BitmapSource Layout(BitmapSource in_source, Size in_size)
        {
            var drawingVisual = new DrawingVisual();

            using (var drawingContext = drawingVisual.RenderOpen())
            {
                var layoutRect = new Rect(in_size);
                // The black fill shows wherever the reduced image does not cover the box.
                drawingContext.DrawRectangle(Brushes.Black, null, layoutRect);

                // Sized from pixel counts rather than DPI-dependent size. With the 96 DPI target,
                // one unit is one pixel. Offsets can be fractional, as in the 6.7 example.
                var imageRect = new Rect((layoutRect.Width - in_source.PixelWidth) / 2.0, (layoutRect.Height - in_source.PixelHeight) / 2.0, in_source.PixelWidth, in_source.PixelHeight);
                drawingContext.DrawImage(in_source, imageRect);
            }

            // RenderTargetBitmap accepts only Pbgra32. 96 DPI keeps drawing units equal to pixels.
            var result = new RenderTargetBitmap((int)in_size.Width, (int)in_size.Height, 96, 96, PixelFormats.Pbgra32);
            result.Render(drawingVisual);
            return result;
        }

        /// <summary>
        /// Rotate in_source + -90.
        /// </summary>
        /// <param name="in_source">
        /// Image to be rotate.
        /// </param>
        /// <returns>
        /// The self is when the verical length is larger than the horizontal length. Obverse the rotated image.
        /// </returns>
        private BitmapSource Rotate(BitmapSource in_source)
        {
            // True for images taller than wide. Square and landscape images are returned
            // unchanged.
            var isPointlandscape = in_source.PixelWidth < in_source.PixelHeight;

            if (!isPointlandscape)
            {
                return in_source;
            }

            // Swaps width and height; for example, 2000x3000 becomes 3000x2000.
            return new TransformedBitmap(in_source, new RotateTransform(-90.0, 0.5, 0.5));
        }

        /// <summary>
        /// Convert in_source to profile as same as jpeg profile of images.
        /// </summary>
        /// <param name="in_source">
        /// Source Image.
        /// </param>
        /// <param name="in_colorContext">
        /// Profile of in_source.
        /// </param>
        /// <returns>
        /// Colorconverted in_source.
        /// </returns>
        private BitmapSource ColorConvert(BitmapSource in_source, ColorContext in_colorContext)
        {
            try
            {
                if (in_colorContext.Equals(this.sRGB))
                {
                    return in_source;
                }

                // The pixel format is kept, so later encoding sees the same layout as the input.
                return new ColorConvertedBitmap(in_source, in_colorContext, this.sRGB, in_source.Format);
            }
            catch (Exception e)
            {
                Log.OutputLog("Invalid Profile Error:");
                Log.OutputLog(e.Message);
                // A bad profile only costs colour accuracy: the unconverted image is returned so
                // the save still completes.
                return in_source;
            }
        }

        /// <summary>
        /// Compress in_source to jpg.
        /// </summary>
        /// <param name="in_source">
        /// Image to be compressed.
        /// </param>
        /// <returns>
        /// Compressed image.
        /// </returns>
        private BitmapSource Compress(BitmapSource in_source)
        {
            using (var ms = new MemoryStream())
            {
                new JpegBitmapEncoder()
                {
                    // The encoder default quality is used here, not QualityLevel.
                    Frames = { BitmapFrame.Create(in_source) }
                }.Save(ms);
                ms.Seek(0, SeekOrigin.Begin);

                // OnLoad decodes everything now, because the MemoryStream is disposed when the
                // using block ends.
                var jpg = BitmapDecoder.Create(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                return jpg.Frames[0];
            }
        }

        /// <summary>
        /// Make ExifMetadata from BitmapFrame.
        /// </summary>
        /// <param name="in_image">
        /// Base frame for makeing Exif.
        /// </param>
        /// <param name="in_profile">
        /// Profile of in_image.
        /// </param>
        /// <param name="in_thumb">
        /// Thumbnail.
        /// </param>
        /// <returns>
        /// Exif, has no IPTC, XMP or ICC Profile.
        /// </returns>
        private BitmapMetadata MakeExifMetadata(BitmapSource in_image, ColorContext in_profile, BitmapSource in_thumb = null)
        {
            var stopWatch = Stopwatch.StartNew();

            BitmapFrame originalFrame = null;
            BitmapMetadata exifMetadata = null;

            try
            {
                // The file is read fully into memory, so the decoder never holds the origin file
                // open.
                var stream = new MemoryStream(File.ReadAllBytes(this.Origin));
                originalFrame = BitmapFrame.Create(stream);
            }
            catch
            {
                // 未サポートのファイル形式であった場合は、でコードできないためスルーする。
                originalFrame = null;
                Trace.WriteLine(string.Format("{0} - Cannot decode. Origin:{1}[msec]", this.GetType().Name, this.Origin));
            }

            // When Origin is missing or undecodable, null metadata goes into the frame and the
            // JPEG has no Exif.
            if (originalFrame != null)
            {
                var info = new JpegExifMaker.ImageProcessingInfo()
                {
                    Origin = Path.GetFileName(this.Origin),
                    Width = (uint)in_image.PixelWidth,
                    Height = (uint)in_image.PixelHeight,
                    Dpi = this.Dpi,
                    IsSRGBColorSpace = in_profile.Equals(this.sRGB),
                    ThumbExists = in_thumb != null,
                };

                var converter = new JpegExifMaker((BitmapMetadata)originalFrame.Metadata, info);
                exifMetadata = converter.Make();
            }
            else
            {
                exifMetadata = null;
            }

            stopWatch.Stop();
            Trace.WriteLine(string.Format("{0} - Make ExifMetadata:{1}[msec]", this.GetType().Name, stopWatch.ElapsedMilliseconds));

            return exifMetadata;
        }

        /// <summary>
        /// 指定した端末に保存されているカラーディレクトリを取得する
        /// </summary>
        /// <returns>コンピュータに保存されているカラーディレクトリへのフルパス</returns>
        [
            DllImport(
                "mscms.dll",
                CharSet = CharSet.Auto)
        ]

        private static extern bool GetColorDirectory(
            [
                MarshalAs(UnmanagedType.LPTStr)
            ]
            string pMachineName,
            [
                MarshalAs(UnmanagedType.LPTStr)
            ]
            StringBuilder pBuffer,
            ref uint pdwSize);

        /// <summary>
        /// 指定した端末に保存されているカラーディレクトリを取得する
        /// </summary>
        /// <returns>指定した端末に保存されているカラーディレクトリ</returns>
        private static string GetColorDirectory()
        {
            const int Colordirsize = 260;

            var ps = new StringBuilder(Colordirsize);
            var n = (uint)ps.Capacity;

            // A null machine name queries the local machine.
            var success = GetColorDirectory(null, ps, ref n);

            if (!success)
            {
                // On failure the profile path is built from an empty directory.
                return string.Empty;
            }

            return ps.ToString();
        }
    }
}
