using System.ComponentModel;
using System.Windows;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// Host communication in order to control calibration window from outer.
    /// </summary>
    public class JudgementServerImpl : IJudgementServer
    {
        #region public events
        /// <summary>
        /// Shutdown event
        /// </summary>
        public static event CancelEventHandler killHandler;
        #endregion

        #region IJudgementServer interface
        /// <summary>
        /// Activate the calibration window.
        /// </summary>
        /// <remarks>
        /// If the window isn't visible, the window will be visible.
        /// </remarks>
        /// <returns>if succeed true, otherwise false.</returns>
        public bool Activate()
        {
            // The result is true unless the window was hidden and LoadDB returned false; only in
            // that case is the window made visible here.
            bool flg = true;
            App app = App.Current;

            if ((app.MainWindow.Visibility != System.Windows.Visibility.Visible))
            {
                flg = app.Controller.LoadDB();
                if (flg == false)
                {
                    app.MainWindow.Visibility = System.Windows.Visibility.Visible;
                }
            }

            if (app.MainWindow.WindowState == System.Windows.WindowState.Minimized)
            {
                app.MainWindow.WindowState = System.Windows.WindowState.Normal;
            }
            JudgementWindow win = app.MainWindow as JudgementWindow;
            // MainWindow must be a JudgementWindow, otherwise win is null and this throws.
            win.Activate();
            return flg;
        }

        public long? GetJudgingOrder()
        {
            // CurrentPageInfo must be set. The method returns null when no order is open.
            OrderInfo info = App.Current.Controller.CurrentPageInfo.OrderInfo;
            return info == null ? (long?)null : info.OrderID;
        }

        /// <summary>
        /// Shutdown KayakUPX.JudgementCalibration.
        /// </summary>
        /// <returns>If succeed true, otherwise false.</returns>
        public bool Kill()
        {
            bool cancel = false;
            if (killHandler != null)
            {
                // All handlers share one args object, so any handler can set Cancel and a later
                // one can clear it.
                CancelEventArgs args = new CancelEventArgs();
                killHandler(this, args);
                cancel = args.Cancel;
            }
            if (!cancel)
            {
                // Shutdown is queued rather than run, so this call returns true to the caller
                // before the app exits.
                System.Windows.Application.Current.Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
            return !cancel;
        }
        #endregion
    }
}
