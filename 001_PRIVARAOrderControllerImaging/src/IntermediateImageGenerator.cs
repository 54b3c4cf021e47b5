using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// Writes beside an original photo a smaller copy, already in the working colour space, which
    /// the judgement, the index sheets and the correction sampling load instead of the original.
    /// </summary>
    public class IntermediateImageGenerator
    {
        public static readonly string FileExtension = ".intermediate.jpg";

        private readonly ColorContext _sourceColorContext;
        private readonly ColorContext _destinationColorContext;

        /// <summary>
        /// in_source is the profile assumed for photos that embed none (null: sRGB); in_destination
        /// is the working colour space the copy is converted to and tagged with.
        /// </summary>
        public IntermediateImageGenerator(ColorContext in_source, ColorContext in_destination)
        {
            _sourceColorContext = in_source;
            _destinationColorContext = in_destination;
        }

        /// <summary>
        /// The copy is halved while its narrow side stays at or above this many pixels.
        /// </summary>
        public int LowerLimitNarrowPixelSize { get; set; }

        public void Generate(string in_originalPath)
        {
            var original = BitmapFrame.Create(new Uri(in_originalPath), BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad);

            // Embedded profiles first, then the default one, as LoadImage tries them.
            var contexts = new List<ColorContext>();
            try
            {
                if (original.ColorContexts != null)
                {
                    contexts.AddRange(original.ColorContexts);
                }
            }
            catch (Exception)
            {
            }
            contexts.Add(_sourceColorContext ?? new ColorContext(PixelFormats.Bgr24));

            BitmapSource source = original;
            var narrow = Math.Min(original.PixelWidth, original.PixelHeight);
            var scale = 1.0;
            while (narrow * scale / 2 >= LowerLimitNarrowPixelSize)
            {
                scale /= 2;
            }
            if (scale < 1)
            {
                source = new TransformedBitmap(source, new ScaleTransform(scale, scale));
            }
            source = new FormatConvertedBitmap(source, PixelFormats.Bgr24, null, 0);
            source.Freeze();

            foreach (var context in contexts)
            {
                try
                {
                    var converted = new ColorConvertedBitmap(source, context, _destinationColorContext, PixelFormats.Bgr24);
                    converted.Freeze();
                    source = converted;
                }
                catch (Exception)
                {
                    continue;
                }
                break;
            }

            // The orientation tag goes along, since LoadImage reads it from whichever file it
            // opens.
            var metadata = new BitmapMetadata("jpg");
            var orientation = (original.Metadata as BitmapMetadata)?.GetQuery("/app1/ifd/{ushort=274}");
            if (orientation != null)
            {
                metadata.SetQuery("/app1/ifd/{ushort=274}", orientation);
            }

            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source, null, metadata,
                new ReadOnlyCollection<ColorContext>(new[] { _destinationColorContext })));
            using (var stream = File.Create(ImageSourceController.GetIntermediateImagePath(in_originalPath)))
            {
                encoder.Save(stream);
            }
        }
    }
}
