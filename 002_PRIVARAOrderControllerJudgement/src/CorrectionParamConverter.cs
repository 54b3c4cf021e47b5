/*
 * Builds a display summary of a CorrectionParam from localized format strings. The YMCD part and
 * the APF colour part are always included. Sharpness, brightness, contrast, saturation, noise and
 * flesh levels are appended only when they are non-zero, and scene information is appended only
 * when correction is on. Pieces appear in the order they are appended.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(Imaging.CorrectionParam), typeof(string))]
    public class CorrectionParamConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object in_value, System.Type in_targetType, object in_parameter, CultureInfo in_culture)
        {
            Imaging.CorrectionParam _this = in_value as Imaging.CorrectionParam;
            // Any input other than a CorrectionParam, including null, gives UnsetValue, so the
            // binding falls back to its own default.
            if (_this == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // One variable is reused for three different converters: YMCD values, APF colour and
            // APF scene.
            IValueConverter _converter;

            // Each of the four YMCD channels is converted to text separately and fills its own
            // placeholder in the YMCD format string. These sub-converters are given
            // CultureInfo.CurrentCulture rather than the culture passed in.
            _converter = new Imaging.YmcdConverter();
            string _buf = string.Format(
                    SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Ymcd
                    , _converter.Convert(_this.Ymcd.Yellow, typeof(string), null, CultureInfo.CurrentCulture) as string
                    , _converter.Convert(_this.Ymcd.Magenta, typeof(string), null, CultureInfo.CurrentCulture) as string
                    , _converter.Convert(_this.Ymcd.Cyan, typeof(string), null, CultureInfo.CurrentCulture) as string
                    , _converter.Convert(_this.Ymcd.Density, typeof(string), null, CultureInfo.CurrentCulture) as string
                );

            // A level of 0 is left out of the summary. For example, with only Brightness at 2, the
            // only level part added is the brightness part.
            if (_this.Apf.Sharpness != 0)
            {
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Sharpness
                        , _this.Apf.Sharpness
                    );
            }
            if (_this.Apf.Brightness != 0)
            {
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Brightness
                        , _this.Apf.Brightness
                    );
            }
            if (_this.Apf.Contrast != 0)
            {
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Contrast
                        , _this.Apf.Contrast
                    );
            }
            if (_this.Apf.Saturation != 0)
            {
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Saturation
                        , _this.Apf.Saturation
                    );
            }

            // Colour is always appended, even when it is the default, because it has no zero
            // check.
            _converter = new Imaging.ApfColorConverter();
            string _val = _converter.Convert(_this.Apf.Color, typeof(string), null, CultureInfo.CurrentCulture) as string;
            _buf += string.Format(
                    SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Color
                    , _val
                );

            // Noise and flesh follow the same rule as the other levels: a value of 0 is not shown.
            if (_this.Apf.NoiseLevel != 0)
            {
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Noise
                        , _this.Apf.NoiseLevel
                    );
            }
            if (_this.Apf.FleshLevel != 0)
            {
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Flesh
                        , _this.Apf.FleshLevel
                    );
            }

            // Scene text needs correction switched on and a scene other than None. Its level is
            // shown only inside this case.
            if (_this.Apf.Correct && _this.Apf.Scene != Imaging.ApfScene.None)
            {
                _converter = new Imaging.ApfSceneConverter();
                _val = _converter.Convert(_this.Apf.Scene, typeof(string), null, CultureInfo.CurrentCulture) as string;
                _buf += string.Format(
                        SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_Scene
                        , _val
                    );
                if (_this.Apf.SceneLevel != 0)
                {
                    _buf += string.Format(
                            SummarySheet.Properties.Resources.Str_JudgeDialog_CorrectInfo_Apf_SceneLevel
                            , _this.Apf.SceneLevel
                        );
                }
            }

            // The pieces are simply concatenated, so any separators have to come from the resource
            // format strings.
            return _buf;
        }

        /// <summary>
        /// Display only. Conversion back yields UnsetValue.
        /// </summary>
        public object ConvertBack(object in_value, System.Type in_targetType, object in_parameter, CultureInfo in_culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
