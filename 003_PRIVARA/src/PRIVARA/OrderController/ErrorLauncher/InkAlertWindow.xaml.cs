using System.Windows;

namespace PRIVARA.OrderController.ErrorLauncher
{
    /// <summary>
    /// The ink alert (App.ShowInkAlert): one ink error with its reply buttons; it closes once a
    /// reply has been sent.
    /// </summary>
    public partial class InkAlertWindow : Window
    {
        public InkAlertWindow()
        {
            InitializeComponent();
        }

        private void OnReplied(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
