/*
 * Formats the current page position as "current / total" for display. Conversion back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(CurrentPageInfo), typeof(string))]
    public class CurrentPageInfoConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // CurrentPageInfo型の場合
            CurrentPageInfo info = value as CurrentPageInfo;
            // A null input or an empty document both show "0 / 0", so "1 / 0" is never displayed.
            if (info == null || info.PageCount == 0)
            {
                return "0 / 0";
            }

            // CurrentPage is zero-based and is shown one-based. For example, CurrentPage 0 with
            // PageCount 5 gives "1 / 5".
            return string.Format("{0} / {1}", info.CurrentPage + 1, info.PageCount);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }

        #endregion
    }
}
