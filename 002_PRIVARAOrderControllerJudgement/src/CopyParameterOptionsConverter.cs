/*
 * Turns a CopyParameterOptions value into a localized label for display. The flag values Count and
 * Correct, and their combination, each have their own resource string. Any other value is traced
 * and passed back unchanged. Conversion back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using PRIVARA.OrderController.Imaging;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// ImageSourceController.CopyParameterOptionsを文字列に変換して返します
    /// </summary>
    [ValueConversion(typeof(ImageSourceController.CopyParameterOptions), typeof(string))]
    public class CopyParameterOptionsConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The input goes through ToString and Enum.Parse, so both the enum value and its
                // name string are accepted. The combined flags appear as "Correct, Count" and
                // parse back to the combined value.
                var val = (ImageSourceController.CopyParameterOptions)Enum.Parse(typeof(ImageSourceController.CopyParameterOptions), value.ToString());
                switch (val)
                {
                    case ImageSourceController.CopyParameterOptions.Count:
                        return OrderController.SummarySheet.Properties.Resources.Str_Judge_HoldCopies;
                    case ImageSourceController.CopyParameterOptions.Correct:
                        return OrderController.SummarySheet.Properties.Resources.Str_Judge_HoldCorrection;
                    // Matches only when both flags are set. Further flags, or no flags at all,
                    // fall to default.
                    case ImageSourceController.CopyParameterOptions.Correct | ImageSourceController.CopyParameterOptions.Count:
                        return OrderController.SummarySheet.Properties.Resources.Str_Judge_HoldCopiesCorrection;
                    default:
                        throw new Exception(string.Format("Unexpected value.(ImageSourceController.CopyParameterOptions[{0}]", val));
                }
            }
            catch (Exception e)
            {
                // A null input, which fails at value.ToString(), also ends up here, and null is
                // returned.
                System.Diagnostics.Trace.WriteLine(e);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. UnsetValue tells the binding that no value is produced.
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
