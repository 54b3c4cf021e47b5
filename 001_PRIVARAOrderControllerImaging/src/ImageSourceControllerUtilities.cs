using PRIVARA.OrderController.DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// An image's settings as the database keeps them (view V_ORDER_CORRECTION: the image, its
    /// colour correction and its order's preset), and the print geometry worked out from them,
    /// shared by the judgement, the print engine and the index sheets. Sizes are micrometres.
    /// </summary>
    public static class ImageSourceControllerUtilities
    {
        private const string SQLFile = "Imaging.xml";

        private enum ImagingSQL
        {
            GetParam,
        }

        /// <summary>
        /// The resolution TransformData measures the paper in (ImageSourceController.PrintDpi).
        /// </summary>
        private const double PrintDpi = 360;

        /// <summary>
        /// The V_ORDER_CORRECTION row of one image: none when it does not exist, null when the
        /// query fails.
        /// </summary>
        public static DataView GetParam(long in_orderID, long in_imageNo)
        {
            var db = new OrderDBAccessor();
            db.SQLDefFile = Path.Combine(ConfigurationManager.AppSettings["SQLFolder"], SQLFile);
            return db.Execute(ImagingSQL.GetParam.ToString(), in_orderID, in_imageNo) as DataView;
        }

        /// <summary>
        /// The whole correction of the row: YMCD, APF and the red-eye points (in image pixels).
        /// </summary>
        public static CorrectionParam CreateCorrectionParam(DataRowView in_row)
        {
            var param = new CorrectionParam();
            SetYmcd(param.Ymcd, in_row);
            SetApf(param.Apf, in_row);
            var eyes = GetRedEyePoints(in_row);
            var eyeList = new SpecifiedEyePoint[eyes.Count];
            for (int i = 0; i < eyes.Count; i++)
            {
                eyeList[i] = new SpecifiedEyePoint() { PosX = (int)eyes[i].X, PosY = (int)eyes[i].Y };
            }
            param.Pivo.EyeList = eyeList;
            param.Pivo.ManualCorrect = eyes.Count != 0;
            param.Dirty = false;
            return param;
        }

        /// <summary>
        /// What was judged for the image: YMCD, red-eye points, print count, rotation and
        /// trimming (TransformData.NotInitialized when the stored values cannot be read). The APF
        /// values come with CreatePresetParam, so a held correction can be copied in between.
        /// </summary>
        public static void CreateCorrectionParam(ImageSourceController in_src, DataRowView in_row)
        {
            SetYmcd(in_src.Parameter.Ymcd, in_row);
            var eyes = GetRedEyePoints(in_row);
            in_src.RedEyeList = new ObservableCollection<Point>(eyes);
            in_src.Parameter.Pivo.ManualCorrect = eyes.Count != 0;
            in_src.Count = (int)(long)in_row["PRINT_NUM"];
            in_src.Rotate = (int)(long)in_row["ROTATE"];
            var transform = new TransformData();
            try
            {
                transform.FromDBValues(new double[] {
                    (double)in_row["OFFSET_X"],
                    (double)in_row["OFFSET_Y"],
                    (double)in_row["SCALE"],
                    (double)in_row["ANGLE"],
                });
            }
            catch (Exception)
            {
                transform = TransformData.NotInitialized;
            }
            in_src.Transform = transform;
            in_src.Dirty = false;
        }

        /// <summary>
        /// The print settings of the image's preset (paper, margins, auto-fit) and, unless
        /// in_isHoldApf (the APF values were copied from a held image), its APF values.
        /// </summary>
        public static void CreatePresetParam(ImageSourceController in_src, DataRowView in_row, bool in_isHoldApf = false)
        {
            if (!in_isHoldApf)
            {
                SetApf(in_src.Parameter.Apf, in_row);
            }
            in_src.PaperMargin = new Thickness(
                (long)in_row["PRINT_MARGIN_LEFT"],
                (long)in_row["PRINT_MARGIN_TOP"],
                (long)in_row["PRINT_MARGIN_RIGHT"],
                (long)in_row["PRINT_MARGIN_BOTTOM"]);
            in_src.AutoFitPrint = (long)in_row["PRINT_TYPE"] == (long)DBValue.ImagePrintType.Image
                ? (ImageSourceController.AutoFitType)(long)in_row["AUTO_FIT_PRINT"]
                : ImageSourceController.AutoFitType.None;
            if (in_src.AutoFitPrint == ImageSourceController.AutoFitType.None)
            {
                in_src.PaperSize = new Size((long)in_row["PRINT_WIDTH"], (long)in_row["PRINT_LENGTH"]);
            }
            else
            {
                // An untrimmed image is turned by LoadImage as the auto-fit would turn it.
                var rotate = in_src.Transform.Equals(TransformData.NotInitialized) ? (long?)null : in_src.Rotate;
                in_src.PaperSize = AutoFit(in_row, rotate).Item2;
            }
            in_src.Dirty = false;
        }

        /// <summary>
        /// The auto-fit print size of the image for the rotation in_rotate.
        /// </summary>
        public static Size GetNewPaperSize(long in_orderID, long in_imageNo, int in_rotate)
        {
            var param = GetParam(in_orderID, in_imageNo);
            return AutoFit(param[0], in_rotate).Item2;
        }

        /// <summary>
        /// Auto-fit: the print keeps its width and takes the length that gives the image's long
        /// side, within the margins, the image's proportions, bounded by the minimum and maximum
        /// length (the base length when the image size is unknown). Returns the paper (its fixed
        /// width when given) and the print, width first; both turned when in_rotate shows the
        /// image upright (a free rotation, null, lays the long side along the length).
        /// </summary>
        public static Tuple<Size, Size> AutoFit(
            long in_imageWidth, long in_imageHeight,
            long in_printWidth, long in_printLength, long? in_paperWidth,
            long in_minLength, long in_maxLength,
            long in_marginLeft, long in_marginTop, long in_marginRight, long in_marginBottom,
            long? in_rotate)
        {
            double longSide = Math.Max(in_imageWidth, in_imageHeight);
            double shortSide = Math.Min(in_imageWidth, in_imageHeight);
            double length = in_printLength;
            if (shortSide > 0)
            {
                length = (in_printWidth - in_marginLeft - in_marginRight) * longSide / shortSide + in_marginTop + in_marginBottom;
            }
            length = Math.Round(Math.Max(in_minLength, Math.Min(in_maxLength, length)));

            var print = new Size(in_printWidth, length);
            var paper = new Size(in_paperWidth ?? in_printWidth, length);
            var portraitImage = in_imageHeight > in_imageWidth ? 90 : 0;
            if (in_rotate.HasValue && (in_rotate.Value + portraitImage) % 180 != 0)
            {
                print = new Size(print.Height, print.Width);
                paper = new Size(paper.Height, paper.Width);
            }
            return Tuple.Create(paper, print);
        }

        /// <summary>
        /// The trimming LoadImage gives an image never trimmed: portrait images turned by
        /// AutoRotationAngle, the paper (print size less in_margin, laid landscape) filled. The
        /// paper is filled whatever in_scale (the actual-size scaling) says, as the default
        /// FittingMode (Fill) does.
        /// </summary>
        public static void CalculateDefaultTrimming(DataRowView in_row, Thickness in_margin, ref TransformData io_transform, ref long io_rotate, double in_scale)
        {
            var imageWidth = (long)in_row["IMAGE_WIDTH"];
            var imageHeight = (long)in_row["IMAGE_HEIGHT"];
            io_rotate = imageHeight > imageWidth ? ImageSourceController.AutoRotationAngle : 0;

            var autoFit = (long)in_row["AUTO_FIT_PRINT"] != 0 && (long)in_row["PRINT_TYPE"] == (long)DBValue.ImagePrintType.Image;
            var print = autoFit ? AutoFit(in_row, null).Item2 : new Size((long)in_row["PRINT_WIDTH"], (long)in_row["PRINT_LENGTH"]);
            var width = print.Width - (in_margin.Left + in_margin.Right);
            var height = print.Height - (in_margin.Top + in_margin.Bottom);
            if (height > width)
            {
                var swap = width;
                width = height;
                height = swap;
            }

            io_transform = new TransformData();
            io_transform.SetScale(TransformData.CalculateDefaultScaling((int)io_rotate, imageWidth, imageHeight,
                UnitConversion.ToInch(width) * PrintDpi, UnitConversion.ToInch(height) * PrintDpi, false));
        }

        private static Tuple<Size, Size> AutoFit(DataRowView in_row, long? in_rotate)
        {
            return AutoFit(
                (long)in_row["IMAGE_WIDTH"],
                (long)in_row["IMAGE_HEIGHT"],
                (long)in_row["PRINT_WIDTH"],
                (long)in_row["PRINT_LENGTH"],
                in_row["PAPER_WIDTH"] as long?,
                (long)in_row["AUTO_FIT_PRINT_MIN_LENGTH"],
                (long)in_row["AUTO_FIT_PRINT_MAX_LENGTH"],
                (long)in_row["PRINT_MARGIN_LEFT"],
                (long)in_row["PRINT_MARGIN_TOP"],
                (long)in_row["PRINT_MARGIN_RIGHT"],
                (long)in_row["PRINT_MARGIN_BOTTOM"],
                in_rotate);
        }

        private static void SetYmcd(CorrectionParamYmcd io_ymcd, DataRowView in_row)
        {
            io_ymcd.Yellow = (int)(long)in_row["YELLOW"];
            io_ymcd.Magenta = (int)(long)in_row["MAGENTA"];
            io_ymcd.Cyan = (int)(long)in_row["CYAN"];
            io_ymcd.Density = (int)(long)in_row["BLACK"];
        }

        private static void SetApf(CorrectionParamApf io_apf, DataRowView in_row)
        {
            io_apf.Correct = (long)in_row["APF_FLG"] != 0;
            io_apf.Scene = (ApfScene)(int)(long)in_row["APF_MODE"];
            io_apf.SceneLevel = (int)(long)in_row["APF_LEVEL"];
            io_apf.Color = (ApfColor)(int)(long)in_row["COLOR_MODE"];
            io_apf.NoiseLevel = (int)(long)in_row["NOIZE_LEVEL"];
            io_apf.FleshLevel = (int)(long)in_row["FLESH_LEVEL"];
            io_apf.Sharpness = (int)(long)in_row["SHARPNESS"];
            io_apf.Brightness = (int)(long)in_row["BRIGHTNESS"];
            io_apf.Contrast = (int)(long)in_row["CONTRAST"];
            io_apf.Saturation = (int)(long)in_row["SATURATION"];
            io_apf.Smallface = (int)(long)in_row["SMALL_FACE"];
            io_apf.Whitening = (int)(long)in_row["WHITENING"];
            io_apf.Slim = (int)(long)in_row["SLIM"];
        }

        /// <summary>
        /// REDEYE_POS: "x,y" pairs separated by spaces, in image pixels.
        /// </summary>
        private static List<Point> GetRedEyePoints(DataRowView in_row)
        {
            var points = new List<Point>();
            var text = in_row["REDEYE_POS"] as string;
            if (!string.IsNullOrEmpty(text))
            {
                foreach (var pair in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var xy = pair.Split(',');
                    points.Add(new Point(double.Parse(xy[0]), double.Parse(xy[1])));
                }
            }
            return points;
        }
    }
}
