using System;
using System.Configuration;
using System.Windows;
using System.Globalization;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region private members
        private JudgementService _service;
        /// <summary>
        /// The controller is created with the App, before OnStartup runs.
        /// </summary>
        private JudgementController _controller = new JudgementController();
        #endregion

        #region static members
        public static new App Current
        {
            get
            {
                return System.Windows.Application.Current as App;
            }
        }
        #endregion

        #region public properties
        public static string AppConfigSQLFolderKey
        {
            get
            {
                // This is the appSettings key read by SQLFolder.
                return "SQLFolder";
            }
        }

        /// <summary>
        /// Gets the folder path of the sql.
        /// </summary>
        public string SQLFolder
        {
            get
            {
                // Returns null when the key is missing from appSettings.
                string path = System.Configuration.ConfigurationManager.AppSettings[AppConfigSQLFolderKey];
                return path;
            }
        }

        /// <summary>
        /// Gets a bool value, whether the JudgementCalibration is standalone or not.
        /// </summary>
        public bool StandAlone { get; private set; }

        /// <summary>
        /// The settings the paper size converters read: the controller's in this program. Another
        /// program that uses the converters (OrderController) sets its own settings here.
        /// </summary>
        public static DB.Config.ConfigTableAdapter Config
        {
            get { return Current != null ? Current.Controller.Config : _otherConfig; }
            set { _otherConfig = value; }
        }
        private static DB.Config.ConfigTableAdapter _otherConfig;
        #endregion

        #region internal properties
        internal JudgementController Controller
        {
            get { return _controller; }
        }
        #endregion

        #region event handler
        private void OnStartup(object in_sender, StartupEventArgs in_e)
        {
            //環境変数からロケール文字列を取得し、CurrentUICultureに設定
            string name = System.Environment.GetEnvironmentVariable("KAYAKBLANG");
            // Only the UI culture is set. An invalid name throws CultureNotFoundException at
            // startup.
            if (!string.IsNullOrEmpty(name))
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            }

            // Only an exact, case-sensitive "/sa" as the first argument selects standalone mode,
            // which skips the pipe service.
            this.StandAlone = (in_e.Args.Length > 0) && (in_e.Args[0] == "/sa");

            // Communication with outer.
            if (this.StandAlone == false)
            {
                // The field keeps the service reachable, so its finalizer does not close the host
                // while the app runs.
                _service = new JudgementService();
            }
        }
        #endregion

        #region public static methods
        /// <summary>
        /// Is visible the debug button.
        /// </summary>
        public static Visibility IsDebug
        {
            get
            {
                // This always returns Collapsed, which keeps debug-only icons hidden.
                return Visibility.Collapsed;
            }
        }
        #endregion
    }
}
