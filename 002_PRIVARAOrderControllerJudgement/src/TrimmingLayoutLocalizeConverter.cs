/*
 * Maps a DB.DBValue.TrimmingLayout value to a localized preset label. WholeImage, Fill and
 * ActualSize each have a resource string. Other values are traced and returned as they are.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// DBValue.TrimmingLayout列挙型を文字列に変換して返します
    /// </summary>
    [ValueConversion(typeof(object), typeof(string))]
    public class TrimmingLayoutLocalizeConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Parsing the ToString form means that both enum values and their names are
                // accepted. A null input throws here and goes to the catch.
                var val = (DB.DBValue.TrimmingLayout)Enum.Parse(typeof(DB.DBValue.TrimmingLayout), value.ToString());
                switch (val)
                {
                    case DB.DBValue.TrimmingLayout.WholeImage:
                        return OrderController.SummarySheet.Properties.Resources.Str_EditPreset_TrimWhole;
                    case DB.DBValue.TrimmingLayout.Fill:
                        return OrderController.SummarySheet.Properties.Resources.Str_EditPreset_TrimFull;
                    case DB.DBValue.TrimmingLayout.ActualSize:
                        return OrderController.SummarySheet.Properties.Resources.Str_EditPreset_TrimDPI;
                    default:
                        throw new Exception(string.Format("Undefined value.(DBValue.Border[{0}]", val));
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e);
            }

            // The fallback returns the input, so an unmapped layout is shown with its raw name.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the other converters, this one passes the value back unchanged instead of
            // returning UnsetValue.
            return value;
        }

        #endregion
    }
}
