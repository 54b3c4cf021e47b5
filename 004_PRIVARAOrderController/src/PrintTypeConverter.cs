/*
 * Turns a summary row's print type into the name of its service for a WPF binding, one way only.
 * The Image and Index values each get their own text, and every other number gets the media text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 集計の印刷種別 (PRINT_TYPE) をサービス名へ変換する: 0 print, 1 index, anything else media.
    /// </summary>
    [ValueConversion(typeof(long), typeof(string))]
    public class PrintTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or database-null type shows as blank rather than as the media text.
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            // Any numeric type is widened first, so an int 1 and a long 1 reach the same case.
            switch (System.Convert.ToInt64(value))
            {
                case (long)DB.DBValue.ImagePrintType.Image:
                    return SummarySheet.Properties.Resources.Str_Com_Preset_Print;
                case (long)DB.DBValue.ImagePrintType.Index:
                    return SummarySheet.Properties.Resources.Str_Com_Preset_Index;
                default:
                    return SummarySheet.Properties.Resources.Str_Com_Preset_Media;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue tells the binding there is no value to write back, so the source is never
            // changed from the screen.
            return DependencyProperty.UnsetValue;
        }
    }
}
