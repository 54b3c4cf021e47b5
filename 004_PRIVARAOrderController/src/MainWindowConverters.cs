/*
 * WPF value converters for the main window's order list. The first turns an order status into
 * whether a function button (suspend/resume, interrupt, cancel) is enabled, with the function
 * chosen by the converter parameter. The second colours a row from its READY and IMAGE_NUM
 * columns. The third gives rows with a PARENT_ORDER value a wider left margin so child orders look
 * indented. Each converter is one-way: ConvertBack returns a value that writes nothing back to the
 * source.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace PRIVARA.OrderController
{
    [ValueConversion(typeof(int), typeof(bool))]
    public class EnableFuncConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool flag = false;

            // Both values are parsed by enum name, or by number for the status, so the parameter
            // must be a MainWndFuncType member name and the bound value must map to a
            // MainWndOrderStatus.
            MainWndFuncType eParm = (MainWndFuncType)Enum.Parse(typeof(MainWndFuncType), parameter.ToString());
            MainWndOrderStatus eOrderStatus = (MainWndOrderStatus)Enum.Parse(typeof(MainWndOrderStatus), value.ToString());

            switch (eParm)
            {
                case MainWndFuncType.SuspendResume:     // 一時停止/再開
                    flag = GetEnableSuspendResume(eOrderStatus);
                    break;

                case MainWndFuncType.Interrupt:         // 割込み／戻す
                    flag = GetEnableInterrupt(eOrderStatus);
                    break;

                case MainWndFuncType.Cancel:            // キャンセル
                // Cancel and any other function type are enabled whatever the status.
                default:
                    flag = true;
                    break;
            }

            return flag;
        }
        /// <summary>
        /// Suspend and Information are not listed here, so they reach the default and give false.
        /// For example, Suspended gives true and Suspending gives false.
        /// </summary>
        private bool GetEnableSuspendResume(MainWndOrderStatus in_status)
        {
            switch (in_status)
            {
                case MainWndOrderStatus.Hold:
                case MainWndOrderStatus.Processing:
                case MainWndOrderStatus.WaitingPrinter:
                case MainWndOrderStatus.Spooling:
                case MainWndOrderStatus.Printing:
                case MainWndOrderStatus.Suspended:      // 一時停止中
                case MainWndOrderStatus.Resume:         // 一時停止より復帰
                    return true;

                default:
                case MainWndOrderStatus.Error:
                case MainWndOrderStatus.Suspending:     // 一時停止要求発行中
                    return false;
            }
        }

        /// <summary>
        /// Unlike suspend/resume, Spooling falls through to default here, so an order that is
        /// spooling cannot be interrupted.
        /// </summary>
        private bool GetEnableInterrupt(MainWndOrderStatus in_status)
        {
            switch (in_status)
            {
                case MainWndOrderStatus.Hold:
                case MainWndOrderStatus.Processing:
                case MainWndOrderStatus.Suspend:        // 一時停止要求発行
                case MainWndOrderStatus.Suspending:     // 一時停止要求発行中
                case MainWndOrderStatus.Suspended:      // 一時停止中
                case MainWndOrderStatus.Resume:         // 中断より復帰
                case MainWndOrderStatus.Information:    // 印刷設定情報エラー
                    return true;

                default:
                case MainWndOrderStatus.WaitingPrinter:
                case MainWndOrderStatus.Printing:
                case MainWndOrderStatus.Error:
                    return false;
            }
        }

        /// <summary>
        /// Returning UnsetValue means a change on the target side never updates the status.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }


    }

    [ValueConversion(typeof(int), typeof(bool))]
    public class ForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a DataRowView keeps the default white brush.
            DataRowView drv = value as DataRowView;
            Color color = Colors.White;
            if (drv != null)
            {
                int readyNum = int.Parse(drv["READY"].ToString());
                int imageNum = int.Parse(drv["IMAGE_NUM"].ToString());
                // The equality check comes first, so READY 0 with IMAGE_NUM 0 gives SlateGray.
                // READY 3 with IMAGE_NUM 5 gives LightGreen, and READY 0 with IMAGE_NUM 5 stays
                // white.
                if (readyNum == imageNum)
                {
                    color = Colors.SlateGray;
                }
                else if (readyNum > 0)
                {
                    color = Colors.LightGreen;
                }
            }
            return new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }

    }
    /// <summary>
    /// 親オーダーを持つ子オーダーかどうかを確認するコンバータ
    /// 子オーダーの場合は、左側にインデントを付与したマージンを返す
    /// </summary>
    public class IndentChildOrderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 引数の形式
            // 通常のマージン、子オーダーの時の左マージン
            var arg = parameter is string ? ((string)parameter).Split(',') : new string[0];
            // For example, parameter "4,20" gives finger 4 and leftSpace 20. A missing parameter
            // falls back to 2.0 and 10.0, and a single value sets only finger.
            var finger = double.Parse(arg.ElementAtOrDefault(0) ?? "2.0");
            var leftSpace = double.Parse(arg.ElementAtOrDefault(1) ?? "10.0");

            var view = value as DataRowView;
            if (view != null)
            {
                // A DBNull parent means a top-level order. A child with "4,20" gets
                // Thickness(20,4,4,4), and only its left side grows.
                if (view["PARENT_ORDER"] is DBNull)
                    // 親オーダーがnullの時(子オーダー以外)は、通常のマージンを返す
                    return new Thickness(finger);
                else
                    return new Thickness(leftSpace, finger, finger, finger);

            }
            // Values that are not rows get the plain uniform margin.
            return new Thickness(finger);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DoNothing leaves the source untouched when the margin changes.
            return Binding.DoNothing;
        }
    }
}
