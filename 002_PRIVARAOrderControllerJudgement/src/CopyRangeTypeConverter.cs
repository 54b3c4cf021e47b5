/*
 * Maps a CopyRangeType to a localized label for display. CurrentPage and CurrentToLastPage are
 * mapped to resource strings. An unparsable or unmapped value is traced and the input is returned
 * unchanged. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// JudgementController.CopyRangeTypeを文字列に変換して返します
    /// </summary>
    [ValueConversion(typeof(JudgementController.CopyRangeType), typeof(string))]
    public class CopyRangeTypeConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Parsing the ToString form accepts either the enum value itself or its name as a
                // string.
                var val = (JudgementController.CopyRangeType)Enum.Parse(typeof(JudgementController.CopyRangeType), value.ToString());
                switch (val)
                {
                    case JudgementController.CopyRangeType.CurrentPage:
                        return OrderController.SummarySheet.Properties.Resources.Str_Judge_ApplyToPage;
                    case JudgementController.CopyRangeType.CurrentToLastPage:
                        return OrderController.SummarySheet.Properties.Resources.Str_JudgeDialog_HoldAllPage;
                    default:
                        throw new Exception(string.Format("Unexpected value.(JudgementController.CopyRangeType[{0}]", val));
                }
            }
            catch (Exception e)
            {
                // An unknown value and a null input both land here. The original value is then
                // returned and shown as is.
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
