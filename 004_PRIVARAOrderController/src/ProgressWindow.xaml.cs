/*
 * Progress dialog that runs a caller-supplied DoBackground handler on a BackgroundWorker and
 * closes itself with the handler's result as its DialogResult. The caller sets Param and Msg and
 * subscribes to DoBackground before showing it with ShowDialog; setting DialogResult requires a
 * modal window. Work starts only when the window loads. The handler reports progress through the
 * worker it receives, and a string array as user state updates the two message texts. The close
 * button is removed and Alt+F4 is swallowed, so the window closes only when the worker completes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.ComponentModel;
using System.Linq;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// ProgressWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressWindow : Window
    {
        // for closing...
        private const int WM_SYSKEYDOWN = 0x104;
        /// <summary>
        /// Win32 values used to remove the system menu and to catch Alt+F4.
        /// </summary>
        private const int VK_F4 = 0x73;
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        /// <summary>
        /// Runs on the worker thread, so it must not touch WPF controls directly; its return value
        /// becomes DialogResult, and it should poll CancellationPending for the Cancel button to
        /// have any effect.
        /// </summary>
        public delegate bool? DoBackgroundEventHandler(object in_param, BackgroundWorker in_worker);
        public event DoBackgroundEventHandler DoBackground;

        private BackgroundWorker _worker;
        private bool _cancelVisible = true;

        public ProgressWindow(string in_wndTitle, bool in_cancelVisible = true, bool in_marquee = false)
        {
            InitializeComponent();

            this.Title = in_wndTitle;

            _cancelVisible = in_cancelVisible;


            // Marquee mode shows an indeterminate bar and hides the percentage text, which would
            // mean nothing there.
            if (in_marquee == true)
            {
                progressBar.IsIndeterminate = true;
                tbkPercent.Visibility = Visibility.Hidden;
            }
            else
            {

                progressBar.IsIndeterminate = false;
                tbkPercent.Visibility = Visibility.Visible;
            }
        }

        public string[] Msg
        {
            set;
            get;
        }

        public object Param
        {
            get;
            set;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // for closing...
            var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(WndProc);
            var handle = new WindowInteropHelper(this).Handle;
            // Clearing WS_SYSMENU removes the title-bar system menu, and with it the close button.
            SetWindowLong(handle, GWL_STYLE, GetWindowLong(handle, GWL_STYLE) & ~WS_SYSMENU);// No "close" button

            btnCancel.Visibility = _cancelVisible ? Visibility.Visible : Visibility.Hidden;

            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            _worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            // Progress events are posted to this UI thread, which is still running this method, so
            // the initial Msg texts below are applied before any progress update can replace them.
            _worker.RunWorkerAsync(Param);


            if (Msg != null)
            {
                // Msg[0] goes to the label and Msg[1] to the text block; null or empty entries
                // keep what the XAML shows, so {null, "x"} sets only the text block.
                if (0 < Msg.Count() && !string.IsNullOrEmpty(Msg[0]))
                {
                    lblMsg.Content = Msg[0];
                }

                if (1 < Msg.Count() && !string.IsNullOrEmpty(Msg[1]))
                {
                    tbkMsg.Text = Msg[1];
                }
            }
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (DoBackground != null)
                {
                    // With no handler, Result stays null and the dialog ends with DialogResult
                    // null.
                    e.Result = DoBackground(e.Argument, _worker);
                }

                // Cancellation is honoured only after the handler returns, and the handler's
                // result is then discarded.
                if (_worker.CancellationPending == true)
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(exc);
                // An exception counts as cancellation: it is only traced, and the dialog returns
                // null.
                e.Cancel = true;
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            tbkPercent.Text = progressBar.Value.ToString() + "%";

            if (e.UserState != null)
            {
                // UserState has to be a string array or the cast throws; unlike Msg, empty strings
                // are applied here, so "" clears the text, while null entries are skipped.
                string[] msg = (string[])e.UserState;

                if (0 < msg.Count() && msg[0] != null)
                {
                    lblMsg.Content = msg[0];
                }

                if (1 < msg.Count() && msg[1] != null)
                {
                    tbkMsg.Text = msg[1];
                }
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            if (e.Cancelled == true)
            {
                this.DialogResult = null;
            }
            else
            {
                // A handler that returns null yields DialogResult null, the same as a
                // cancellation.
                this.DialogResult = (bool?)e.Result;
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Disabled so the request is made once; the dialog stays open until the handler
            // notices the request and returns.
            btnCancel.IsEnabled = false;
            _worker.CancelAsync();
        }

        // for closing...
        private static IntPtr WndProc(IntPtr in_hwnd, int in_msg, IntPtr in_wParam, IntPtr in_lParam, ref bool out_handled)
        {
            // Alt+F4 arrives as WM_SYSKEYDOWN with VK_F4 in wParam; marking it handled stops
            // default processing, so the window does not close.
            switch (in_msg)
            {
                case WM_SYSKEYDOWN:
                    switch (in_wParam.ToInt32())
                    {
                        case VK_F4:
                            out_handled = true;
                            break;
                        default:
                            break;
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

    }
}
