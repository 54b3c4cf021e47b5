/*
 * Joins several margin values, stored as long integers in thousandths, into one display string.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    public class PrintMarginMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A single missing or unset value stops the whole update.
            foreach (var value in values)
                if (value == null || value == DependencyProperty.UnsetValue)
                    return Binding.DoNothing;

            // Each value must be a boxed long; for example, 12500 becomes 12.5.
            var result = from dbMicroValue in values select (double)(long)dbMicroValue / 1000d;
            // Values are joined with the culture's list separator plus a space, giving "12.5, 3"
            // in en-US.
            return string.Join(culture.TextInfo.ListSeparator + " ", result);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
