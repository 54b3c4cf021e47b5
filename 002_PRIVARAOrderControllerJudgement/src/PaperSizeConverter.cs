using System;
using System.Data;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using PRIVARA.OrderController.DB.Config;
namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(DataRowView), typeof(object))]
    public class PaperSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataRowView row = value as DataRowView;
            // A value that is not a DataRowView yields NaN for a double target and is otherwise
            // returned unchanged.
            if (row != null)
            {
                ConfigTableAdapter tConfig = App.Config;
                // The converter reads App.Config on every call, so a change of display unit takes
                // effect at the next conversion.
                switch (tConfig.DisplayUnit)
                {
                    case UnitType.inch:
                        return tConfig.ToDisplayPaperSize(row["PAPER_SIZE_INCH"]);
                    case UnitType.mm:
                    // Any unit other than inch is treated as mm.
                    default:
                        return tConfig.ToDisplayPaperSize(row["PAPER_SIZE_MM"]);
                }
            }

            // 不正な値が来た場合はコントロールの予約値で対応
            return (targetType == typeof(double)) ? double.NaN : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue means nothing is written back to the source.
            return DependencyProperty.UnsetValue;
        }
    }
}
