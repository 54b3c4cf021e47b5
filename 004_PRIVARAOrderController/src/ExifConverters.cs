/*
 * Formats EXIF lens values for WPF bindings as display text. Both converters are one-way:
 * conversion back to the source always yields DependencyProperty.UnsetValue, so a two-way binding
 * writes nothing back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 絞り値を文字列へ変換するクラス (F number, e.g. 2.8 gives "F2.8"; null gives "").
    /// </summary>
    public class LensApertureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The culture argument is not passed to string.Format, so the current thread culture
            // formats the number, and "0.0" always shows one decimal: 4 gives "F4.0".
            return (value != null) ? string.Format("F{0:0.0}", value) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// 焦点距離を文字列へ変換するクラス (millimetres, e.g. 35 gives "35mm"; null gives "").
    /// </summary>
    public class FocalLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // "0.#" drops a zero decimal, so 50.0 gives "50mm" and 50.5 gives "50.5mm".
            return (value != null) ? string.Format("{0:0.#}mm", value) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
