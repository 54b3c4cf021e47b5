/*
 * Maps true to Visible and everything else, including null and non-bool values, to Hidden. Unlike
 * Collapsed, Hidden keeps the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// trueならVisible、それ以外ならHiddenを返すコンバータ。
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class MyBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return ((value is bool && (bool)value) ? Visibility.Visible : Visibility.Hidden);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Only Visible converts back to true; Hidden, Collapsed and non-Visibility values all
            // give false.
            return (value is Visibility && (Visibility)value == Visibility.Visible);
        }
    }

}
