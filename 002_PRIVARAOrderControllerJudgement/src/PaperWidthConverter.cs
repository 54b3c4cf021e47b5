/*
 * Converts a stored paper width into display text. A user-defined display name from App.Config
 * wins; otherwise the base MmInchConverter converts the value to the configured unit, and the
 * caller's parameter is ignored.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static PRIVARA.OrderController.DB.DBValue;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(long), typeof(object))]
    public class PaperWidthConverter : MmInchConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // DBNull maps to UnsetValue, so the binding falls back to its fallback or default
            // value.
            if (value is DBNull)
                return DependencyProperty.UnsetValue;

            // ユーザー定義名表示
            string strDisplayValue = App.Config.PaperWidthDispValue((long)value);
            // A configured name for this exact width replaces the numeric text.
            if (!string.IsNullOrEmpty(strDisplayValue))
                return strDisplayValue;

            // mm/inch換算
            return base.Convert(value, targetType, App.Config.DisplayUnit, culture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
