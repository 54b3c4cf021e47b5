using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PRIVARA.OrderController.SummarySheet.Properties;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// An APF colour mode's display name: the string table's Str_Com_APF_Color_{member}. A value
    /// with no name there is passed through unchanged.
    /// </summary>
    [ValueConversion(typeof(ApfColor), typeof(string))]
    public class ApfColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Resources.ResourceManager.GetString("Str_Com_APF_Color_" + value, Resources.Culture) ?? value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// An APF scene's display name: the string table's Str_Com_APF_Scene_{member}. A value with no
    /// name there is passed through unchanged.
    /// </summary>
    [ValueConversion(typeof(ApfScene), typeof(string))]
    public class ApfSceneConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Resources.ResourceManager.GetString("Str_Com_APF_Scene_" + value, Resources.Culture) ?? value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
