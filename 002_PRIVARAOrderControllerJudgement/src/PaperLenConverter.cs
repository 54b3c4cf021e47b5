/*
 * Two converters turn stored paper lengths into display text. PaperLenConverter returns the
 * user-defined display name from App.Config when one exists. Otherwise it uses the base
 * MmInchConverter with the configured display unit, ignoring the caller's parameter.
 * PaperLenListConverter applies the same conversion to every row of a DataRowView sequence,
 * reading the column named by the parameter, or LENGTH when no parameter is given.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(long), typeof(object))]
    public class PaperLenConverter : MmInchConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // DBNull maps to UnsetValue, so the binding falls back to its fallback or default
            // value.
            if (value is DBNull)
                return DependencyProperty.UnsetValue;

            // ユーザー定義名表示
            string strDisplayValue = App.Config.PaperLenDispValue((long)value);
            // A configured name for this exact length replaces the numeric text.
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

    public class PaperLenListConverter : PaperLenConverter
    {
        // 一覧側用のPaperLenConverterパラメーター
        private const string _PaperLenColumn = "LENGTH";

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;

            // A non-null parameter must be a string naming a column, or the cast throws.
            string strParam = (parameter == null) ? _PaperLenColumn : (string)parameter;

            // The value must be an IEnumerable<DataRowView>, or the cast throws. The query is
            // lazy, so each row is converted only when the consumer enumerates the result.
            var tResult = from row in (System.Collections.Generic.IEnumerable<DataRowView>)value
                          select base.Convert(row[strParam], targetType, parameter, culture);

            return tResult;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
