using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIVARA.OrderController.SummarySheet {
  /// <summary>
  /// add two number.
  /// </summary>
  public class AddNumberConverter : IMultiValueConverter {
    /// <summary>
    /// generate output value from input value.
    /// </summary>
    /// <param name="values">input values.</param>
    /// <param name="targetType">target type.</param>
    /// <param name="parameter">parameter.</param>
    /// <param name="culture">culture.</param>
    /// <returns>add number.</returns>
    public object Convert(
      object[] values, Type targetType, object parameter, CultureInfo culture) {
        // Every value must be a boxed double, or the unboxing throws. An empty array returns 0.0.
        double result = 0.0;
        foreach (object v in values) {
            result += (double)v;
        }
        return result;
    }

    /// <summary>
    /// generate output value from input value (REVERSE NOT SUPPORTED).
    /// </summary>
    /// <param name="value">input value.</param>
    /// <param name="targetTypes">target types.</param>
    /// <param name="parameter">parameter.</param>
    /// <param name="culture">culture.</param>
    /// <returns>throws NotSupportedException.</returns>
    public object[] ConvertBack(
      object value, Type[] targetTypes, object parameter, CultureInfo culture) {
        // Only one-way bindings are supported.
        throw new NotSupportedException();
    }
  }
}
