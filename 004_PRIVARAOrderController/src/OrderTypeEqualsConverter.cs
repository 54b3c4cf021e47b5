/*
 * Converter that reports whether a long order-type value equals the PresetOrderType given as the
 * converter parameter, and writes nothing back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DBValue = PRIVARA.OrderController.DB.DBValue;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 値がパラメータで指定したPresetOrderTypeと等しいかを返すConverter。
    /// </summary>
    public class OrderTypeEqualsConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a PresetOrderType instance, e.g. via x:Static, because a plain
            // string never passes this check and gives UnsetValue. The value is unboxed as Int64
            // and narrowed to int before the comparison.
            if (parameter is DBValue.PresetOrderType)
                return ((int)((Int64)value) == (int)(DBValue.PresetOrderType)parameter);
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
