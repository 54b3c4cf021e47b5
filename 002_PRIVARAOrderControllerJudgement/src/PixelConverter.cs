/*
 * Shows an ImageSource's width and height as "W x H" text. Conversion back is not supported.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(ImageSource), typeof(string))]
    public class PixelConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object in_value, System.Type in_targetType, object in_parameter, CultureInfo in_culture)
        {
            ImageSource src = in_value as ImageSource;

            if (src == null)
            {
                // A null input, or any input that is not an ImageSource, gives UnsetValue.
                return DependencyProperty.UnsetValue;
            }

            // Format F0 rounds each dimension to a whole number. For example, 1024 by 768 is shown
            // as "1024 x 768".
            return string.Format("{0:F0} x {1:F0}", src.Width, src.Height);
        }

        public object ConvertBack(object in_value, System.Type in_targetType, object in_parameter, CultureInfo in_culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
