/*
 * Tests unit conversion, TransformData's stored form and geometry, and the database helpers of
 * ImageSourceControllerUtilities. AddImage writes one fixture, order 7 with image 3 on preset 2
 * and correction row 140, which GetParam, CreateCorrectionParam and GetNewPaperSize all read. The
 * AutoFit calls work on plain numbers.
 */
using System.Linq;
using System.Windows;
using PRIVARA.OrderController.Imaging;
using Xunit;

namespace OrderController.Tests
{
    /// <summary>
    /// 001's rules that run without WPF: units, the stored trimming, an image's settings from the
    /// database and the auto-fit print size.
    /// </summary>
    public class ImagingTests
    {
        static void AddImage(TestDatabase test, long printWidth, long printLength, long autoFit, long imageWidth, long imageHeight, string redEyes)
        {
            // Lengths are in micrometres; every call sets the auto-fit bounds to 88900 and 254000
            // and both side margins to 2000.
            test.Run("update T_PRESET_INFO set PRINT_WIDTH = @p1, PRINT_LENGTH = @p2, AUTO_FIT_PRINT = @p3, AUTO_FIT_PRINT_MIN_LENGTH = 88900, AUTO_FIT_PRINT_MAX_LENGTH = 254000, PRINT_MARGIN_LEFT = 2000, PRINT_MARGIN_RIGHT = 2000 where PRESET_ID = 2", printWidth, printLength, autoFit);
            test.Run("insert into T_ORDER(ORDER_ID, PRESET_ID, RECEPTION_TIME) values(7, 2, '2026-12-01 10:00:00')");
            test.Run("insert into T_COLOR_CORRECTION(CORRECTION_ID, CYAN, MAGENTA, YELLOW, BLACK, APF_FLG, APF_LEVEL, SHARPNESS, SLIM) values(140, 2, -4, 6, -8, 1, 3, 5, -2)");
            test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH, PRINT_NUM, ROTATE, OFFSET_X, SCALE, IMAGE_WIDTH, IMAGE_HEIGHT, CORRECTION_ID, REDEYE_POS) values(7, 3, 'a.jpg', 2, 90, 12.5, 0.75, @p1, @p2, 140, @p3)", imageWidth, imageHeight, redEyes);
        }

        [Fact]
        public void MicrometresBecomeInchesAndPrintPixelsAsThePrintEngineAndSheetsUseThem()
        {
            // 005: the 5 mm caption inset at 360 dpi; 001: a 6-inch side; 006: WPF units.
            Assert.Equal(70.866, UnitConversion.ToInch(5000) * 360, 3);
            // 25400 micrometres make an inch, so 152400 gives 6, and ToPx turns one inch into 96
            // WPF units.
            Assert.Equal(6.0, UnitConversion.ToInch(152400));
            Assert.Equal(96.0, 25400d.ToPx());
        }

        [Fact]
        public void StoredTrimmingReadsBackAndAllZerosIsTheTrimmingNeverSet()
        {
            var stored = new TransformData();
            stored.FromDBValues(new double[] { 0, 0, 0, 0 });
            Assert.Equal(TransformData.NotInitialized, stored);
            Assert.NotEqual(TransformData.NotInitialized, TransformData.Identity);

            var edited = new TransformData();
            edited.FromDBValues(new double[] { 12.5, -4, 0.8, 1.5 });
            Assert.NotEqual(TransformData.NotInitialized, edited);
            // The stored values are offset x, offset y, scale and angle; rounding to nine places
            // absorbs floating error from the round trip.
            var values = edited.ToDBValues();
            Assert.Equal(new[] { 12.5, -4, 0.8, 1.5 }, values.Select(v => System.Math.Round(v, 9)));
            Assert.Equal(edited, edited.Clone());
        }

        [Fact]
        public void TheTransformPlacesTheImageCentreAtTheOffsetScaledAndTurned()
        {
            var transform = new TransformData();
            transform.FromDBValues(new double[] { 100, 50, 2, 90 });
            var names = new System.Collections.Generic.List<string>();
            transform.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            // (10, 0) is scaled by 2 to (20, 0), turned 90 degrees to (0, 20), then moved by the
            // offset to (100, 70).
            var point = transform.Value.Transform(new Point(10, 0));
            Assert.Equal(100, point.X, 9);
            Assert.Equal(70, point.Y, 9);
            Assert.Equal(new Point(100, 50), transform.Offset);

            // 005 undoes a reduced load with Scaling and moves part of the scale to a separate
            // pass with SetScale; the angle stays.
            transform.Scaling(1 / 0.5);
            Assert.Equal(4, transform.Scale, 9);
            transform.SetScale(0.8695652173913044);
            Assert.Equal(0.8695652173913044, transform.Scale, 9);
            Assert.Equal(90, transform.Angle, 9);
            transform.SetScale(transform.Scale);
            Assert.Equal(new[] { "TransVector", "TransVector" }, names);

            // The whole image inside the paper, or the paper filled; a quarter turn swaps the sides.
            Assert.Equal(1.0, TransformData.CalculateDefaultScaling(0, 400, 300, 600, 300, true));
            Assert.Equal(1.5, TransformData.CalculateDefaultScaling(0, 400, 300, 600, 300, false));
            Assert.Equal(0.5, TransformData.CalculateDefaultScaling(0, 300, 600, 600, 300, true));
            Assert.Equal(1.0, TransformData.CalculateDefaultScaling(90, 300, 600, 600, 300, true));
        }

