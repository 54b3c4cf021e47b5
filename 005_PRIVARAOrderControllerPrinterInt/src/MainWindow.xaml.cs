/*
 * Gives a test and maintenance window over the application's main controller: buttons reset
 * printers or start maintenance-app operations for the printer ID typed in a text box, and each
 * integer result is shown in a text box. Outside stand-alone mode the window is kept out of sight,
 * and closing it finalizes the controller only while the window is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.Logging;

namespace PRIVARA.OrderController.PrinterInterface
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Outside stand-alone mode the window is taken off the taskbar, minimized and hidden,
            // so nothing of it shows on screen.
            if (!App.Current.StandAlone)
            {
                ShowInTaskbar = false;
                WindowState = WindowState.Minimized;
                Hide();
            }          
        }

        #region イベントハンドラ
        /// <summary>
        /// プログラム終了処理 
        /// </summary>
        void OnClosing(object sender, CancelEventArgs e)
        {
            //アクティブの場合はメンテナンスツール経由で起動しているので終了処理を実施
            if (IsActive)
            App.Current.MainController.Finalize();
        }

        void OnResetPrinters(object sender, RoutedEventArgs e)
        {
            var ret = App.Current.MainController.UpdatePrinters();
            txtResetPrinters.Text = ret.ToString();
        }
        /// <summary>
        /// Checking the box points the log folder at the current user's desktop; unchecking sets
        /// the path back to an empty string.
        /// </summary>
        void OnLogFileOutChecked(object sender, RoutedEventArgs e)
        {
            Log.LogFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        void OnLogFileOutUnchecked(object sender, RoutedEventArgs e)
        {
            Log.LogFolderPath = "";
        }

        private long PrinterID 
        {
            get 
            { 
                // TryParse leaves 0 on failure, so empty, non-numeric or out-of-range text such as
                // "12a" gives printer ID 0.
                long printerID = 0;
                long.TryParse(txtPrinterID.Text, out printerID); 
                return printerID; 
            }
        }

        void OnStartMntAppNormal(object sender, RoutedEventArgs e)
        {
            OnStartMntApp(OperationType.CallAppNormal);
        }

        void OnStartMntAppPre(object sender, RoutedEventArgs e)
        {
            OnStartMntApp(OperationType.CallAppPreOperation);
        }

        void OnStartMntAppPost(object sender, RoutedEventArgs e)
        {
            OnStartMntApp(OperationType.CallAppPostOperation);
        }

        void OnStartMntAppInfo(object sender, RoutedEventArgs e)
        {
            OnStartMntApp(OperationType.CallAppInformation);
        }

        void OnStartMntAppSetting(object sender, RoutedEventArgs e)
        {
            OnStartMntApp(OperationType.CallAppSetting);
        }
        #endregion

        #region メソッド
        void OnStartMntApp(OperationType in_operation)
        {
            IEnumerable<object> ret;
            // The extra argument is passed as null and the output collection is discarded; only
            // the integer result is displayed.
            var result = App.Current.MainController.Operate(PrinterID, in_operation, null, out ret);
            txtMaintenance.Text = result.ToString();
        }
        #endregion
    }
}
