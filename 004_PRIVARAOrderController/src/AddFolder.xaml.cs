/*
 * Dialog that takes a folder path typed into textPath and closes with a result. The result is true
 * when the folder exists or the user agrees to keep a missing one, and false on Cancel or when the
 * user declines.
 */
using System;
using System.Windows;
using System.IO;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// AddFolder.xaml の相互作用ロジック
    /// </summary>
    public partial class AddFolder : Window
    {
        public AddFolder()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // evt が設定されていないとキーダウンが効かない
            textPath.Focus();
        }

        private void OnBtnOK(object sender, RoutedEventArgs e)
        {
            // An empty or missing path is not rejected outright; the Yes/No prompt defaults to No,
            // so only an explicit Yes keeps it.
            if (!Directory.Exists(textPath.Text))
            {
                string defaultMessage = String.Format("{0}\n[{1}]",
                    SummarySheet.Properties.Resources.Str_Msg_NotFoundPath,
                    textPath.Text);
                // ＮＧであっても、選択自体は許す。
                if (MessageBoxResult.Yes !=
                    MessageBox.Show(defaultMessage, 
                        SummarySheet.Properties.Resources.Str_Msg_Confirm, 
                        MessageBoxButton.YesNo, 
                        MessageBoxImage.Question, 
                        MessageBoxResult.No))
                {
                    DialogResult = false;

                    return;
                }
            }

            DialogResult = true;
        }

        private void OnBtnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
