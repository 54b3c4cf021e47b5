/*
 * Multi-binding converter that returns true only when every bound value is true or a nonzero long,
 * and never writes anything back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 各引数がtrueならtrueを、それ以外ならfalseを返す。
    /// </summary>
    public class CheckableIfEnabledConverter : IMultiValueConverter
    {
        /// <summary>
        /// 各引数がtrue（long値の場合は0以外）ならtrueを、それ以外ならfalseを返す。
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            foreach (var value in values)
            {
                // A single null or UnsetValue, such as a binding that has not resolved yet, makes
                // the whole result DoNothing, so the target keeps its current value.
                if (value == null || value == DependencyProperty.UnsetValue) return Binding.DoNothing;
            }
            // Non-bool values are unboxed as Int64, so they must be boxed longs; e.g. [true, 3L]
            // gives true, [true, 0L] gives false, and an empty array gives true.
            return values.All(v => (v is Boolean) ? (Boolean)v : ((Int64)v != 0));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Enumerable.Repeat(Binding.DoNothing, targetTypes.Length).ToArray();
        }
    }
}
