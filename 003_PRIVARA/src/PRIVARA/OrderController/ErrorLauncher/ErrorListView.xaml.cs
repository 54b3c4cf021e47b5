/*
 * Shows one printer's errors, and hands a reply button's ButtonInfo to the view model's Reply.
 */
using System.Windows;
using System.Windows.Controls;
using PRIVARA.OrderController.ErrorLauncher.Model;
using PRIVARA.OrderController.ErrorLauncher.ViewModel;

namespace PRIVARA.OrderController.ErrorLauncher
{
    /// <summary>
    /// One printer's errors with the selected error's reply buttons (ErrorListViewModel).
    /// </summary>
    public partial class ErrorListView : UserControl
    {
        public ErrorListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The casts expect an ErrorListViewModel DataContext here and a ButtonInfo one on the
        /// clicked button; any other binding throws InvalidCastException.
        /// </summary>
        private void OnReply(object sender, RoutedEventArgs e)
        {
            ((ErrorListViewModel)DataContext).Reply((ButtonInfo)((Button)sender).DataContext);
        }
    }
}