        [Fact]
        public void ThePrintEngineBuildsAnImagesCorrectionFromItsDatabaseRow()
        {
            using (var test = new TestDatabase())
            {
                AddImage(test, 88900, 127000, 0, 4000, 3000, "120,45 300,48");

                // The returned view has image columns such as OFFSET_X together with preset
                // columns such as PRINT_WIDTH; an image number that does not exist gives an empty
                // view.
                var rows = ImageSourceControllerUtilities.GetParam(7, 3);
                Assert.Single(rows.Cast<System.Data.DataRowView>());
                var row = rows[0];
                Assert.Equal(88900L, row["PRINT_WIDTH"]);
                Assert.Equal(12.5, row["OFFSET_X"]);
                Assert.Equal(2L, row["PRINT_NUM"]);
                Assert.Empty(ImageSourceControllerUtilities.GetParam(7, 4).Cast<object>());

                // The row's colour columns fill Ymcd, with BLACK going to Density. APF_FLG and
                // APF_LEVEL give Correct and SceneLevel, and the REDEYE_POS x,y pairs become a
                // manual eye list. The new param starts not Dirty.
                using (var param = ImageSourceControllerUtilities.CreateCorrectionParam(row))
                {
                    Assert.Equal(new[] { 6, -4, 2, -8 }, new[] { param.Ymcd.Yellow, param.Ymcd.Magenta, param.Ymcd.Cyan, param.Ymcd.Density });
                    Assert.True(param.Apf.Correct);
                    Assert.Equal(3, param.Apf.SceneLevel);
                    Assert.Equal(5, param.Apf.Sharpness);
                    Assert.Equal(-2, param.Apf.Slim);
                    Assert.True(param.Pivo.ManualCorrect);
                    Assert.Equal(new[] { 120, 45, 300, 48 }, param.Pivo.EyeList.SelectMany(p => new[] { p.PosX, p.PosY }));
                    Assert.False(param.Dirty);
                }
            }
        }

        [Fact]
        public void AutoFitLengthFollowsTheImageWithinItsMarginsAndBounds()
        {
            // 4:3 image, 91 mm wide print with 2 mm side margins: 87 mm of image is 116 mm long.
            var fit = ImageSourceControllerUtilities.AutoFit(4000, 3000, 91000, 127000, null, 88900, 254000, 2000, 0, 2000, 0, null);
            // Item1 is the paper size and Item2 the print size; they are equal unless a fixed
            // paper width is passed.
            Assert.Equal(new Size(91000, 116000), fit.Item2);
            Assert.Equal(fit.Item2, fit.Item1);

            // A panorama stops at the longest length; a fixed paper width is kept for the paper.
            fit = ImageSourceControllerUtilities.AutoFit(9000, 2000, 88900, 127000, 101600, 88900, 254000, 0, 0, 0, 0, null);
            Assert.Equal(new Size(88900, 254000), fit.Item2);
            Assert.Equal(new Size(101600, 254000), fit.Item1);

            // An unknown image size keeps the base length; a square one is held at the shortest.
            Assert.Equal(127000, ImageSourceControllerUtilities.AutoFit(0, 0, 88900, 127000, null, 88900, 254000, 0, 0, 0, 0, null).Item2.Height);
            // A square image 80000 wide would print 80000 long, below the 88900 minimum.
            Assert.Equal(88900, ImageSourceControllerUtilities.AutoFit(500, 500, 80000, 127000, null, 88900, 254000, 0, 0, 0, 0, null).Item2.Height);

            // Turned to show upright (a landscape image at 90, a portrait one at 0), the sizes turn.
            Assert.Equal(new Size(116000, 91000), ImageSourceControllerUtilities.AutoFit(4000, 3000, 91000, 127000, null, 88900, 254000, 2000, 0, 2000, 0, 90).Item2);
            Assert.Equal(new Size(116000, 91000), ImageSourceControllerUtilities.AutoFit(3000, 4000, 91000, 127000, null, 88900, 254000, 2000, 0, 2000, 0, 0).Item2);
            Assert.Equal(new Size(91000, 116000), ImageSourceControllerUtilities.AutoFit(3000, 4000, 91000, 127000, null, 88900, 254000, 2000, 0, 2000, 0, 270).Item2);

            using (var test = new TestDatabase())
            {
                AddImage(test, 91000, 127000, 1, 4000, 3000, null);
                // The fixture has auto-fit on and a 4000x3000 image; an angle of 90 swaps the
                // sides, while 180 gives the same size as 0.
                Assert.Equal(new Size(116000, 91000), ImageSourceControllerUtilities.GetNewPaperSize(7, 3, 90));
                Assert.Equal(new Size(91000, 116000), ImageSourceControllerUtilities.GetNewPaperSize(7, 3, 180));
            }
        }
    }
}
