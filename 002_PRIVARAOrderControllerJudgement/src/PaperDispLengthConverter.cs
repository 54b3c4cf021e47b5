using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// 長尺かどうかの条件によりサイズ文字列の最後に0xb1(±)の文字を繋げる
    /// </summary>
    public class PaperDispLengthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Reused for the size text so that both converters format sizes the same way.
        /// </summary>
        readonly PaperDispSizeConverter _dispSizeConverter = new PaperDispSizeConverter();

        /// <summary>
        /// values
        ///   [0]:long 0:短尺/1:長尺
        ///   [1]:string 印刷サイズ文字列
        ///   [2]:string 用紙サイズ文字列
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first value must be a boxed integer. Any non-zero value counts as the long case.
            if ((values == null) || (values.Length == 0))
            {
                return Binding.DoNothing;
            }

            // 比較値
            var first = values.First();
            if ((first == DependencyProperty.UnsetValue) || (first is DBNull))
            {
                return DependencyProperty.UnsetValue;
            }
            var isLong = System.Convert.ToInt64(first, culture) != 0;

            // [1]以降で指定したサイズ文字列
            var dispStr = _dispSizeConverter.Convert(values.Skip(1).ToArray(), targetType, parameter, culture);

            // The remaining values go to PaperDispSizeConverter, which needs exactly two of them.
            if (!isLong)
                return dispStr;

            // The two bytes decode as one UTF-16 little-endian character. It is appended only in
            // the long case.
            return dispStr + Encoding.Unicode.GetString(new byte[] { 0xb1, 0x00 });
        }


        /// <summary>
        /// 逆変換は未対応
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return _dispSizeConverter.ConvertBack(value, targetTypes, parameter, culture);
        }
    }
}
