/*
 * Dialog for copying the selected preset's settings to other presets. The copy button checks that
 * none of the destination rows chosen in destDataGrid is busy, asks for confirmation, and closes
 * with DialogResult true for the caller to act on. Rows are DataRowView items read through their
 * BUSY and PRESET_ID columns. The back-print controls are hidden from construction.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Markup;

namespace PRIVARA.OrderController
{
    // 選択中のプレセット内容をほかプレセットに複製するための処理
    // 適用するべきプレセットを選び、
    // どの設定を(出力設定, インデックスシート印刷設定, 外部媒体出力設定)複製するか選択してボタンを押すと処理が走る
    public partial class CopyPreset : Window
    {
        public DataView AllPreset
        {
            get; set;
        }

        public CopyPreset()
        {
            InitializeComponent();
            // WPF binding formatting defaults to en-US; taking Language from the current culture
            // makes numbers and dates in this window follow the user's settings.
            this.Language = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
            // The back-print grid, label and text box are always collapsed, so they also take no
            // layout space.
            datagrdBackPrint.Visibility = Visibility.Collapsed;
            labelBackPrint.Visibility = Visibility.Collapsed;
            txtBackPrint.Visibility = Visibility.Collapsed;
        }

        private void OnBtnCopy(object sender, RoutedEventArgs e)
        {
            // 使用中のプレセットが選択されている場合はコピーしない
            var listSep = Thread.CurrentThread.CurrentUICulture.TextInfo.ListSeparator + " ";

            // Cast requires every selected item to be a DataRowView; the lazy query is enumerated
            // twice, once by Where and once by All.
            var typedSelectedItems = destDataGrid.SelectedItems.Cast<DataRowView>();
            // A row whose BUSY is not DBNull is in use; its PRESET_ID goes into the warning.
            var nullPresetsID = typedSelectedItems.Where(o => o["BUSY"] != System.DBNull.Value)
                                                 .Select(o => o["PRESET_ID"]).ToArray();
            // All returns true for an empty selection, so with no destination selected the flow
            // goes straight to the confirmation.
            var isSelectPresetNull = typedSelectedItems.All(o => o["BUSY"] == System.DBNull.Value);
            if (!isSelectPresetNull)
            {
                // e.g. busy IDs 3 and 7 with list separator "," appear as "3, 7" in the message.
                var nullPresetsIDString = string.Join(listSep, nullPresetsID);
                var message = string.Format(SummarySheet.Properties.Resources.Str_Msg_CannotUpdatePreset, nullPresetsIDString);
                MessageBox.Show(message,
                    SummarySheet.Properties.Resources.Str_Msg_Confirm,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // コピー処理を続行
            var result = MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_CopyPreset,
                SummarySheet.Properties.Resources.Str_Msg_Confirm,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No);

            // Declining leaves the dialog open so the selection can be changed.
            if (result != MessageBoxResult.Yes)
                return;

            // The caller learns that the copy was confirmed through DialogResult true, which
            // requires the window to have been opened with ShowDialog.
            DialogResult = true;
            this.Close();
        }


        //ヘルプボタン
        private void OnBtnHelp(object sender, RoutedEventArgs e)
        {
            //ヘルプを表示する
            System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, @"/html/doc_4_15.htm");
        }
    }
}
