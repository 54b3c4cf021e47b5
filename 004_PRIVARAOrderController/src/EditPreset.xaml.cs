/*
 * Edits print presets held in the database. The preset list loads into a data grid. Selecting a
 * row pushes its printer model, paper type and margins into EditPresetPrinterModelInfo and the
 * margin editor, and bound edits go straight into the selected DataRowView. Saving writes the
 * margins back, commits the row, runs UpdatePreset with the edited columns and the preset ID, then
 * reloads the list on the same preset. Copy and driver buttons run further named statements or the
 * printer driver dialog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.EditPresetExtensions;
using PRIVARA.OrderController.PrinterInterface;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// プリセット編集: the presets (1..300) and the settings of the one selected, with the lists
    /// its printer model allows (EditPresetPrinterModelInfo); saving, copying settings onto other
    /// presets (CopyPreset) and the printer driver's own settings.
    /// </summary>
    public partial class EditPreset : OwnerWindowPlacement, INotifyPropertyChanged
    {
        /// <summary> A margin in thousandths of a millimetre (micrometres) on each side. </summary>
        public struct Thickness64
        {
            /// <summary>
            /// Chains to this() so the auto-properties can be assigned inside the struct
            /// constructor; all four sides get the same value.
            /// </summary>
            public Thickness64(long in_uniform) : this()
            {
                Left = Top = Right = Bottom = in_uniform;
            }

            public long Left { get; set; }
            public long Top { get; set; }
            public long Right { get; set; }
            public long Bottom { get; set; }
        }

        /// <summary>
        /// Each member's ToString is the key the accessor looks up in the SQL definition file, so
        /// renaming a member breaks its lookup.
        /// </summary>
        private enum EditPresetSQL
        {
            PresetList,
            IndexFrameTypeList,
            PrinterOfModel,
            UpdatePreset,
            CopyPrintSetting,
            CopyIndexSetting,
            CopyMediaSetting,
        }

        /// <summary> The columns UpdatePreset writes, in its order. </summary>
        private static readonly string[] _editedColumns =
        {
            "PRESET_NAME", "FAVORITE", "PRINTER_MODEL_NAME", "PRINT_WIDTH", "PRINT_LENGTH", "PAPER_WIDTH", "PAPER_LENGTH", "PAPER_TYPE_ID", "PRINT_QUALITY_ID", "BACK_PRINT_ID",
            "PRINT_METHOD", "PRIORITY", "PHOTO_PRINT", "AUTO_FIT_PRINT", "AUTO_FIT_PRINT_MIN_LENGTH", "AUTO_FIT_PRINT_MAX_LENGTH",
            "PRINT_MARGIN_LEFT", "PRINT_MARGIN_TOP", "PRINT_MARGIN_RIGHT", "PRINT_MARGIN_BOTTOM",
            "INDEX_PRINT", "INDEX_COLUMN", "INDEX_ROW", "INDEX_FRAME_TYPE_ID", "DIVISION", "INDEX_DIVISION_PRESET_ID",
            "MEDIA_SAVE_TYPE_ID", "PRICE", "INDEX_PRICE", "MEDIA_PRICE", "PRINT_TIME", "DATA_INF", "DATA_INF_EX",
        };

        private const string SQLFile = "OrderController.EditPreset.xml";

        private readonly OrderDBAccessor _db = new OrderDBAccessor();
        private DataView _presets;
        private DataRowView _selectedPreset;

        public event PropertyChangedEventHandler PropertyChanged;

        public EditPreset()
        {
            InitializeComponent();
            // The accessor reads its statements from this file in the configured SQL folder; it is
            // set before the first Execute below.
            _db.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);
            Info = new EditPresetPrinterModelInfo { DisplayUnit = App.Current.AppConfig.DisplayUnit };
            // Any of these Info changes raises PropertyChanged for Info as a whole, so bindings to
            // Info's members re-read them.
            Action refresh = () => OnPropertyChanged("Info");
            Info.PropertyChangedPrinterModel = refresh;
            Info.PropertyChangedVirtualPaperWidth = refresh;
            Info.PropertyChangedVirtualPaperLength = refresh;
            Info.PropertyChangedAutoFitMinPaperLength = refresh;
            Info.PropertyChangedPaperSurface = refresh;
            Info.PropertyChangedIndexPrint = refresh;
            // The frame types are read once per window; the as-cast gives null if the statement
            // returns anything other than a DataView.
            IndexFrameTypes = _db.Execute(EditPresetSQL.IndexFrameTypeList.ToString()) as DataView;
            DataContext = this;
        }

        /// <summary> What the selected preset's printer model allows. </summary>
        public EditPresetPrinterModelInfo Info { get; private set; }

        public DataView IndexFrameTypes { get; private set; }

        public DataView Presets
        {
            get { return _presets; }
            private set { _presets = value; OnPropertyChanged("Presets"); }
        }

        public DataRowView SelectedPreset
        {
            get { return _selectedPreset; }
            // IsBusy depends on the selection, so its change is raised as well.
            private set { _selectedPreset = value; OnPropertyChanged("SelectedPreset"); OnPropertyChanged("IsBusy"); }
        }

        /// <summary> An open order uses the selected preset: its printer model stays. </summary>
        public bool IsBusy
        {
            // BUSY is non-null when an open order uses the preset; with no selection the preset
            // counts as not busy.
            get { return null != SelectedPreset && !(SelectedPreset["BUSY"] is DBNull); }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadPresets(App.Current.AppConfig.DefaultPresetID);
        }

        private void LoadPresets(object in_selectedID)
        {
            Presets = _db.Execute(EditPresetSQL.PresetList.ToString()) as DataView;
            // Selects by value; if no row has that ID the index stays -1 and the first row is
            // chosen instead, e.g. for a default preset ID missing from the list.
            presetDataGrid.SelectedValue = in_selectedID;
            if (-1 == presetDataGrid.SelectedIndex)
            {
                presetDataGrid.SelectedIndex = 0;
            }
        }

        private void OnPresetSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var row = presetDataGrid.SelectedItem as DataRowView;
            if (null == row)
            {
                return;
            }
            // Info is updated first, so its lists already match this row's model when
            // SelectedPreset raises its change.
            Info.SelectedPrinterModelName = row["PRINTER_MODEL_NAME"] as string;
            // The numeric columns are cast straight to long, so they must hold values, not DBNull.
            Info.SelectedPaperSurfaceID = (long)row["PAPER_TYPE_ID"];
            SelectedPreset = row;
            // A preset has its own paper size exactly when PAPER_WIDTH is set.
            chkVirtualPaper.IsChecked = !(row["PAPER_WIDTH"] is DBNull);
            marginEditor.Value = new Thickness64
            {
                Left = (long)row["PRINT_MARGIN_LEFT"],
                Top = (long)row["PRINT_MARGIN_TOP"],
                Right = (long)row["PRINT_MARGIN_RIGHT"],
                Bottom = (long)row["PRINT_MARGIN_BOTTOM"],
            };
            marginEditor.OnUpdateSelection();
            // Print sizes are stored in thousandths of a millimetre; dividing by 1000.0 gives
            // millimetres, e.g. 210000 becomes 210.0.
            marginEditor.ValidatePrintMargin((long)row["PRINT_WIDTH"] / 1000.0, (long)row["PRINT_LENGTH"] / 1000.0);
        }

        private void OnPrinterModelChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes with no preset selected or nothing newly chosen are ignored.
            if (null != SelectedPreset && 0 != e.AddedItems.Count)
            {
                Info.SelectedPrinterModelName = cmbPrinterModel.SelectedValue as string;
            }
        }

        private void OnPaperTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // The is-long check skips a cleared or non-numeric selection.
            if (null != SelectedPreset && cmbPaperType.SelectedValue is long)
            {
                Info.SelectedPaperSurfaceID = (long)cmbPaperType.SelectedValue;
            }
        }

        /// <summary> Without a paper size of its own the preset prints on paper of its print size. </summary>
        private void OnVirtualPaperClick(object sender, RoutedEventArgs e)
        {
            // Unchecking sets both paper dimensions to DBNull, which is the mark of a preset
            // without its own paper size on the next selection.
            if (null != SelectedPreset && !(chkVirtualPaper.IsChecked ?? false))
            {
                SelectedPreset["PAPER_WIDTH"] = DBNull.Value;
                SelectedPreset["PAPER_LENGTH"] = DBNull.Value;
            }
        }

        private void OnBtnSave(object sender, RoutedEventArgs e)
        {
            // Nothing is saved while the margin editor reports an error.
            if (null == SelectedPreset || marginEditor.HasError)
            {
                return;
            }
            var row = SelectedPreset;
            Thickness64 margin = marginEditor.Value;
            row["PRINT_MARGIN_LEFT"] = margin.Left;
            row["PRINT_MARGIN_TOP"] = margin.Top;
            row["PRINT_MARGIN_RIGHT"] = margin.Right;
            row["PRINT_MARGIN_BOTTOM"] = margin.Bottom;
            // EndEdit commits the row's pending edit before its values are sent.
            row.EndEdit();

            // Parameters follow _editedColumns' order, with PRESET_ID appended last, so a new
            // column must be added both here and in UpdatePreset.
            var param = _editedColumns.Select(c => row[c]).Concat(new[] { row["PRESET_ID"] }).ToArray();
            // The result is cast to bool; on false the user sees an error and the list is not
            // reloaded.
            if (!(bool)_db.Execute(EditPresetSQL.UpdatePreset.ToString(), param))
            {
                MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Reloading re-reads the list and keeps this preset selected.
            LoadPresets(row["PRESET_ID"]);
        }

        /// <summary> Copies the chosen groups of the selected preset's settings onto the presets chosen in CopyPreset. </summary>
        private void OnBtnCopy(object sender, RoutedEventArgs e)
        {
            if (null == SelectedPreset)
            {
                return;
            }
            var sourceID = SelectedPreset["PRESET_ID"];
            // The dialog lists every other preset, sorted by ID; filtering out the source means it
            // cannot be copied onto itself.
            var dialog = new CopyPreset { Owner = this, AllPreset = new DataView(Presets.Table, string.Format("PRESET_ID <> {0}", sourceID), "PRESET_ID", DataViewRowState.CurrentRows) };
            dialog.destDataGrid.ItemsSource = dialog.AllPreset;
            if (true != dialog.ShowDialog())
            {
                return;
            }
            // The chosen targets become a comma-separated ID list, e.g. 3,7,12, which is formatted
            // into the copy statements; an empty selection ends here.
            string targets = string.Join(",", dialog.destDataGrid.SelectedItems.Cast<DataRowView>().Select(r => r["PRESET_ID"]));
            if (string.IsNullOrEmpty(targets))
            {
                return;
            }
            var copies = new[]
            {
                Tuple.Create(dialog.chkPrint.IsChecked, EditPresetSQL.CopyPrintSetting),
                Tuple.Create(dialog.chkIndex.IsChecked, EditPresetSQL.CopyIndexSetting),
                Tuple.Create(dialog.chkMedia.IsChecked, EditPresetSQL.CopyMediaSetting),
            };
            // Only ticked groups run, each as its own statement with the source ID as parameter; a
            // null IsChecked counts as unticked.
            foreach (var copy in copies.Where(c => true == c.Item1))
            {
                _db.ExecFormattedSQL(copy.Item2.ToString(), new object[] { sourceID }, targets);
            }
            // Reloading keeps the source preset selected.
            LoadPresets(sourceID);
        }

        /// <summary> The settings of the printer driver (for printers printed to through their driver) go with the preset. </summary>
        private void OnBtnDriver(object sender, RoutedEventArgs e)
        {
            if (null == SelectedPreset)
            {
                return;
            }
            // Looks up the printer of the preset's model; if none is found, nothing happens.
            var printerID = _db.Execute(EditPresetSQL.PrinterOfModel.ToString(), SelectedPreset["PRINTER_MODEL_NAME"]);
            if (null == printerID)
            {
                return;
            }
            AppPresetData preset;
            // The result is taken only when the call returns zero and a preset; its serialized
            // settings go into the row and into Info.
            if (0 == PrinterInterfaceApp.CallPrinterDriverDialog(this, (long)printerID, SelectedPreset["DATA_INF"] as string, SelectedPreset["DATA_INF_EX"] as string, out preset) && null != preset)
            {
                SelectedPreset["DATA_INF"] = preset.SerializedPrintSetting;
                SelectedPreset["DATA_INF_EX"] = preset.SerializedPrintSettingEx;
                Info.PrintDataInf = Tuple.Create(preset.SerializedPrintSetting, preset.SerializedPrintSettingEx);
            }
        }

        private void OnBtnHelp(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_14.htm");
        }

        private void OnPropertyChanged(string in_name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(in_name));
        }
    }

    /// <summary> A 0/1 column as a check box. </summary>
    public class LongBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a nonzero long, DBNull included, reads as unchecked.
            return (value is long) && 0 != (long)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Checked gives 1; unchecked or null gives 0, both as long values.
            return (true == (bool?)value) ? 1L : 0L;
        }
    }
}
