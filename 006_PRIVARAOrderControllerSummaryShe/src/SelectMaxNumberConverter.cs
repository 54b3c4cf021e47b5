using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIVARA.OrderController.SummarySheet {
  /// <summary>
  /// select max number from values.
  /// </summary>
  public class SelectMaxNumberConverter : IMultiValueConverter {
    /// <summary>
    /// generate output value from input value.
    /// </summary>
    /// <param name="values">input values.</param>
    /// <param name="targetType">target type.</param>
    /// <param name="parameter">parameter.</param>
    /// <param name="culture">culture.</param>
    /// <returns>max number of values.</returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
        // Convertible values are compared as doubles; other values, such as an unresolved
        // source, are skipped. An empty array returns double.MinValue.
        double max = double.MinValue;
        foreach (object v in values) {
            if (v is IConvertible) {
                max = Math.Max(max, System.Convert.ToDouble(v, culture));
            }
        }
        return max;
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
