/*
 * Multi-binding converter that combines a print size string and a paper size string into one
 * label. It shows "print(paper)" when the two differ, the print size alone otherwise, and the
 * converter parameter when neither is available.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PRIVARA.OrderController.Judgement
{
    public class PaperDispSizeConverter : IMultiValueConverter
    {
        /// <summary>
        /// The values array is indexed by these members, and their count sets how many values
        /// Convert requires.
        /// </summary>
        private enum ValuesIndex
        {
            /// <summary>
            /// 印刷サイズ
            /// </summary>
            PrintSize = 0,

            /// <summary>
            /// 用紙サイズ
            /// </summary>
            PaperSize = 1,
        }

        /// <summary>
        /// 変換器
        /// </summary>
        /// <param name="values">
        /// [0] 印刷サイズ文字列
        /// [1] 用紙サイズ文字列
        /// </param>
        /// <param name="targetType"></param>
        /// <param name="parameter">文字列:既定値</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two values are required. Any other count, or a null array, leaves the target
            // unchanged through Binding.DoNothing.
            if ((values == null) || (values.Length != Enum.GetValues(typeof(ValuesIndex)).Length))
            {
                return Binding.DoNothing;
            }

            // A value that is not a string becomes null here and is then treated like an empty
            // string.
            var printSizeStr = values[(int)ValuesIndex.PrintSize] as string;
            var paperSizeStr = values[(int)ValuesIndex.PaperSize] as string;

            if (!string.IsNullOrEmpty(paperSizeStr)) // 用紙サイズが有効の場合
            {
                // For example, print "L" with paper "A4" gives "L(A4)". A null print size with
                // paper "A4" gives "(A4)".
                if (printSizeStr != paperSizeStr)
                    return string.Format("{0}({1})", printSizeStr, paperSizeStr);
            }

            if (!string.IsNullOrEmpty(printSizeStr)) // 印刷サイズが有効の場合
                return printSizeStr;

            // Returns null when the parameter is not a string.
            return parameter as string;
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
            // Gives one UnsetValue per target, so no source is updated.
            return Enumerable.Repeat(DependencyProperty.UnsetValue, targetTypes.Length).ToArray();
        }
    }
}
