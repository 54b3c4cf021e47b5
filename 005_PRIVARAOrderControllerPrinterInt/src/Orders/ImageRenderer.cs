/*
 * Turns one order image into a print-ready bitmap and writes it to a file. The constructor loads
 * configuration and sets the shared default source color context on ImageSourceController. Render
 * reads the order's parameter row, then LoadImage decodes the file, color-converts it and may
 * shrink it, and CreateRenderingParam turns the row into pixel geometry. Render then runs
 * correction, optional pre-shrink, smoothing, affine placement, an optional text overlay,
 * rotation, paper placement with trim marks and an optional final shrink, and keeps the result in
 * RenderedImage. FileOut must follow Render: it rotates, color-converts and encodes that buffer,
 * then disposes and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Threading;

// FluentBitmap
using FluentBitmap;
using FluentBitmap.IO;
using FluentBitmap.Effects;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;

using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.PrinterInterface;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Orders
{
    /// <summary>
    /// Holds one rendered buffer at a time in RenderedImage; Render fills it and FileOut consumes
    /// it, so each FileOut needs a preceding successful Render.
    /// </summary>
    internal class ImageRenderer
    {
        /// <summary>
        /// Selects the FileOut branch: RGB and RGBNonrotation use the raw RGB encoder, Bitmap and
        /// BitmapAutoExpand the BMP encoder; BitmapAutoExpand also changes how Render sizes its
        /// output.
        /// </summary>
        public enum EncodeType
        {
            /// <summary>
            /// 今までのRGB BMPフォーマット
            /// </summary>
            RGB,
            /// <summary>
            /// Same RGB encoding but without the extra 180° turn that RGB applies in FileOut.
            /// </summary>
            RGBNonrotation,
            /// <summary>
            /// BMP output that FileOut resizes to the requested pixel size whenever the rendered
            /// size differs.
            /// </summary>
            Bitmap,
            /// <summary>
            /// BMP output whose longer side Render caps at MaxOutputPixelSize; FileOut keeps the
            /// rendered size as is.
            /// </summary>
            BitmapAutoExpand
        }

        readonly DBAccessAdapter _DB;
        /// <summary>
        /// Loaded in the constructor; its InputProfile decides which color context LoadImage treats
        /// as the default.
        /// </summary>
        readonly ConfigTableAdapter _Config = new ConfigTableAdapter(null);
      
        /// <summary>
        /// DefaultColorContext is set through the type name, so the choice made here applies to
        /// every later user of ImageSourceController, not only this instance.
        /// </summary>
        public ImageRenderer()
        {
            _DB = new DBAccessAdapter(Properties.Settings.Default.XMLFile_Judgement);
            
            _Config.Load();
            // A null default is not an error: LoadImage substitutes a Bgr24 color context for it.
            ImageSourceController.DefaultColorContext = _Config.InputProfile == InputProfileType.AdobeRGB ?
                ImageSourceController.AdobeColorContext : null;

            Log.OutputLog(LogLevel.DebugPoint, "DefaultColorProfile:[{0}]",
                new object[] { ImageSourceController.DefaultColorContext != null ?
                Path.GetFileName(ImageSourceController.DefaultColorContext.ProfileUri.LocalPath) : string.Empty });
        }

        /// <summary>
        /// Set by Render and cleared to null by FileOut or by a failed render; FileOut throws
        /// InvalidOperationException while it is null.
        /// </summary>
        public UtilContainerBuffer RenderedImage { get; private set; }

        /// <summary>
        /// Only the first parameter row is used. When GetParam returns null or no rows, nothing is
        /// rendered, RenderedImage keeps its previous value and only the elapsed time is traced.
        /// All rendering geometry is computed at 360 dpi.
        /// </summary>
        public void Render(long in_orderID, long in_imageNo, PrinterInterface.Printers.PrintParameter in_param, FormattedText in_frontPrint, OrderPrintSetting in_orderSetting, EncodeType in_encodeType)
        {
            Stopwatch sw = Stopwatch.StartNew();

            var param = ImageSourceControllerUtilities.GetParam(in_orderID, in_imageNo);
            if (param != null && param.Count != 0)
            {
                var cancel = CancellationToken.None;

                UnmanagedBitmapBuffer bitmap;
                double dpi = 96;
                double? scale;
                // The buffer is built while the stream is still open because LoadImage decodes
                // with BitmapCacheOption.None, which reads pixels from the stream when they are
                // requested.
                using (FileStream stream = new FileStream(in_param.Path, FileMode.Open, FileAccess.Read))
                {
                    var renderedSource = LoadImage(stream, out scale);
                    // The source dpi feeds CreateRenderingParam, which uses 360 / dpi as the scale
                    // when the row has no stored transform; 96 dpi gives 3.75.
                    dpi = renderedSource.DpiX;
                    bitmap = renderedSource.CreateBuffer<UnmanagedBitmapBuffer>();
                }
                // Forces the large decoded source to be reclaimed before the effect chain
                // allocates more full-size buffers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                var correctionParam = ImageSourceControllerUtilities.CreateCorrectionParam(param[0]);
                // Tuple items: 1 angle added to the image angle, 2 print size in pixels, 3 margin
                // in pixels, 4 paper rotation, 5 paper size in pixels, 6 paper offset in pixels, 7
                // image transform.
                var renderingParam = CreateRenderingParam(param[0], in_param.Rotation, in_orderSetting.JudgementEnabled, 360, dpi);

                // Same two tests CreateRenderingParam makes; either one enables trim marks below.
                bool FixedWith = param[0]["PAPER_WIDTH"] is System.DBNull == false && param[0]["PAPER_LENGTH"] is System.DBNull == false;
                bool AutoFitPrint = (long)param[0]["AUTO_FIT_PRINT"] != 0 && (long)param[0]["PRINT_TYPE"] == (long)PRIVARA.OrderController.DB.DBValue.ImagePrintType.Image;

                var offsetParam = renderingParam.Item7;

                // The stored transform refers to the full-size image, so when LoadImage shrank it
                // the transform is rescaled by the inverse; a load scale of 0.5 gives 2.0.
                if (scale.HasValue)
                {
                    var tmpScale = 1.0 / scale.Value;
                    offsetParam.Scaling(tmpScale);
                }

                var printSize = renderingParam.Item2;
                var marginPx = renderingParam.Item3;
                var paperSize = renderingParam.Item5;
                var paperOffset = renderingParam.Item6;
                Log.OutputLog(LogLevel.DebugPoint, "RenderingParam:Print<{0}, ({1}x{2}), ({3},{4},{5},{6})>, Paper<{7}, ({8}x{9}), ({10},{11})>",
                    renderingParam.Item1,
                    printSize.Width, printSize.Height,
                    marginPx.Left, marginPx.Top, marginPx.Right, marginPx.Bottom,
                    renderingParam.Item4,
                    paperSize.Width, paperSize.Height,
                    paperOffset.X, paperOffset.Y);

                string intermediatePath = ImageSourceController.GetIntermediateImagePath(in_param.Path);
                // Correction runs in place on the loaded buffer, so it needs no separate output
                // buffer.
                var effect = new ApfEffect<UnmanagedBitmapBuffer>(new ImageCorrection(), correctionParam)
                {
                    SamplingPath = intermediatePath,
                    OriginalPath = in_param.Path
                };
                Log.OutputLog(LogLevel.DebugPoint, "[Original Scale]: " + offsetParam.Scale);
                ManagedScaleEffect<UnmanagedBitmapBuffer> scaleEffect = null;

                var bmpBkgColor = in_orderSetting.PrintMarginColor;
                // The threshold is 1/1.15. Below it the shrink is split: ManagedScaleEffect scales
                // by Scale × 1.15 and the affine step keeps 1/1.15, so the product is still the
                // original. Example: Scale 0.5 gives a fant scale of 0.575, and 0.575 × 0.8696 ≈
                // 0.5.
                if (offsetParam.Scale < 0.8695652173913044)
                {
                    var fantScale = offsetParam.Scale * 1.15;
                    scaleEffect = new ManagedScaleEffect<UnmanagedBitmapBuffer>(fantScale);
                    Log.OutputLog(LogLevel.DebugPoint, "[Fant Scale]: " + fantScale);
                    offsetParam.SetScale(0.8695652173913044);
                }

                // Only the exact, case-sensitive value "true" selects Spline; a missing, empty or
                // any other value keeps Cubic.
                var englishSetting = System.Configuration.ConfigurationManager.AppSettings["V3LikeRendering"];
                InterpolationTypes interpolation = InterpolationTypes.Cubic;
                if (string.IsNullOrEmpty(englishSetting))
                {
                    interpolation = InterpolationTypes.Cubic;
                }
                else if (englishSetting.Equals("true"))
                {
                    interpolation = InterpolationTypes.Spline;
                }
                // Places the image into the print area, turning it by its own angle plus the
                // snapped rotation; uncovered pixels get the order's margin color.
                var affineEffect = new UtilAffineEffect(printSize, offsetParam.Offset, offsetParam.Scale, offsetParam.Angle + renderingParam.Item1, marginPx, bmpBkgColor, interpolation);
                var rotateEffect = new UtilRotateEffect<UtilContainerBuffer>(renderingParam.Item4, InterpolationTypes.NearestNeighbor);
                // Puts the rotated print onto the full paper canvas at the paper offset with no
                // scaling or turning.
                var affineExEffect = new UtilAffineExEffect(paperSize, paperOffset, 1.0, 0, new Thickness(0.0), bmpBkgColor, InterpolationTypes.NearestNeighbor);
                if (FixedWith || AutoFitPrint)
                {
                    // Trim marks are drawn only for fixed-size paper or auto-fit prints.
                    var trimMarkOffset = CreateTrimMarkOffset(paperSize, paperOffset, renderingParam.Item4, printSize, marginPx);
                    int trimMarkLength = 10000d.ToPixel(360);
                    int trimMarkMargin = 3000d.ToPixel(360);
                    affineExEffect.SetTrimMark(trimMarkOffset.Item1, trimMarkOffset.Item2, Colors.Black, trimMarkLength, trimMarkMargin, 3);
                }
                // Each stage disposes its input once its output exists, so only about two
                // full-size buffers are alive at once.
                try
                {
                    effect.Effect(bitmap, bitmap, cancel);
                    effect.Dispose();

                    if (scaleEffect != null)
                    {
                        var tmpBitmap = scaleEffect.Effect(bitmap, cancel);
                        bitmap.Dispose();
                        bitmap = tmpBitmap;

                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }

                    var smoothEffect = new ExSmoothEffect<UnmanagedBitmapBuffer>();
                    smoothEffect.Effect(bitmap, cancel);
                    var workBitmap = bitmap.Convert<UnmanagedBitmapBuffer, UtilContainerBuffer>();
                    bitmap.Dispose();
                    var renderedBitmap = affineEffect.Effect(workBitmap, cancel);
                    workBitmap.Dispose();

                    // With no front text this aliases renderedBitmap, so the later Dispose of
                    // renderedBitmap2 frees that buffer exactly once.
                    var renderedBitmap2 = renderedBitmap;
                    if (in_frontPrint != null)
                    {
                        // Offset and text are both measured at 360 dpi, matching the rendered
                        // buffer.
                        var frontOffset = CreateFrontPrintOffset(renderedBitmap2.PixelWidth, renderedBitmap2.PixelHeight, in_frontPrint, marginPx);
                        var frontPrintSource = in_frontPrint.ToFluentBitmapSource<UnmanagedBitmapBuffer>(360, System.Windows.Media.PixelFormats.Pbgra32);
                        var frontPrintEffect = new ManagedComposeEffect<UtilContainerBuffer>(frontPrintSource, frontOffset);
                        renderedBitmap2 = frontPrintEffect.Effect(renderedBitmap, cancel);
                        renderedBitmap.Dispose();
                    }

                    var renderedBitmap3 = rotateEffect.Effect(renderedBitmap2, cancel);
                    renderedBitmap2.Dispose();
                    var renderedBitmap4 = affineExEffect.Effect(renderedBitmap3, cancel);
                    renderedBitmap3.Dispose();

                    int maxOutputPixelSize = (int)Properties.Settings.Default.MaxOutputPixelSize;
                    var realSize = Math.Max(paperSize.Width, paperSize.Height);
                    // Only BitmapAutoExpand shrinks here. Example: paper 8000×5000 px with a 6000
                    // limit gives ratio 0.75 and 6000×3750.
                    if (realSize > maxOutputPixelSize && in_encodeType == EncodeType.BitmapAutoExpand)
                    {
                        var ratio = (double)maxOutputPixelSize / realSize;
                        var resizeWidth = (int)(paperSize.Width * ratio);
                        var resizeHeight = (int)(paperSize.Height * ratio);
                        UtilResizeEffect resizeEffect = new UtilResizeEffect(resizeWidth, resizeHeight);
                        RenderedImage = resizeEffect.Effect(renderedBitmap4, cancel);
                        renderedBitmap4.Dispose();
                    }
                    else
                    {
                        RenderedImage = renderedBitmap4;
                    }
                }
                catch (Exception ex)
                {
                    // The result is cleared so that a following FileOut refuses to run; the
                    // exception is then rethrown unchanged.
                    Log.OutputLog(LogLevel.Error, ex.Message);
                    RenderedImage = null;

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

                    throw;
                }
            }

            var result = string.Format("RenderImage: elapsed({0})", sw.ElapsedMilliseconds); ;
            Trace.WriteLine(result);
        }

        /// <summary>
        /// Decodes with the embedded profile ignored, then applies it manually. Candidate source
        /// contexts are the embedded ones first and the default last, falling back to a Bgr24
        /// context. Each is tried in turn to convert into Adobe RGB, and the first that does not
        /// throw wins. If every conversion throws, the unconverted, possibly shrunk frame is
        /// returned.
        /// </summary>
        BitmapSource LoadImage(Stream stream, out double? out_scale)
        {
            var frame = BitmapFrame.Create(stream, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);
            bool hasColorContext = false;
            try
            {
                // Reading ColorContexts can throw for some formats; that case is treated as having
                // no embedded profile.
                hasColorContext = frame.ColorContexts == null ? false : frame.ColorContexts.Count > 0;
            }
            catch (Exception) { }
            // One extra slot is kept at the end for the default context.
            var colorSource = new ColorContext[hasColorContext ? frame.ColorContexts.Count + 1 : 1];
            int lastIndex = 0;
            if (hasColorContext)
            {
                frame.ColorContexts.CopyTo(colorSource, 0);
                lastIndex = frame.ColorContexts.Count;
            }
            // Adobe RGBはColorContextがnullの場合がある
            colorSource[lastIndex] = ImageSourceController.DefaultColorContext;   // 決め打ちの色

            if (null == colorSource[lastIndex])
            {
                colorSource[lastIndex] = new ColorContext(PixelFormats.Bgr24);
            }

            BitmapSource original = frame;
            var maxSize = (int)Properties.Settings.Default.MaxRenderingPixelSize;
            out_scale = null;
            // A limit of zero or less disables shrinking and leaves out_scale null. Example:
            // 8000×6000 with a 4000 limit gives scales of 0.5 and 0.667, so the image is shrunk by
            // 0.5 to 4000×3000 and out_scale is 0.5.
            if (maxSize > 0)
            {
                var pixelWidth = frame.PixelWidth;
                var pixelHeight = frame.PixelHeight;
                var scaleX = (double)maxSize / pixelWidth;
                var scaleY = (double)maxSize / pixelHeight;
                var smaller = Math.Min(scaleX, scaleY);
                if (smaller < 1)    // 大きい場合はサイズを落とす
                {
                    original = frame.ToTransformedBitmap(new ScaleTransform(smaller, smaller));
                    out_scale = smaller;
                }
            }
            var sourceFmt = original.ToFormatConvertedBitmap(PixelFormats.Bgr24, null, 0);

            foreach (var item in colorSource)
            {
                try
                {
                    original = sourceFmt.ToColorConvertedBitmap(item, ImageSourceController.AdobeColorContext, PixelFormats.Bgr24);
                }
                catch (Exception)
                {
                    continue;
                }
                break;
            }

            // Freezing makes the bitmap immutable so it can be read from other threads.
            original.Freeze();
            return original;
        }

        /// <summary>
        /// Anchors the text's top-left so that the text ends at the bottom-right, inside the right
        /// and bottom margins (negative margins count as zero) plus a fixed gap. FormattedText
        /// sizes are in 1/96-inch units, so 96 becomes 360 px.
        /// </summary>
        Point CreateFrontPrintOffset(int imageWidth, int imageHeight, FormattedText in_frontPrint, Thickness marginPx)
        {
            double marginMm = 5000;
            Size textSize = new Size(in_frontPrint.Width / 96 * 360, in_frontPrint.Height / 96 * 360);
            double offset = UnitConversion.ToInch(marginMm) * 360;

            double x = imageWidth - Math.Max(marginPx.Right, 0) - textSize.Width - offset;
            double y = imageHeight - Math.Max(marginPx.Bottom, 0) - textSize.Height - offset;

            return new Point(x, y);
        }

        /// <summary>
        /// Returns the print area's size on the paper and its top-left corner, centered on the
        /// paper plus the offset. At 90° or 270° the area's sides swap. Example: paper 1000×800
        /// with image 600×400 gives (200,200) at 0°, and 400×600 at (300,100) at 90°.
        /// </summary>
        Tuple<Size, Point> CreateTrimMarkOffset(Size paperSize, Point paperOffset, int rot, Size imageSize, Thickness margin)
        {
            bool isRotated = rot % 180 != 0;
            Size viewPortSize = isRotated ? new Size(imageSize.Height, imageSize.Width) : imageSize;
            double x = paperSize.Width / 2 + paperOffset.X - viewPortSize.Width / 2;
            double y = paperSize.Height / 2 + paperOffset.Y - viewPortSize.Height / 2;
            return Tuple.Create(viewPortSize, new Point(x, y));
        }

        /// <summary>
        /// Converts one parameter row into the geometry Render needs. It first settles the image
        /// transform, either stored or defaulted, then the paper size for auto-fit, fixed or plain
        /// prints. Next come the paper offset and rotation for the printer rotation, then a swap to
        /// landscape print size. Finally everything is converted to pixels.
        /// </summary>
        Tuple<int, Size, Thickness, int, Size, Point, TransformData> CreateRenderingParam(
            DataRowView in_row,
            PrinterInterface.Printers.PrintParameter.RotateAngle in_rotation,
            bool in_isJudged,
            int in_dpi,
            double in_imageDpi)
        {
            bool fixedWith = in_row["PAPER_WIDTH"] is System.DBNull == false && in_row["PAPER_LENGTH"] is System.DBNull == false;
            bool autoFitPrint = (long)in_row["AUTO_FIT_PRINT"] != 0 && (long)in_row["PRINT_TYPE"] == (long)PRIVARA.OrderController.DB.DBValue.ImagePrintType.Image;
            // Only negative PAPER_MARGIN values count, as positive amounts, and the columns land
            // on opposite slots: a RIGHT of -20 becomes Left 20. Positive values become 0. Later
            // code reads only the horizontal and vertical sums.
            Thickness printMarginInch = new Thickness(Math.Abs(Math.Min(0, (long)in_row["PAPER_MARGIN_RIGHT"])),
                                                      Math.Abs(Math.Min(0, (long)in_row["PAPER_MARGIN_BOTTOM"])),
                                                      Math.Abs(Math.Min(0, (long)in_row["PAPER_MARGIN_LEFT"])),
                                                      Math.Abs(Math.Min(0, (long)in_row["PAPER_MARGIN_TOP"])));

            // These values may be negative; they become the pixel margins and also drive the paper
            // offset shift below.
            Thickness paperMarginInch = new Thickness(
                  (long)in_row["PRINT_MARGIN_LEFT"],
                  (long)in_row["PRINT_MARGIN_TOP"],
                  (long)in_row["PRINT_MARGIN_RIGHT"],
                  (long)in_row["PRINT_MARGIN_BOTTOM"]);
            long rotate = (long)in_row["ROTATE"];
            TransformData offsetParam = new TransformData();
            // Any failed read or cast, such as a DBNull, falls back to NotInitialized, which
            // triggers default trimming.
            try
            {
                offsetParam.FromDBValues(new double[]{
                    (double)in_row["OFFSET_X"],
                    (double)in_row["OFFSET_Y"],
                    (double)in_row["SCALE"],
                    (double)in_row["ANGLE"],
                    });
            }
            catch
            {
                offsetParam = TransformData.NotInitialized;
            }

            bool isMakeOffset = true;
            if (offsetParam.Equals(TransformData.NotInitialized))
            {
                isMakeOffset = false;
                // The default trimming gets the render-to-source dpi ratio and may also change
                // rotate.
                double scale = in_dpi / in_imageDpi;
                // 印刷サイズ計算
                ImageSourceControllerUtilities.CalculateDefaultTrimming(in_row, paperMarginInch, ref offsetParam, ref rotate, scale);
            }

            Size printSize = new Size((long)in_row["PRINT_WIDTH"], (long)in_row["PRINT_LENGTH"]);

            int rotationAngle = (int)rotate;
            Size paperSize = Size.Empty;
            Size paperMargin = new Size(printMarginInch.Left + printMarginInch.Right, printMarginInch.Top + printMarginInch.Bottom);
            Point paperOffset = new Point(0, 0);
            int paperRotate = 0;

            // Orientation is taken from the row before any swap below.
            bool isVertical = (long)in_row["IMAGE_HEIGHT"] > (long)in_row["IMAGE_WIDTH"];
            bool isPaperVertical = printSize.Height > printSize.Width;
            if (autoFitPrint)    // AutoFit
            {
                // The stored rotation is fixed for AutoFit only when a stored transform existed;
                // otherwise AutoFit may choose it.
                long? fixedRotation = isMakeOffset ? rotate : (long?)null;
                var trimmingInfo = ImageSourceControllerUtilities.AutoFit(
                    (long)in_row["IMAGE_WIDTH"],
                    (long)in_row["IMAGE_HEIGHT"],
                    (long)in_row["PRINT_WIDTH"],
                    (long)in_row["PRINT_LENGTH"],
                    in_row.Row.Field<long?>("PAPER_WIDTH"),
                    (long)in_row["AUTO_FIT_PRINT_MIN_LENGTH"],
                    (long)in_row["AUTO_FIT_PRINT_MAX_LENGTH"],
                    (long)in_row["PRINT_MARGIN_LEFT"],
                    (long)in_row["PRINT_MARGIN_TOP"],
                    (long)in_row["PRINT_MARGIN_RIGHT"],
                    (long)in_row["PRINT_MARGIN_BOTTOM"],
                    fixedRotation);
                printSize = trimmingInfo.Item2;
                paperSize = trimmingInfo.Item1;
                // A vertical image is snapped to an odd multiple of 90°, any other to a multiple
                // of 180°. Traces: vertical image on vertical print, rotate 0 gives 90; vertical
                // image on landscape print, rotate 0 gives -90; horizontal image on vertical
                // print, rotate 90 gives 180.
                if (isVertical)
                {
                    rotationAngle = isPaperVertical ?
                        rotationAngle - rotationAngle % 180 + 90 :
                        rotationAngle + 90 - (rotationAngle + 90) % 180 - 90;
                }
                else
                {
                    int tmp = (isPaperVertical ? rotationAngle + 90 : rotationAngle);
                    rotationAngle = tmp - tmp % 180;
                }
            }
            else if (fixedWith)
            {
                paperSize = new Size((long)in_row["PAPER_WIDTH"], (long)in_row["PAPER_LENGTH"]);
            }
            else
            {
                paperSize = printSize;
            }
            // Position columns are crossed and become factors on half the spare paper: PRINT_POS_Y
            // 1 gives 0 (centered), 0 gives +1 and 2 gives -1.
            var paperPos = new Point(1 - (long)in_row["PRINT_POS_Y"], (long)in_row["PRINT_POS_X"] - 1);
            // Half the spare paper on each axis; paper 1000 wide with print 800 gives 100.
            var printOffset = new Point((paperSize.Width - printSize.Width) / 2, (paperSize.Height - printSize.Height) / 2);

            // Shifts by half the difference between negative print margins on opposite sides.
            paperOffset.X -= (Math.Max(-paperMarginInch.Left, 0) - Math.Max(-paperMarginInch.Right, 0)) / 2;
            paperOffset.Y -= (Math.Max(-paperMarginInch.Top, 0) - Math.Max(-paperMarginInch.Bottom, 0)) / 2;

            // Without printer rotation the paper sides and axes keep their order; otherwise both
            // are swapped and the enum's value becomes the paper rotation.
            if (in_rotation == PrinterInterface.Printers.PrintParameter.RotateAngle.None)
            {
                paperMargin.Width += paperSize.Width;
                paperMargin.Height += paperSize.Height;
                paperOffset.X += paperPos.X * printOffset.X;
                paperOffset.Y += paperPos.Y * printOffset.Y;
                paperRotate = 0;
            }
            else
            {
                paperMargin.Width += paperSize.Height;
                paperMargin.Height += paperSize.Width;
                paperOffset.X += paperPos.Y * printOffset.Y;
                paperOffset.Y += paperPos.X * printOffset.X;
                paperRotate = (int)in_rotation;
            }

            // 180°単位でサイズが入れ替わるので自動回転時にローテート量を修正、手動設定の場合はサイズのスワップ
            if (autoFitPrint)
            {
                var imageRotAngle = isVertical ? 90 : 0;
                // 90°回転させる場合と、サイズを入れ替えした場合の差分処理(XOR)を行う
                bool needSwap = isPaperVertical ? ((rotate + imageRotAngle) % 180 == 0) : ((rotate + imageRotAngle) % 180 != 0);
                if (needSwap)
                {
                    printSize = new Size(printSize.Height, printSize.Width);
                    paperRotate -= ImageSourceController.AutoRotationAngle;
                    // Rotates the margins one step: new Left takes old Top, Top takes Right, Right
                    // takes Bottom and Bottom takes Left.
                    paperMarginInch = new Thickness(paperMarginInch.Top, paperMarginInch.Right, paperMarginInch.Bottom, paperMarginInch.Left);
                }
            }
            else
            {
                // For manual prints a portrait print size is always made landscape, with the paper
                // rotation and margins turned to match.
                if (printSize.Height > printSize.Width)
                {
                    printSize = new Size(printSize.Height, printSize.Width);
                    paperRotate -= ImageSourceController.AutoRotationAngle;
                    paperMarginInch = new Thickness(paperMarginInch.Top, paperMarginInch.Right, paperMarginInch.Bottom, paperMarginInch.Left);
                }
            }
            // Print and paper sizes use in_dpi, but margins always use 360; Render passes 360, so
            // both agree.
            var printSizePx = new Size(printSize.Width.ToPixel(in_dpi), printSize.Height.ToPixel(in_dpi));
            var marginPx = new Thickness(paperMarginInch.Left.ToPixel(360), paperMarginInch.Top.ToPixel(360), paperMarginInch.Right.ToPixel(360), paperMarginInch.Bottom.ToPixel(360));
            var paperSizePx = new Size(paperMargin.Width.ToPixel(in_dpi), paperMargin.Height.ToPixel(in_dpi));
            var paperOffsetPx = new Point(paperOffset.X.ToPixel(in_dpi), paperOffset.Y.ToPixel(in_dpi));

            return Tuple.Create(rotationAngle, printSizePx, marginPx, paperRotate, paperSizePx, paperOffsetPx, offsetParam);
        }

        /// <summary>
        /// Consumes RenderedImage. The finally block disposes and clears it on success or failure,
        /// so a second call without a new Render throws.
        /// </summary>
        public void FileOut(string in_filePath, Uri in_colorProfile, Size in_pixRenderingSize, EncodeType in_encodeType)
        {
            var cancel = CancellationToken.None;

            if (RenderedImage == null)
            {
                throw new InvalidOperationException("not rendered.");
            }
            try
            {
                using (FileStream file = new FileStream(in_filePath, FileMode.Create))
                {
                    switch (in_encodeType)
                    {
                        case EncodeType.Bitmap:
                        case EncodeType.BitmapAutoExpand:
                            var tmpBuffer = RenderedImage;
                            // Only Bitmap resizes to in_pixRenderingSize; BitmapAutoExpand keeps
                            // what Render produced.
                            bool needResize = in_encodeType == EncodeType.Bitmap &&
                                (in_pixRenderingSize.Width != tmpBuffer.PixelWidth || in_pixRenderingSize.Height != tmpBuffer.PixelHeight);
                            if (needResize)
                            {
                                var resizeEffect = new UtilResizeEffect((int)in_pixRenderingSize.Width, (int)in_pixRenderingSize.Height);
                                tmpBuffer = resizeEffect.Effect(RenderedImage, cancel);
                                RenderedImage.Dispose();
                            }
                            // BMP output is always turned 180°.
                            var bmpRotateEffect = new UtilRotateEffect<UtilContainerBuffer>(180, InterpolationTypes.NearestNeighbor);
                            var bmpRotateBitmap = bmpRotateEffect.Effect(tmpBuffer, cancel);
                            tmpBuffer.Dispose();

                            var renderedColor = in_colorProfile != null ? new ColorContext(in_colorProfile) : ImageSourceController.AdobeColorContext;
                            // The source is always Adobe RGB, matching LoadImage's target. Without
                            // a profile the target is also Adobe RGB, so the conversion keeps
                            // colors as they are.
                            var renderedColorUri = ImageSourceController.AdobeColorContext.ProfileUri;
                            var printColorUri = in_colorProfile ?? renderedColorUri;

                            var convertEffect = new ColorConvertEffect<UtilContainerBuffer>(renderedColorUri.LocalPath, printColorUri.LocalPath, PixelFormats.Bgr24);
                            var convertBitmap = convertEffect.Effect(bmpRotateBitmap, cancel);
                            bmpRotateBitmap.Dispose();

                            var converter = new BmpFluentEncoder()
                            {
                                Source = convertBitmap as BitmapBufferBase,
                            };
                            converter.Save(file);
                            convertBitmap.Dispose();
                            break;
                        case EncodeType.RGB:
                        case EncodeType.RGBNonrotation:
                            var renderedBitmap = RenderedImage;
                            // Only RGB turns the image 180°; RGBNonrotation encodes it as
                            // rendered.
                            if (in_encodeType == EncodeType.RGB)
                            {
                                var rotateEffect = new UtilRotateEffect<UtilContainerBuffer>(180, InterpolationTypes.NearestNeighbor);
                                renderedBitmap = rotateEffect.Effect(renderedBitmap, cancel);
                                RenderedImage.Dispose();
                            }

                            var renderedPrinterColor = in_colorProfile != null ? new ColorContext(in_colorProfile) : ImageSourceController.AdobeColorContext;
                            var renderedPrinterColorUri = ImageSourceController.AdobeColorContext.ProfileUri;
                            var outputColorUri = in_colorProfile ?? renderedPrinterColorUri;

                            var printerConvertEffect = new ColorConvertEffect<UtilContainerBuffer>(renderedPrinterColorUri.LocalPath, outputColorUri.LocalPath, PixelFormats.Bgr24);
                            var printerConvertBitmap = printerConvertEffect.Effect(renderedBitmap, cancel);
                            renderedBitmap.Dispose();

                            var fluidEncoder = new RgbFluentEncoder() { InvertRgb = true };
                            fluidEncoder.Source = printerConvertBitmap as BitmapBufferBase;
                            fluidEncoder.Save(file);
                            printerConvertBitmap.Dispose();

                            Log.OutputLog(LogLevel.Information, "PrintColorProfile:[{0}]",
                                new object[] { outputColorUri != null ? Path.GetFileName(outputColorUri.LocalPath) : string.Empty });
                            break;
                    }
                }
            }
            finally
            {
                // Runs on every path, so the buffer never outlives one FileOut call.
                RenderedImage.Dispose();
                RenderedImage = null;
            }
        }
    }
}
