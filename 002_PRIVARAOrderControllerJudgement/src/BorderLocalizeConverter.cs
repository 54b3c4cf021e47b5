/*
 * Turns a Border value, or any value whose text names a Border member, into its localized display
 * string from the resource table for WPF bindings. The converter only reads values for display, so
 * ConvertBack returns the value unchanged.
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
    [ValueConversion(typeof(Border), typeof(System.String))]
    public class BorderLocalizeConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The value is parsed from its ToString text, so both the enum itself and its name
                // or number as a string work. A null value throws inside the try block and is
                // caught below.
                Border tResult = (Border)Enum.Parse(typeof(Border), value.ToString());

                switch (tResult)
                {
                    case Border.None:
                        return Resources.Str_Com_DB_Border_None;
                    case Border.Small:
                        return Resources.Str_Com_DB_Border_Small;
                    case Border.Middle:
                        return Resources.Str_Com_DB_Border_Middle;
                    case Border.Large:
                        return Resources.Str_Com_DB_Border_Large;
                    case Border.Fitin:
                        return Resources.Str_Com_DB_Border_FitIn;
                    default:
                        // Enum.Parse accepts numbers that match no defined member, so those values
                        // reach this branch. It throws here so that they end up in the same catch
                        // as a parse failure.
                        throw new Exception(string.Format("Undefined value.(DBValue.Border[{0}]", tResult));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            // On any failure the exception goes to the trace and the raw input is returned, so the
            // bound control still shows something.
            return value;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
