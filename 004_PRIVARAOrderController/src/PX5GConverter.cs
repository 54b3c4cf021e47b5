/*
 * Two WPF value converters sit between nullable long values and editable controls: one shows a
 * copy count as text, and the other passes a printer ID to a selector. When IsConfirmMsg is set,
 * ConvertBack asks a Yes/No warning question (default No) about applying the edit to all images.
 * Yes clears the flag so later edits go through without asking, while No resets the control held
 * in Target. Both treat a placeholder input as no value and return null.
 */
using System;
using System.Windows.Data;

namespace PRIVARA.OrderController {
    [ValueConversion(typeof(Nullable<long>), typeof(string))]
    public class PrintCopiesConverter : System.Windows.Data.IValueConverter {

        public bool IsConfirmMsg { private get; set; }

        public System.Windows.DependencyObject Target { private get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A null or non-long source is shown as "*", which ConvertBack maps back to null.
            var out_value = "*";
            var item_value = value as long?;
            if (item_value.HasValue == true) {
                out_value = item_value.ToString();
            }
            return out_value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {

            long? out_value = null;

            string item_value = (string)value;
            // Any text other than "*" is parsed. For example, "3" with IsConfirmMsg false returns
            // 3, while "*" returns null without asking.
            if (item_value != "*") {
                if (IsConfirmMsg == true) {
                    if (System.Windows.MessageBoxResult.Yes == System.Windows.MessageBox.Show(
                        SummarySheet.Properties.Resources.Str_Msg_AppliesAllImages,
                        SummarySheet.Properties.Resources.Str_JobInput,
                        System.Windows.MessageBoxButton.YesNo,
                        System.Windows.MessageBoxImage.Warning,
                        System.Windows.MessageBoxResult.No)) {
                       //all images
                        IsConfirmMsg = false;

                        out_value = long.Parse(item_value);
                    } else {
                        // On No, the box is cleared and null is returned. Target must already
                        // refer to the text box, since it is only read here.
                        Target.SetValue(System.Windows.Controls.TextBox.TextProperty, "");
                    }
                } else {
                    out_value = long.Parse(item_value);
                }
            }

            return out_value;
        }
    }

    [ValueConversion(typeof(Nullable<long>), typeof(long))]
    public class PrinterIDConverter : System.Windows.Data.IValueConverter {

        public bool IsConfirmMsg { private get; set; }

        public System.Windows.DependencyObject Target { private get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            long? out_value = null;
            var item_value = value as long?;
            // Null is shown as 0, the same value that ConvertBack treats as no value.
            out_value = item_value ?? 0;

            return out_value;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) {

            long? out_value = null;

            var item_value = (long?)value;
            long work_value = item_value ?? 0;
            // 区切り文字でなければ通す
            if (work_value != 0) {
                if (IsConfirmMsg == true) {
                    if (System.Windows.MessageBoxResult.Yes == System.Windows.MessageBox.Show(
                        SummarySheet.Properties.Resources.Str_Msg_AppliesAllImages,
                        SummarySheet.Properties.Resources.Str_JobInput,
                        System.Windows.MessageBoxButton.YesNo,
                        System.Windows.MessageBoxImage.Warning,
                        System.Windows.MessageBoxResult.No)) {
                        //all images
                        IsConfirmMsg = false;

                        out_value = work_value;
                    } else {
            // The reset to 0 is queued on the target's dispatcher, so it runs after the current
            // binding update returns rather than inside it. Meanwhile, this call still returns
            // null.
            Target.Dispatcher.BeginInvoke((Action)(() => {
                Target.SetValue(System.Windows.Controls.Primitives.Selector.SelectedValueProperty, (long)0);
            }));
                    }
                } else {
                    out_value = work_value;
                }
            }

            return out_value;
        }
    }
}
