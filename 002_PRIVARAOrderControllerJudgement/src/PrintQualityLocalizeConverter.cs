/*
 * Turns a PrintQuality value, or any value whose text names a member, into its localized display
 * string from the resource table. ConvertBack returns the value unchanged.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;
using PRIVARA.OrderController.SummarySheet.Properties;
using static PRIVARA.OrderController.DB.DBValue;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(PrintQuality), typeof(System.String))]
    public class PrintQualityLocalizeConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Parsing the ToString text accepts both the enum itself and its name or number as
                // a string. A null value throws inside the try block and is caught below.
                PrintQuality quality = (PrintQuality)Enum.Parse(typeof(PrintQuality), value.ToString());
                
                switch (quality)
                {
                    case PrintQuality.Standard:
                        return Resources.Str_Com_Preset_PrintType_Std;
                    case PrintQuality.Quality:
                        return Resources.Str_Com_Preset_PrintType_Fine;
                    case PrintQuality.Fast:
                        return Resources.Str_Com_Preset_PrintType_Fast;
                    default:
                        // Undefined numbers parse without error, so they are rejected here and
                        // share the catch path with parse failures.
                        throw new Exception(string.Format("Undefined value.(DBValue.PrintQuality[{0}]", quality));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            // After a logged failure the raw input is returned for display.
            return value;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
