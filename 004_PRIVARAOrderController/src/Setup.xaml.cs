/*
 * Edits a clone of App.AppConfig bound as the window's DataContext. OK saves the clone and makes
 * it the application's settings, while closing without saving may ask before the edits are
 * dropped. Each add or delete of a hot folder or external application goes to the clone at once,
 * and UpdateLists then rebinds the three lists. The printer models dialog changes the registered
 * models directly in the database through _db, whose queries are named by SetupSQL, and then has
 * the print engine look for printers again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using static PRIVARA.OrderController.DB.DBValue;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 設定: the application's settings (a copy of App.AppConfig, which replaces it on OK), the hot
    /// folders and external applications, and the printers: which models may be connected.
    /// </summary>
    public partial class Setup : OwnerWindowPlacement
    {
        /// <summary>
        /// Each member's name, not its number, is the text passed to _db.Execute, so renaming a
        /// member changes what is asked for.
        /// </summary>
        private enum SetupSQL
        {
            RegisteredModels,
            RegistModel,
            DeleteModel,
        }

        /// <summary>
        /// Joined with App.Current.SQLFolder in the constructor to give _db its definition file.
        /// </summary>
        private const string SQLFile = "OrderController.Setup.xml";

        private readonly OrderDBAccessor _db = new OrderDBAccessor();
        /// <summary>
        /// Set only after a successful save, so OnClosing does not ask about discarding then.
        /// </summary>
        private bool _isSaved;

        public Setup()
        {
            InitializeComponent();
            _db.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);
            // Edits go to this copy, so closing without OK leaves App.AppConfig as it was.
            Config = (ConfigTableAdapter)App.Current.AppConfig.Clone();
            // Only Hold and Processing are offered as the status a new order starts with.
            cmbDefaultOrderStatus.ItemsSource = new[] { OrderStat.Hold, OrderStat.Processing };
            cmbImageSortMethod.ItemsSource = Enum.GetValues(typeof(ImageSortMethodType));
            cmbDisplayUnit.ItemsSource = Enum.GetValues(typeof(UnitType));
            cmbCorrectionStep.ItemsSource = Enum.GetValues(typeof(CorrectionStepType));
            cmbCorrectionType.ItemsSource = Enum.GetValues(typeof(CorrectionWindowType));
            cmbJudgeShortcutKey.ItemsSource = Enum.GetValues(typeof(JudgeShortcutKeyType));
            cmbInputProfile.ItemsSource = Enum.GetValues(typeof(InputProfileType));
            // The output profile choices use the same enum as the input profile.
            cmbOutputProfile.ItemsSource = Enum.GetValues(typeof(InputProfileType));
            cmbTaxMethod.ItemsSource = Enum.GetValues(typeof(TaxMethodType));
            cmbTaxFraction.ItemsSource = Enum.GetValues(typeof(TaxFractionType));
            cmbSumPeriod.ItemsSource = Enum.GetValues(typeof(SumPeriodType));
            // Bound last, once every combo box has its items, so each selection can be matched
            // against them.
            DataContext = Config;
        }

        /// <summary> The tab shown first: 0 the application, 1 the printers. </summary>
        public int InitialTabPos { get; set; }

        /// <summary> The settings being edited. </summary>
        public ConfigTableAdapter Config { get; private set; }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            tabControl.SelectedIndex = InitialTabPos;
            UpdateLists();
        }

        private void UpdateLists()
        {
            // Refreshed before the lists are handed out, so the printer list reflects the printers
            // found now.
            Config.UpdatePrinterList();
            listHotFolder.ItemsSource = Config.HotFolderList;
            listExternalApp.ItemsSource = Config.ExternalAppList;
            listPrinter.ItemsSource = Config.PrinterList;
        }

        private void OnBtnOK(object sender, RoutedEventArgs e)
        {
            // On failure the window stays open and App.AppConfig is not replaced.
            if (!Config.Save())
            {
                MessageBox.Show(this, SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            App.Current.AppConfig = Config;
            _isSaved = true;
            DialogResult = true;
        }

        /// <summary> Changes not kept are confirmed before they are dropped. </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            // The window stays open only if nothing was saved, checkDirty against the
            // application's settings returns false, and the operator does not answer Yes (No is
            // the default).
            if (!_isSaved && !Config.checkDirty(App.Current.AppConfig)
                && MessageBoxResult.Yes != MessageBox.Show(this, SummarySheet.Properties.Resources.Str_Msg_Discard, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No))
            {
                e.Cancel = true;
            }
        }

        private void OnBtnAddHotFolder(object sender, RoutedEventArgs e)
        {
            var dialog = new AddFolder { Owner = this };
            // ShowDialog returns a nullable bool, so only an explicit true counts. An empty path
            // is ignored.
            if (true == dialog.ShowDialog() && !string.IsNullOrEmpty(dialog.textPath.Text))
            {
                Config.AddHotFolder(dialog.textPath.Text);
                UpdateLists();
            }
        }

        private void OnBtnDeleteHotFolder(object sender, RoutedEventArgs e)
        {
            if (null != listHotFolder.SelectedItem)
            {
                Config.DeleteHotFolder((string)listHotFolder.SelectedItem);
                UpdateLists();
            }
        }

        private void OnBtnAddExternalApp(object sender, RoutedEventArgs e)
        {
            var dialog = new AddExternalApp { Owner = this };
            if (true == dialog.ShowDialog() && !string.IsNullOrEmpty(dialog.textPath.Text))
            {
                Config.AddExternalApp(dialog.textName.Text, dialog.textPath.Text);
                UpdateLists();
            }
        }

        private void OnBtnDeleteExternalApp(object sender, RoutedEventArgs e)
        {
            // Null when nothing is selected or the item is not an ExternalApp, and then nothing is
            // deleted.
            var app = listExternalApp.SelectedItem as ConfigTableAdapter.ExternalApp;
            if (null != app)
            {
                Config.DeleteExternalApp(app.ConfigID);
                UpdateLists();
            }
        }

        /// <summary>
        /// The models that may be connected: those registered and those the print engine finds
        /// connected. What the dialog leaves registered is stored, and the printers are looked for
        /// again.
        /// </summary>
        private void OnBtnPrinterModels(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.IEnumerable<Tuple<string, long>> connected;
            PrinterInterfaceApp.GetPrinterModels(out connected);
            // A null result from the print engine counts as no connected models.
            var connectedNames = (connected ?? Enumerable.Empty<Tuple<string, long>>()).Select(m => m.Item1).ToList();
            // If the query gives no DataView, no models count as registered.
            var registered = ((_db.Execute(SetupSQL.RegisteredModels.ToString()) as DataView) ?? new DataView()).Cast<DataRowView>()
                             .Select(r => (string)r["PRINTER_MODEL_NAME"]).ToList();

            var dialog = new PrinterModelList { Owner = this };
            // Example: registered A and B, connected B and C. The dialog starts with Registered
            // (A, false), (B, true) and Unregistered (C, true).
            dialog.Registered = new ObservableCollection<Tuple<string, bool>>(registered.Select(m => Tuple.Create(m, connectedNames.Contains(m))));
            dialog.Unregistered = new ObservableCollection<Tuple<string, bool>>(connectedNames.Except(registered).Select(m => Tuple.Create(m, true)));
            // The dialog's result is not checked, so whatever Registered holds after it closes is
            // applied.
            dialog.ShowDialog();

            var kept = dialog.Registered.Select(m => m.Item1).ToList();
            // Continuing the example, if B and C are left registered, A is deleted here and C is
            // registered below.
            foreach (string model in registered.Except(kept))
            {
                _db.Execute(SetupSQL.DeleteModel.ToString(), model);
            }
            foreach (string model in kept.Except(registered))
            {
                _db.Execute(SetupSQL.RegistModel.ToString(), model);
            }
            // The engine is updated only after the database holds the new model list, then the
            // lists are rebound.
            PrinterInterfaceApp.UpdatePrinters();
            UpdateLists();
        }

        private void OnBtnUpdatePrinters(object sender, RoutedEventArgs e)
        {
            PrinterInterfaceApp.UpdatePrinters();
            UpdateLists();
        }

        private void OnBtnOptions(object sender, RoutedEventArgs e)
        {
            new CustomPreset { Owner = this }.ShowDialog();
        }

        private void OnBtnExport(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.SaveFileDialog { DefaultExt = "sql", Filter = "SQL (*.sql)|*.sql" };
            // An error is shown only when a file was chosen and the export failed.
            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog() && !Config.Export(dialog.FileName))
            {
                MessageBox.Show(this, SummarySheet.Properties.Resources.Str_Msg_FailedExport, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnBtnImport(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog { CheckFileExists = true, DefaultExt = "sql", Filter = "SQL (*.sql)|*.sql" };
            if (System.Windows.Forms.DialogResult.OK != dialog.ShowDialog())
            {
                return;
            }
            // A fresh adapter, as App.OnStartup loads one: Load fills the front-print list only when it is empty.
            var imported = new ConfigTableAdapter();
            // On failure Config keeps the settings it had before the import.
            if (!imported.Import(dialog.FileName))
            {
                MessageBox.Show(this, SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                // The imported settings replace the copy being edited. App.AppConfig changes only
                // on OK.
                Config = imported;
            }
            // Clearing first forces every binding to read Config again, even when it is the same
            // object as before.
            DataContext = null;
            DataContext = Config;
            UpdateLists();
        }

        private void OnBtnHelp(object sender, RoutedEventArgs e)
        {
            // Opens the given topic page inside the compiled help file.
            System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_12.htm");
        }
    }
}
