/*
 * Confirmation dialog for a background-correction copy: the copy button asks a Yes/No question and
 * closes the window with DialogResult true only on Yes, while the help button opens a fixed topic
 * in the application's help file.
 */
using System.Windows;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// CopyCorrect.xaml の相互作用ロジック
    /// </summary>
    public partial class CopyCorrect : Window
    {
        public CopyCorrect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 背景修正複写ボタン
        /// </summary>
        private void OnBtnCopy(object in_sender, RoutedEventArgs in_e)
        {
            // No is the default button, so pressing Enter declines.
            var result = MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_CopyCorrection,
                SummarySheet.Properties.Resources.Str_Msg_Confirm,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No);

            if (result != MessageBoxResult.Yes)
                return;

            // Setting DialogResult closes a window opened with ShowDialog and hands true back to
            // the caller; after No the window stays open.
            DialogResult = true;
        }

        private void HelpButton_Click(object in_sender, RoutedEventArgs in_e)
        {
            //ヘルプを表示する
            System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, @"/html/doc_4_17.htm");
        }
    }
}
