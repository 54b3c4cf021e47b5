using System.Collections.ObjectModel;
using System.Windows;
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.ErrorLauncher.Model;
using PRIVARA.OrderController.ErrorLauncher.ViewModel;

namespace PRIVARA.OrderController.ErrorLauncher
{
    /// <summary>
    /// The error launcher: hosts the close service and shows the printers' errors until Close is
    /// called over the pipe (ErrorLauncherServerImpl).
    /// </summary>
    public partial class App : Application
    {
        // The fields keep the service and the controller alive while the app runs.
        private ErrorLauncherService _service;
        private ErrorController _controller;

        private void OnStartup(object in_sender, StartupEventArgs in_e)
        {
            _service = new ErrorLauncherService();

            // Errors already standing are loaded before the view model takes the model, which
            // replays an Add for them; later changes come from ErrorHandler's polling on this thread.
            _controller = new ErrorController();
            _controller.InitialErrorCheck();
            var viewModel = new ErrorLauncherViewModel();
            viewModel.Model = _controller;

            // The window shows and hides itself through IsShowWindow.
            MainWindow = new ErrorLauncherWindow { DataContext = viewModel };
        }

        // インクアラート表示
        public void ShowInkAlert(ErrorInfo in_error)
        {
            var info = new PrinterErrorInfo
            {
                PrinterID = in_error.PrinterID,
                PrinterName = in_error.PrinterName,
                List = new ObservableCollection<ErrorInfo> { in_error }
            };
            new InkAlertWindow { DataContext = new ErrorListViewModel(_controller, info) }.Show();
        }
    }
}
