/*
 * Maps a Guidelines value to a localized grid name for display. Each known value has a resource
 * string. Anything else is traced and returned unchanged. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using PRIVARA.OrderController.Imaging;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// Guidelinesを文字列に変換して返します
    /// </summary>
    [ValueConversion(typeof(Guidelines), typeof(string))]
    public class GuidelinesConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Because the input is parsed from its ToString form, both a Guidelines value and
                // its name string work. A null input fails here and is caught below.
                var val = (Guidelines)Enum.Parse(typeof(Guidelines), value.ToString());
                switch (val)
                {
                    case Guidelines.None:
                        // None is labelled with a generic "nothing" preset name rather than a
                        // grid-specific string.
                        return OrderController.SummarySheet.Properties.Resources.Str_Com_Preset_NothingName;
                    case Guidelines.IntervalGrid:
                        return OrderController.SummarySheet.Properties.Resources.Str_JudgeDialog_Grid_Scale;
                    case Guidelines.EquallyGrid:
                        return OrderController.SummarySheet.Properties.Resources.Str_JudgeDialog_Grid_Equally;
                    case Guidelines.GoldenRatioGrid:
                        return OrderController.SummarySheet.Properties.Resources.Str_JudgeDialog_Grid_GoldenRatioGrid;
                    case Guidelines.GoldenSectionGrid:
                        return OrderController.SummarySheet.Properties.Resources.Str_JudgeDialog_Grid_GoldenSection;
                    case Guidelines.RulerGrid:
                        // RulerGrid shares the same resource string as IntervalGrid, so the two
                        // cannot be told apart by their labels.
                        return OrderController.SummarySheet.Properties.Resources.Str_JudgeDialog_Grid_Scale;
                    default:
                        throw new Exception(string.Format("Unexpected value.(Guidelines[{0}]", val));
                }
            }
            catch (Exception e)
            {
                // After tracing, the raw input is returned so the binding still shows something.
                System.Diagnostics.Trace.WriteLine(e);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
