using System;
using System.Globalization;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// [1/1000mm]単位をmm単位に変換します (the ruler grid's paper size)
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class MicroMmToMmConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: 210000 becomes 210.0; a null value converts to 0.
            return System.Convert.ToDouble(value) / 1000;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value) * 1000;
        }

        #endregion
    }
}
