/*
 * Options window: Cancel closes it, and checking the first licence box opens the Activation window
 * modally over it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// オプション情報を表示するWindow。
    /// </summary>
    public partial class CustomPreset : Window
    {
        public CustomPreset()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void chkLicence1_Checked(object sender, RoutedEventArgs e)
        {
            if (chkLicence1.IsChecked == true)
            {
                // Owner keeps the Activation window above this one; ShowDialog blocks until it
                // closes, and the check box state is left unchanged whatever happens there.
                var window = new Activation();
                window.Owner = this;
                window.ShowDialog();
            }
        }
    }
}
