/*
 * WPF converters used in bindings. One maps a media size number to its configured name, one clamps
 * a current index into the bounds of an index list, and one combines several boolean states with
 * OR. A plain data holder for paper types sits alongside them. Only IsCheckedConverter writes
 * values back to its sources.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    [ValueConversion(typeof(long), typeof(string))]
    public class MediaSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // value must be a boxed long. The first MediaSizeList entry with that Size supplies
            // the name, and no match gives an empty string.
            var size = App.Current.AppConfig.MediaSizeList.Cast<PRIVARA.OrderController.DB.Config.ConfigTableAdapter.MediaSizeInfo>().Where(o => o.Size == (long)value).FirstOrDefault();
            if (size == null)
            {
                return string.Empty;
            }
            return size.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

    public class IndexRowColumnConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or empty list gives null, and an unset current value gives the smallest
            // index.
            var index = values[0] as System.Collections.Generic.IList<int>;
            
            if (index == null || index.Count == 0)
            {
                return null;
            }

            if (values[1] == DependencyProperty.UnsetValue)
            {
                return index.Min();
            }
            // values[1] arrives as a boxed long and is unboxed before narrowing to int, then
            // clamped. With index {2, 5, 9}, a current value of 12 becomes 9 and 0 becomes 2.
            int current = (int)(long)values[1];
            current = Math.Max(current, index.Min());
            current = Math.Min(current, index.Max());
            return current;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return Enumerable.Repeat(DependencyProperty.UnsetValue, targetTypes.Length).ToArray();
        }
    }

    class IsCheckedConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array gives false, because All returns true and Any returns false.
            if (values.All(i => i is bool))
            {
                return values.Any(i => (bool)i);
            }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                // When the value is true, only the first source gets true and the rest get false.
                // False clears them all, and any non-bool value leaves every source untouched.
                var result = Enumerable.Repeat<object>(false, targetTypes.Length).ToArray();
                if ((bool)value)
                {
                    result[0] = true;
                }

                return result.ToArray();
            }
            return Enumerable.Repeat<object>(Binding.DoNothing, targetTypes.Length).ToArray();
        }

        #endregion
    }

    public class PaperTypeData
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public long[] BackPrintID { get; set; }
        public long[] QualityID { get; set; }
    }
}
