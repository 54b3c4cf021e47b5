/*
 * Edits stored back-print format presets in a window. A DataGrid lists the presets returned by the
 * BackPrintList query. Selecting a row loads its NAME, VALUE and VALUE2 columns into two lists:
 * CurrentList1 holds picture elements with check boxes and an order, and CurrentList2 holds a
 * single order element. User edits set Dirty, and before the selection changes or the window
 * closes, CheckDirty asks whether to save, discard or stay, putting the previous row back when the
 * user stays. UpdatePreset writes the values with UpdateBackPrint, reloads the grid and reselects
 * the same row index.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    public partial class EditBpuFormat : OwnerWindowPlacement, INotifyPropertyChanged
    {
        // -------------------------------------------------------------------------
        #region define

        // ---------------------------------------------------------------------
        #region enum definition

        /// <summary>
        /// Symbol to represent each SQL statement.
        /// To get the SQL statement, use ToString().
        /// </summary>
        private enum EditBpuFormatSQL
        {
            /// <summary>
            /// To get, pass the DataGrid's SelectedIndex.
            /// </summary>
            OrderCount,

            /// <summary>
            /// To get, pass nothing
            /// </summary>
            BackPrintList,

            /// <summary>
            /// To update, pass the new CurrentFormatName, CurrentList, CurrentList2 and target BackPrintIDs.
            /// </summary>
            UpdateBackPrint,

            /// <summary>
            /// To clear, call BackPrintInfo.ToString(), get the DataRow's NAME, VALUE and VALUE2. And pass it with target BackPrintIDs.
            /// </summary>
            BackPrintInfo
        }

        #endregion

        // ---------------------------------------------------------------------
        #region private field

        private OrderDBAccessor DB = new OrderDBAccessor();

        /// <summary>
        /// Const value to represent SQL file name that this window needs.
        /// </summary>
        private const string SQLFile = "OrderController.EditBPUFormat.xml";

        private string currentFormatName;
        /// <summary>
        /// Read from the application configuration in the constructor and written back only by
        /// OnBtnUpdateCustomString.
        /// </summary>
        public string CurrentCustomString { get; set; }

        public string CurrentFormatName
        {
            get { return currentFormatName; }

            set
            {
                currentFormatName = value;
                OnPropertyChanged(new { this.CurrentFormatName }.GetPropertyName());
            }
        }

        /// <summary>
        /// UpdateEditor clears and refills this instance instead of replacing it. The constructor
        /// attaches its change handlers to the instances that exist at that point, so assigning a
        /// new list through this setter leaves those handlers on the old one.
        /// </summary>
        private BackPrintFormatVM currentList1 = new BackPrintFormatVM();
        public BackPrintFormatVM CurrentList1
        {
            get { return currentList1; }
            set
            {
                currentList1 = value;
                OnPropertyChanged(new { this.CurrentList1 }.GetPropertyName());
            }
        }
        /// <summary>
        /// Given one item in the constructor. UpdateEditor only replaces index 0, so its ToDBString
        /// yields a single value.
        /// </summary>
        private BackPrintFormatVM currentList2 = new BackPrintFormatVM();
        public BackPrintFormatVM CurrentList2
        {
            get { return currentList2; }
            set
            {
                currentList2 = value;
                OnPropertyChanged(new { this.CurrentList2 }.GetPropertyName());
            }
        }

        /// <summary>
        /// Reads and writes the grid's selection directly, so it is -1 when no row is selected.
        /// </summary>
        public int DataGridSelectedIndex
        {
            get { return this._backprintDataGrid.SelectedIndex; }
            set { this._backprintDataGrid.SelectedIndex = value; }
        }

        /// <summary>
        ///  The property that is used in the Close method.
        /// </summary>
        public DataRowView SelectedItem { get; set; }

        /// <summary>
        /// Set by OnDirty. Cleared by UpdateEditor, by a successful UpdatePreset and by CheckDirty
        /// when it does not cancel.
        /// </summary>
        private bool _dirty = false;
        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                _dirty = value;
                OnPropertyChanged(new { this.Dirty }.GetPropertyName());
            }
        }

        /// <summary>
        /// After updating a DataGrid, setting this to false is necessary. Otherwise, not intended selection occurs.
        /// </summary>
        bool _reselecting = false;

        #endregion

        #endregion
        // -------------------------------------------------------------------------

        // -------------------------------------------------------------------------
        #region construct/destruct

        public EditBpuFormat()
        {
            InitializeComponent();

            this.DataContext = this;

            this.CurrentCustomString = App.Current.AppConfig.BackPrintCustomString;
            // The SQL definition file must be set before UpdateList runs its first named query.
            this.DB.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);
            // Seeded before UpdateList because selecting the first row runs UpdateEditor, which
            // assigns CurrentList2[0]; on an empty list that assignment would throw.
            this.CurrentList2.Add(new BackPrintPrimitive { Type = BackPrintElement.None, IsChecked = true });

            this.UpdateList();
            this._backprintDataGrid.SelectedIndex = 0;

            // Item and collection changes are re-raised as changes of the list property, so
            // anything bound to the whole list re-evaluates after an add, move, replace or check
            // change.
            CurrentList1.CollectionChanged += (s, e) => OnPropertyChanged(new { this.CurrentList1 }.GetPropertyName());
            CurrentList2.CollectionChanged += (s, e) => OnPropertyChanged(new { this.CurrentList2 }.GetPropertyName());
            ((INotifyPropertyChanged)CurrentList1).PropertyChanged += (s, e) => OnPropertyChanged(new { this.CurrentList1 }.GetPropertyName());
            ((INotifyPropertyChanged)CurrentList2).PropertyChanged += (s, e) => OnPropertyChanged(new { this.CurrentList2 }.GetPropertyName());

            // Attaching these handlers through BeginInvoke defers them until the dispatcher runs
            // queued work. Text and radio changes made while the constructor loads the first
            // preset therefore do not mark the window dirty.
            this.Dispatcher.BeginInvoke(
                (SetOnDirty)(() =>
                    {
                        this.txtPresetName.TextChanged += this.OnDirty;
                        this.rdbNone.Click += this.OnDirty;
                        this.rdbCustomString.Click += this.OnDirty;
                        this.rdbOrderComment.Click += this.OnDirty;
                        this.rdbPictureComment.Click += this.OnDirty;
                        this.rdbPrintCorrection.Click += this.OnDirty;
                        this.rdbDpofSetting.Click += this.OnDirty;
                        this._backprintDataGrid.ScrollIntoView(this._backprintDataGrid.SelectedItem);
                    }), null);
        }

        private delegate void SetOnDirty();

        #endregion

        private void UpdateList()
        {
            // The result is cast with as, so a failed query leaves ItemsSource null instead of
            // throwing.
            this._backprintDataGrid.ItemsSource =
                this.DB.Execute(EditBpuFormatSQL.BackPrintList.ToString(), null) as DataView;

            // For initial UpdateList
            if (-1 == this._backprintDataGrid.SelectedIndex)
            {
                // Setting the index raises OnSelectionChanged, which loads the first row into the
                // editor through UpdateEditor.
                this._backprintDataGrid.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// With no argument it reloads the row already stored in SelectedItem. Given a row, it
        /// records that row as the current one before reading its columns.
        /// </summary>
        private void UpdateEditor(DataRowView view = null)
        {
            if (view == null) view = this.SelectedItem;
            this.SelectedItem = view;
            this.OnPropertyChanged(new { this.SelectedItem }.GetPropertyName());

            // Load from DataBase.
            // You can't bind the CheckBox status, therefore reset the status of both lists.
            this.CurrentFormatName = (string)view["NAME"];

            // List1:Picture setting
            this.CurrentList1.Clear();
            // Elements parsed from VALUE are added as checked in their stored order. None entries
            // are skipped.
            var formatConfig = new ConfigTableAdapter.BackPrintFormat((string)view["VALUE"], true);
            foreach (var element in formatConfig)
            {
                if (element != BackPrintElement.None)
                    this.CurrentList1.Add(new BackPrintPrimitive { Type = element, IsChecked = true });
            }
            // Element values 1 to 4 that were not stored are appended unchecked. For example, a
            // VALUE that parses to 3 and 1 gives [3 checked, 1 checked, 2 unchecked, 4 unchecked].
            foreach (var id in Enumerable.Range(1, 4))
            {
                if (this.CurrentList1.Any(x => (int)x.Type == id) == false)
                this.CurrentList1.Add(new BackPrintPrimitive { Type = (BackPrintElement)id, IsChecked = false });
            }
            this.CurrentList1.SelectedIndex = -1;

            // List2: Order letter setting
            var formatConfig2 = new ConfigTableAdapter.BackPrintFormat((string)view["VALUE2"], true);
            // Only the first element parsed from VALUE2 is used. First throws if the parsed format
            // has no elements.
            var element2 = formatConfig2.First();
            this.CurrentList2[0] = new BackPrintPrimitive { Type = element2, IsChecked = true };

            // A freshly loaded preset starts clean, so a pending edit flag from the previous row
            // is dropped.
            this.Dirty = false;
        }

        /// <summary>
        /// Check whether changing current view and show dialog to confirm.
        /// </summary>
        /// <returns>
        /// Returns Cancel to keep the current change.
        /// </returns>
        private MessageBoxResult CheckDirty(DataRowView view = null, bool selectionChanging = false)
        {
            // Yes means saved or nothing to save, No means discarded, and Cancel means stay on the
            // current preset. When Dirty is false this returns Yes without any prompt.
            var result = MessageBoxResult.Yes;
            if (this.Dirty)
            {
                // A preset with FROZEN_FLG "1" cannot be saved. The dialog offers only discard
                // (Yes becomes No) or stay (No becomes Cancel).
                if (view["FROZEN_FLG"].ToString() == "1")
                {
                    var message = SummarySheet.Properties.Resources.Str_Msg_NotChangeablePreset + "\n" + SummarySheet.Properties.Resources.Str_Msg_Discard;
                    result = MessageBox.Show(
                        message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                    if (result == MessageBoxResult.Yes)
                        result = MessageBoxResult.No;
                    else
                        result = MessageBoxResult.Cancel;
                }
                else
                {
                    // A disabled Update button is treated as invalid current values, giving the
                    // same discard-or-stay choice as a frozen preset.
                    if (this.btnUpdate.IsEnabled == false)
                    {
                        var warningMessage = SummarySheet.Properties.Resources.Str_Msg_InvalidValue + "\n" + SummarySheet.Properties.Resources.Str_Msg_Discard;
                        result = MessageBox.Show(
                                            warningMessage, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                        if (result == MessageBoxResult.Yes)
                            result = MessageBoxResult.No;
                        else
                            result = MessageBoxResult.Cancel;
                    }
                    else
                    {
                        // The three-way question defaults to Cancel, so dismissing it keeps the
                        // user on the edited preset.
                        result = MessageBox.Show(
                                            SummarySheet.Properties.Resources.Str_Msg_UpdateChanges, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
                        if (result == MessageBoxResult.Yes)
                        {
                            if (view == null) view = this.SelectedItem;
                            this.UpdatePreset(new object[] { view["BACK_PRINT_ID"] },
                                              new object[] { this.CurrentFormatName, this.CurrentList1.ToDBString(), this.CurrentList2.ToDBString() },
                                              selectionChanging);

                            // Edits that could not be stored stay pending, so the caller must abort.
                            if (this.Dirty) result = MessageBoxResult.Cancel;
                        }
                    }
                }

                // During a selection change the grid has already moved to the new row. The
                // reselection is queued so it runs after the current selection event, and
                // _reselecting makes OnSelectionChanged ignore the change that the reselection
                // itself causes.
                if (result == MessageBoxResult.Cancel)
                {
                    if (selectionChanging)
                        this.Dispatcher.BeginInvoke(
                            (ReselectItem)(() =>
                            {
                                _reselecting = true;
                                this._backprintDataGrid.SelectedItem = SelectedItem;
                                this._backprintDataGrid.ScrollIntoView(SelectedItem);
                                _reselecting = false;
                            }), null);
                }
                else
                    this.Dirty = false;
            }

            return result;
        }

        private delegate void ReselectItem();

        /// <summary>
        /// Set on changed to dirty. This method is exressed to bind on loaded . 
        /// </summary>
        private void OnDirty(Object sender, System.EventArgs e)
        {
            this.Dirty = true;
        }

        /// <summary>
        /// Asks for confirmation, then copies NAME, VALUE and VALUE2 from the first row that
        /// BackPrintInfo returns for the None element into the selected preset.
        /// </summary>
        private void OnBtnClear(Object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_Clear, SummarySheet.Properties.Resources.Str_Msg_Confirm,
                                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            var view = this.DB.Execute(
                EditBpuFormatSQL.BackPrintInfo.ToString(),
                (int)BackPrintElement.None) as DataView;
            if (view == null)
            {
                System.Diagnostics.Trace.WriteLine(
                    "EditBpuFormatSQL.BackPrintInfo is failed");
                return;
            }

            // The target ID is the grid row index plus one; for example, the third row (index 2)
            // targets ID 3. OnBtnUpdate uses the same mapping.
            this.UpdatePreset(
                targetIDs: new object[] { this._backprintDataGrid.SelectedIndex + 1 },
                param: new object[] { view[0]["NAME"], view[0]["VALUE"], view[0]["VALUE2"] });
        }

        private void OnBtnUpdateCustomString(
            Object sender,
            RoutedEventArgs e)
        {
            // Update CustomString
            App.Current.AppConfig.BackPrintCustomString = this.CurrentCustomString;
            // After the custom string is saved, the CurrentList2 notification makes bindings on
            // that list re-read it.
            App.Current.AppConfig.Save();

            // Notify to update custom string.
            OnPropertyChanged(new { this.CurrentList2 }.GetPropertyName());
        }

        private void OnBtnClose(Object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnClosing(object in_sender, CancelEventArgs in_e)
        {
            // The window closes after a save or a discard. A Cancel result keeps it open with the
            // edits intact.
            var result = this.CheckDirty(this.SelectedItem);
            if (result == MessageBoxResult.Cancel)
                in_e.Cancel = true;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selection change raised by CheckDirty's own reselection, so the old row is
            // not reloaded over the pending edits.
            if (_reselecting) return;

            // The removed item is the row being left. If its edits are kept, the editor is not
            // reloaded and the queued reselection returns to that row.
            if (e.RemovedItems.Count > 0
                && this.CheckDirty(e.RemovedItems[0] as DataRowView, true) == MessageBoxResult.Cancel)
            {
                return;
            }

            if (e.AddedItems.Count > 0) this.UpdateEditor(e.AddedItems[0] as DataRowView);
        }

        // ---------------------------------------------------------------------
        private void OnCollectionList1UpClicked(object sender, RoutedEventArgs e)
        {
            // Does nothing at the top (index 0) or with no selection (-1). A move counts as an
            // edit.
            if (this.lstBackPrint1.SelectedIndex > 0)
            {
                this.CurrentList1.Move(this.lstBackPrint1.SelectedIndex, this.lstBackPrint1.SelectedIndex - 1);
                OnDirty(sender, e);
            }
        }

        private void OnCollectionList1DownClicked(object sender, RoutedEventArgs e)
        {
            // Does nothing with no selection or on the last item, where there is nowhere to move
            // down.
            if ((this.lstBackPrint1.SelectedIndex != -1)
                && (this.lstBackPrint1.SelectedIndex != (this.lstBackPrint1.Items.Count - 1)))
            {
                this.CurrentList1.Move(this.lstBackPrint1.SelectedIndex, this.lstBackPrint1.SelectedIndex + 1);
                OnDirty(sender, e);
            }
        }

        private void lstBackPrint1_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            this.CurrentList1.SelectedIndex = (int)((BackPrintPrimitive)this.lstBackPrint1.SelectedItem).Type;
        }

        // ---------------------------------------------------------------------

        private void OnBtnUpdate(object sender, RoutedEventArgs e)
        {
            if (this.CanUpdate())
            {
                this.UpdatePreset(new object[] { this.DataGridSelectedIndex + 1 });
            }
        }

        /// <summary>
        /// OrderCount returns a scalar: null marks a failed query, and any count above zero blocks
        /// the update with a warning. int.Parse throws if the value's text is not an integer.
        /// </summary>
        private bool CanUpdate()
        {
            // Check whether there is ordering list.
            var count = this.DB.Execute(
                EditBpuFormatSQL.OrderCount.ToString(), DataGridSelectedIndex);

            if (count == null)
            {
                System.Diagnostics.Trace.WriteLine(
                    "EditPresetSQL.OrderCount is failed");
                return false;
            }

            if (int.Parse(count.ToString()) > 0)
            {
                var message = string.Format(SummarySheet.Properties.Resources.Str_Msg_CannotUpdatePreset, this.DataGridSelectedIndex + 1);
                MessageBox.Show(
                    message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update backprint format.
        /// If you don't give param, use CurrentFormatName, CurrentList1.ToDBString() and CurrentList2.ToDBString().
        /// </summary>
        private void UpdatePreset(
            object[] targetIDs,
            object[] param = null,
            bool selectionChanging = false)
        {
            // Captured before the update because UpdateList replaces ItemsSource. Restoring this
            // index afterwards keeps the same preset row selected.
            var id = this._backprintDataGrid.SelectedIndex;

            // Format values go in as statement parameters, and the target IDs are joined with ",
            // "; for example {3} becomes "3" and {2, 5} becomes "2, 5". On failure Dirty stays
            // set, so CheckDirty keeps the user on the row.
            if ((bool)this.DB.ExecFormattedSQL(
                    EditBpuFormatSQL.UpdateBackPrint.ToString(),
                    (param == null) ? new object[] { this.CurrentFormatName, this.CurrentList1.ToDBString(), this.CurrentList2.ToDBString() } : param,
                    new object[] { string.Join(", ",targetIDs) }) == false)
            {
                System.Diagnostics.Trace.WriteLine(
                    "EditBpuFormat.UpdatePreset is failed");
                return;
            }

            this.Dirty = false;

            UpdateListDelegate updateList = () =>
                {
                    this.UpdateList();
                    this._backprintDataGrid.SelectedIndex = id;
                };

            // When called from a selection change, the reload is queued so ItemsSource is not
            // replaced while the grid is still handling its own SelectionChanged event.
            if (selectionChanging)
            {
                this.Dispatcher.BeginInvoke(updateList);
            }
            else
            {
                updateList();
            }
        }

        // displaying the preset associated with the index in the selected row of DataGrid.
        private delegate void UpdateListDelegate();

        // -------------------------------------------------------------------------

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, "JalviFen.chm", System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_18.htm");
        }
    }
}
