/*
 * Formats an OrderInfo's name, accepted time, paper size, paper length, paper type and print
 * quality into one localized display string. Conversion back is not supported.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(OrderInfo), typeof(string))]
    public class OrderInfoConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object in_value, System.Type in_targetType, object in_parameter, CultureInfo in_culture)
        {
            OrderInfo _this = in_value as OrderInfo;
            if (_this == null)
            {
                // Inputs that are not an OrderInfo, including null, produce UnsetValue instead of
                // text.
                return DependencyProperty.UnsetValue;
            }

            // The six fields fill placeholders {0} to {5} of the resource string in this order.
            // Reordering them changes what each placeholder shows.
            return string.Format(
                    SummarySheet.Properties.Resources.Str_JudgeDialog_OrderInfo_Content
                    , _this.OrderName
                    , _this.AcceptedTime
                    , _this.PaperSize
                    , _this.PaperLength
                    , _this.PaperType
                    , _this.PrintQuality
                );
        }

        public object ConvertBack(object in_value, System.Type in_targetType, object in_parameter, CultureInfo in_culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
