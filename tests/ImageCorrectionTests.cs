/*
 * Checks CorrectionParam's Apf, Ymcd and Pivo parts and its Step. Each setter clamps values that
 * are out of range. Changes in a part are announced on the parent param under a dotted name.
 * Copying between params either includes or leaves out the red-eye settings. The last two tests
 * run ExResize row by row, feeding source lines with SetLine and taking finished rows with
 * GetLine.
 */
using System.Collections.Generic;
using System.Linq;
using PRIVARA.OrderController.Imaging;
using Xunit;

namespace OrderController.Tests
{
    public class ImageCorrectionTests
    {
        /// <summary>
        /// The list is returned live, so names raised after this call keep being added to it in
        /// firing order.
        /// </summary>
        static List<string> Record(System.ComponentModel.INotifyPropertyChanged source)
        {
            var names = new List<string>();
            source.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void ApfValuesAreClampedAndReportedThroughTheParameterWhichTurnsDirty()
        {
            using (var param = new CorrectionParam())
            {
                var names = Record(param);

                // Shadow 25 is stored as 20, Slim -9 as -3, and the out-of-range scene 99 as
                // Filmphoto. The expected names show Dirty raised once before the first part
                // change, and a Scene set also announcing Apf.SceneLevelEnabled.
                param.Apf.Shadow = 25;
                param.Apf.Slim = -9;
                param.Apf.Scene = (ApfScene)99;

                Assert.Equal(20, param.Apf.Shadow);
                Assert.Equal(-3, param.Apf.Slim);
                Assert.Equal(ApfScene.Filmphoto, param.Apf.Scene);
                Assert.True(param.Dirty);
                Assert.Equal(new[] { "Dirty", "Apf.Shadow", "Apf.Slim", "Apf.SceneLevelEnabled", "Apf.Scene" }, names);
            }
        }

        [Fact]
        public void NeedsSamplingFollowsCorrectionAndTheFaceSettings()
        {
            using (var param = new CorrectionParam())
            {
                // A fresh param needs no sampling; Whitening at 2, or Correct on with Whitening
                // back at 0, each make it true.
                Assert.False(param.Apf.NeedsSampling);
                param.Apf.Whitening = 2;
                Assert.True(param.Apf.NeedsSampling);
                param.Apf.Whitening = 0;
                param.Apf.Correct = true;
                Assert.True(param.Apf.NeedsSampling);
            }
        }

        [Fact]
        public void YmcdAndStepAreClampedToTheirRanges()
        {
            using (var param = new CorrectionParam())
            {
                var names = Record(param);

                // The two Ymcd values clamp to different ends, Density to 70 and Yellow to -50,
                // and a Step of 9 becomes Large.
                param.Ymcd.Density = 100;
                param.Ymcd.Yellow = -70;
                param.Step = (ImageCorrectionStep)9;

                Assert.Equal(70, param.Ymcd.Density);
                Assert.Equal(-50, param.Ymcd.Yellow);
                Assert.Equal(ImageCorrectionStep.Large, param.Step);
                Assert.Contains("Ymcd.Density", names);
                Assert.Contains("Step", names);
            }
        }

        [Fact]
        public void EyeListKeepsAtMostFifteenCopiedPoints()
        {
            using (var param = new CorrectionParam())
            {
                var points = Enumerable.Range(0, 20).Select(i => new SpecifiedEyePoint() { PosX = i, PosY = -i }).ToArray();

                // Only the first fifteen of twenty points are kept. Changing the caller's array
                // afterwards does not reach the param, and the kept PosY of -1 reads back as 0.
                param.Pivo.EyeList = points;
                points[1].PosX = 99;

                var eyes = param.Pivo.EyeList;
                Assert.Equal(15, param.Pivo.EyeNum);
                Assert.Equal(1, eyes[1].PosX);
                Assert.Equal(0, eyes[1].PosY);
                Assert.Equal(14, eyes[14].PosX);
            }
        }

        [Fact]
        public void CopyTakesRedEyeSettingsAndCopyWithoutRedEyeKeepsOwn()
        {
            using (var source = new CorrectionParam())
            using (var full = new CorrectionParam())
            using (var partial = new CorrectionParam())
            {
                source.Step = ImageCorrectionStep.Little;
                source.Ymcd.Cyan = 12;
                source.Apf.Contrast = -4;
                source.Pivo.ManualCorrect = true;
                source.Pivo.EyeList = new[] { new SpecifiedEyePoint() { PosX = 7, PosY = 8 } };
                partial.Pivo.AutoCorrect = true;

                // Copy takes Step, Ymcd, Apf and the Pivo manual setting with its eye list.
                // CopyWithoutRedEye takes the same except Pivo, so partial keeps its own
                // AutoCorrect and gets no eyes. Both leave the target Dirty.
                full.Copy(source);
                partial.CopyWithoutRedEye(source);

                foreach (var copy in new[] { full, partial })
                {
                    Assert.Equal(ImageCorrectionStep.Little, copy.Step);
                    Assert.Equal(12, copy.Ymcd.Cyan);
                    Assert.Equal(-4, copy.Apf.Contrast);
                    Assert.True(copy.Dirty);
                }
                Assert.True(full.Pivo.ManualCorrect);
                Assert.Equal(7, full.Pivo.EyeList.Single().PosX);
                Assert.False(partial.Pivo.ManualCorrect);
                Assert.True(partial.Pivo.AutoCorrect);
                Assert.Equal(0, partial.Pivo.EyeNum);
            }
        }

        [Fact]
        public void ExResizeStreamsEveryOutputRowOnceItsSourceRowsArrive()
        {
            using (var resize = new ExResize())
            {
                // Sizes are set between BeginInit and EndInit. Here 4x2 pixels become 2x4, with 3
                // bytes per pixel as the line buffers show.
                resize.BeginInit();
                resize.SrcImageInfo.Width = 4;
                resize.SrcImageInfo.Height = 2;
                resize.DstImageInfo.Width = 2;
                resize.DstImageInfo.Height = 4;
                resize.EndInit();

                var ready = new List<int>();
                var rows = new List<byte[]>();
                foreach (byte level in new byte[] { 0, 200 })
                {
                    // SetLine returns how many output rows are now ready: 0 after the row of 0s
                    // and 4 after the row of 200s. Each ready row is read once with GetLine, the
                    // first being all 0, the last all 200, and the middle ones rising between.
                    int count = resize.SetLine(Enumerable.Repeat(level, 4 * 3).ToArray());
                    ready.Add(count);
                    for (int i = count; i > 0; --i)
                    {
                        var line = new byte[2 * 3];
                        resize.GetLine(line);
                        rows.Add(line);
                    }
                }

                Assert.Equal(new[] { 0, 4 }, ready);
                Assert.Equal(0, rows[0][0]);
                Assert.Equal(200, rows[3][5]);
                Assert.True(rows[1][0] < rows[2][0]);
            }
        }

        [Fact]
        public void ExResizeRejectsAnEmptyImage()
        {
            using (var resize = new ExResize())
            {
                resize.BeginInit();
                resize.DstImageInfo.Width = 2;
                resize.DstImageInfo.Height = 2;
                // The source size is never set, so EndInit throws ArgumentException.
                Assert.Throws<System.ArgumentException>(() => resize.EndInit());
            }
        }
    }
}
