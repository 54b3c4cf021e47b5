/*
 * Converts lengths between thousandths of a millimetre and pixels at the DPI given as the
 * converter parameter, in both directions.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// [1/1000mm]単位をパラメータのDPIでピクセル単位に変換します
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class DbmmToPixelConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value or parameter gives null. Otherwise the value must be a boxed double,
            // and the parameter's text must parse as a number in the current culture.
            if (value == null || parameter == null)
            {
                return null;
            }
            double valInmm = (double)value;
            double dpi = double.Parse(parameter.ToString());

            // Example: 25400 at parameter 300 gives 25.4 mm, which is 1 inch, which is 300 pixels.
            return (valInmm / 1000) / 25.4 * dpi;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return null;
            }
            double val = (double)value;
            double dpi = double.Parse(parameter.ToString());

            // The exact inverse of Convert: 300 pixels at DPI 300 gives 1 inch, which is 25400.
            return val / dpi * 25.4 * 1000;
        }

        #endregion
    }
}
