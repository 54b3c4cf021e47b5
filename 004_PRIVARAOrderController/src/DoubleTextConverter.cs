/*
 * Two-way converter between double and string. Both directions run the same Parse, which chooses
 * the conversion from the runtime type of the value, not from the direction.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// double値を文字列としてバインドし双方向変換するためのコンバータ。
    /// 
    /// 名前は変だが文字列にしたり数字にしたりするだけなので放置。
    /// </summary>
    public class DoubleTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Parse(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Parse(value, targetType, parameter, culture);
        }

        private object Parse(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields DoNothing in both directions, so neither side is updated.
            if (value == null) return Binding.DoNothing;
            if (value is string)
            {
                double retval;
                // TryParse uses the current thread culture, not the culture argument. e.g. "2.5"
                // gives 2.5 under a culture with a dot decimal separator, and unparsable text such
                // as "abc" gives NaN instead of an error.
                return (double.TryParse((string)value, out retval)) ? retval : double.NaN;
            }
            else if (value is double)
            {
                // The double is formatted with the current thread culture as well.
                return ((double)value).ToString();
            }
            else if (targetType == typeof(double))
            {
                // Any other non-null type becomes NaN when a double is requested, and an empty
                // string otherwise.
                return double.NaN;
            }
            else
            {
                return string.Empty;
            }
        }


    }
}
