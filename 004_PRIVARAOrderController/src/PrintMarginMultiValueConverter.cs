/*
 * Joins several long margin values into one display string, each divided by 1000 and separated by
 * the culture's list separator plus a space.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 余白のlong値をそれぞれ1000で割って、リスト区切り文字で連結した文字列にして返す。
    /// </summary>
    public class PrintMarginMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var value in values)
            {
                // A single null or unset value makes the whole result DoNothing, so the target
                // keeps its current value.
                if (value == null || value == DependencyProperty.UnsetValue) return Binding.DoNothing;
            }
            // e.g. 12700 and 5000 with list separator "," give "12.7, 5"; the numbers use the
            // current thread culture, and the separator comes from the culture argument.
            var strings = values.Select(x => (((long)x) / 1000.0).ToString());
            return string.Join(culture.TextInfo.ListSeparator + " ", strings);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
