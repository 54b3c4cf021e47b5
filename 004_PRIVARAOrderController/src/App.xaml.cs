using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// The order controller: reads the settings, starts the helper programs (print engine, error
    /// launcher, judgement, index sheets) and the hot-folder client, then shows MainWindow. A second
    /// instance on the same machine only shows its window and leaves the helpers to the first, whose
    /// index-sheet service it asks.
    /// </summary>
    public partial class App : Application
    {
        private Mutex _mutex;
        private DispatcherTimer _monitoringTimer;
        private readonly ChangeFolder _changeFolder = new ChangeFolder();

        public static new App Current
        {
            get { return (App)Application.Current; }
        }

        /// <summary>
        /// The settings (T_APP_CONFIG); Setup replaces them when its changes are kept. They are kept
        /// where the judgement's paper-size converters, which these screens share, read them.
        /// </summary>
        public ConfigTableAdapter AppConfig { get { return Judgement.App.Config; } set { Judgement.App.Config = value; } }

        public string SQLFolder
        {
            get { return ConfigurationManager.AppSettings["SQLFolder"]; }
        }

        public string HelpFile
        {
            get { return ConfigurationManager.AppSettings["HelpFile"]; }
        }

        public string logoPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogoPath"]); }
        }

        public string iconPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["IconPath"]); }
        }

        /// <summary> Whether the print engine has stopped printing on request. </summary>
        public bool IsStop { get; private set; }

        /// <summary> Another instance was running when this one started. </summary>
        public bool IsAlreadyStarted { get; private set; }

        /// <summary> Raised when the print engine has accepted a start (false) or stop (true) request. </summary>
        public event Action<bool> StartStopEvent;

        private void OnStartup(object in_sender, StartupEventArgs in_e)
        {
            AppConfig = new ConfigTableAdapter();
            AppConfig.Load();

            bool createdNew;
            _mutex = new Mutex(true, "PRIVARAOrderController", out createdNew);
            IsAlreadyStarted = !createdNew;
            if (IsAlreadyStarted)
            {
                IndexSheetApp.Connect();
                return;
            }

            // Orders a stop left printing are put in error before the print engine starts again.
            Utility.PrintingOrderToError();

            // The helpers run in application domains of this process (AppKicker's default).
            PrinterInterfaceApp.Startup(false);
            ErrorLauncherApp.Startup(false);
            JudgementApp.Startup(false);
            IndexSheetApp.Startup(false);
            DoMonitoringClient();
        }

        internal void SetStartStop(bool in_isStop)
        {
            IsStop = in_isStop;
            StartStopEvent?.Invoke(in_isStop);
        }

        /// <summary>
        /// (Re)starts the hot-folder client on the folders of HotFolderList: every few seconds an
        /// order exported into a folder there (ImageExport.dir and OrderExport.sql) is taken in,
        /// and the folder is renamed as done or failed (ChangeFolder), which takes it out of the next
        /// look. A folder whose name has no "o" left has been looked at already. A second instance
        /// leaves the hot folders to the first.
        /// </summary>
        public void DoMonitoringClient()
        {
            KillMonitoringClient();
            if (IsAlreadyStarted || 0 == AppConfig.HotFolderList.Length)
            {
                return;
            }
            _monitoringTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(OrderDBAccessor.DefaultUpdatePolingSpan) };
            _monitoringTimer.Tick += (s, e) => ImportHotFolders();
            _monitoringTimer.Start();
        }

        public void KillMonitoringClient()
        {
            if (null != _monitoringTimer)
            {
                _monitoringTimer.Stop();
                _monitoringTimer = null;
            }
        }

        private void ImportHotFolders()
        {
            foreach (string hotFolder in AppConfig.HotFolderList.Where(Directory.Exists))
            {
                foreach (string folder in Directory.GetDirectories(hotFolder))
                {
                    if (!Path.GetFileName(folder).Contains('o') || !File.Exists(Path.Combine(folder, "ImageExport.dir")) || _changeFolder.IsFailedPath(folder))
                    {
                        continue;
                    }
                    bool imported = new OrderDBAccessor().ImportOrder(folder, AppConfig.OrderDataFolder);
                    if (imported)
                    {
                        IndexSheetApp.Create();
                    }
                    _changeFolder.DoChange(new ChangeFolderInfo(folder, imported ? ChangeFolderInfo.FolderMode.FINISH : ChangeFolderInfo.FolderMode.ERROR));
                }
            }
        }
    }
}
