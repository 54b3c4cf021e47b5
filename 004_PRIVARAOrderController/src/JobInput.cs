/*
 * Shows the order-entry dialog for a new order or for re-ordering an existing one, and saves the
 * result through JobInputDB. The constructor loads the order and keeps a clone, and CanClose
 * compares the two so unsaved edits can be confirmed. Photos come from thumbnail, file-list, TWAIN
 * or DPOF input and replace or extend _orderData.Photos. Choosing a preset in the grid rebuilds
 * the printer list, and OK saves the order before Closing ejects the media the photos came from.
 * OnLoaded must run before the preset and printer handlers, because it sets the grid's data and
 * the converters those handlers rely on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using PRIVARA.OrderController.DB;
using DpofLibrary;
using System.Configuration;
using System.Diagnostics;
using PRIVARA.OrderController.Media;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 注文入力画面
    /// </summary>

    public partial class JobInput : OwnerWindowPlacement
    {
        /// <summary>
        /// Row limit passed as the last parameter of the preset search, so at most this many
        /// presets are listed.
        /// </summary>
        private const int PresetLimit = 30;

        private OrderData _orderData;
        /// <summary>
        /// Snapshot taken right after loading; CanClose compares the live order against it to
        /// detect unsaved edits.
        /// </summary>
        private OrderData _orderDataOrg;
        /// <summary>
        /// True when the constructor loaded an existing order, that is, when its ID is not -1.
        /// </summary>
        private bool _isReOrder;
        private JobInputDB _db = new JobInputDB();
        /// <summary>
        /// Working folder for scanned TWAIN images; the finalizer deletes it with its contents.
        /// </summary>
        private string _workdir = Path.Combine(App.Current.AppConfig.OrderDataFolder, "TWAIN");

        public JobInput(long in_orderID = -1)
        {
            InitializeComponent();

            // An ID of -1, the default, gives a new order; any other ID loads that order for
            // re-ordering.
            _orderData     = _db.CreateOrderData(in_orderID);
            _orderDataOrg  = _orderData.Clone();
            _isReOrder     = (-1 != _orderData.OrderID);
        }

        /// <summary>
        /// 終了処理
        /// </summary>

        ~JobInput()
        {
            // Runs on the garbage collector's finalizer thread, so the scan folder stays on disk
            // until this window is collected.
            if(Directory.Exists(_workdir))
            {
                try
                {
                    // Recursive delete; an IOException, such as a file still in use, is only
                    // traced so the finalizer never throws.
                    Directory.Delete(_workdir, true);
                }
                catch(IOException ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// 終了確認
        /// </summary>
        /// <remarks>OKボタン押下後は呼ばれない</remarks>

        private bool CanClose()
        {
            bool closeState = true;
            // Only asks when something differs from the snapshot; an untouched order closes
            // without a prompt.
            if(_orderData.IsPropertyChanged(_orderDataOrg))
            {
                // No is the default button, so pressing Enter keeps the dialog open.
                if(MessageBoxResult.Yes != MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_RegistCancel,
                                                           SummarySheet.Properties.Resources.Str_JobInput,
                                                           MessageBoxButton.YesNo,
                                                           MessageBoxImage.Warning,
                                                           MessageBoxResult.No))
                {
                    closeState = false;
                }
            }
            return closeState;
        }

        /// <summary>
        /// フォルダーダイアログの初期化フォルダを調べる
        /// </summary>

        private string GetInitFolder()
        {
            // Returns the empty string unless the saved registration folder exists on a fixed
            // drive.
            string initFolder = string.Empty;
            try
            {
                if(!string.IsNullOrEmpty(Settings.Default.RegistImagePath) &&
                    Directory.Exists(Settings.Default.RegistImagePath))
                {
                    // The first character is taken as the drive letter; for a path such as a UNC
                    // path this can throw, and the catch below then returns the empty string.
                    DriveInfo di = new DriveInfo(Settings.Default.RegistImagePath.Substring(0, 1));
                    // Removable, network and optical drives are skipped, so the dialog does not
                    // open on media that may no longer be present.
                    if(DriveType.Fixed == di.DriveType)
                    {
                        initFolder = Settings.Default.RegistImagePath;
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return initFolder;
        }

        #region プロパティ

        /// <summary>
        /// 選択プリンターのプリンター種別
        /// </summary>

        private DB.DBValue.PrinterType? SelectedPrinterType
        {
            get
            {
                // Null when no preset row is selected, which makes comparisons such as
                // PrinterType.PIC == SelectedPrinterType false.
                DataRowView drv = dgdPresetData.SelectedItem as DataRowView;
                if(null == drv)
                {
                    return null;
                }
                // The PRINTER_TYPE column is parsed by name or number into the enum; a value that
                // is not defined throws.
                return (DB.DBValue.PrinterType)Enum.Parse(typeof(DB.DBValue.PrinterType), drv["PRINTER_TYPE"].ToString());
            }
        }
        #endregion プロパティ

        #region イベント処理

        #region コントロール

        /// <summary>
        /// 初期バインド
        /// </summary>

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The DB helper is given this window as its owner before any query runs.
            _db.Owner     = this;
            // Binding the form to _orderData makes field edits change the object that CanClose
            // compares with the snapshot.
            DataContext   = _orderData;

            // 用紙サイズ
            switch(App.Current.AppConfig.DisplayUnit)
            {
                case DB.Config.UnitType.inch:
                // The paper-size list is loaded in inches or millimetres to match the configured
                // display unit.
                cmbPaperWidth.ItemsSource = _db.DoSql(JobInputDB.SQL.PaperSizes_INCH) as DataView;
                break;
                default:
                cmbPaperWidth.ItemsSource = _db.DoSql(JobInputDB.SQL.PaperSizes_MM) as DataView;
                break;
            }

            // 用紙種類
            cmbPaperType.ItemsSource = (_db.DoSql(JobInputDB.SQL.PaperTypes) as DataView);

            // 注文状態
            cmbOrderStatus.ItemsSource = (_db.DoSql(JobInputDB.SQL.DefaultOrderStatuses) as DataView);

            // プリセットデータDataGrid
            dgdPresetData.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);

            // Runs the preset search once at load with the default filter and preselects the
            // order's preset.
            btnPresetFined_Click(this, null);

            #region 入力方法
            // Each input method button is shown only if the configuration enables it.
            btnFileList.Visibility  = App.Current.AppConfig.InputMethodList    ? Visibility.Visible : Visibility.Collapsed;
            btnThumbnail.Visibility = App.Current.AppConfig.InputMethodThumb   ? Visibility.Visible : Visibility.Collapsed;
            btnTwain.Visibility     = App.Current.AppConfig.InputMethodTwain   ? Visibility.Visible : Visibility.Collapsed;
            btnDPOF.Visibility      = App.Current.AppConfig.InputMethodDpof    ? Visibility.Visible : Visibility.Collapsed;

            // 再オーダの場合、写真バインド、ファイル取込は使用不可
            if(_isReOrder)
            {
                // Only buttons that are visible are disabled; the alpha of 107 in the mask dims
                // them to mark them unavailable.
                if(Visibility.Visible == btnTwain.Visibility)
                {
                    btnTwain.IsEnabled = false;
                    btnTwain.OpacityMask = new SolidColorBrush(Color.FromArgb(107, 0, 0, 0));
                }
                if(Visibility.Visible == btnDPOF.Visibility)
                {
                    btnDPOF.IsEnabled = false;
                    btnDPOF.OpacityMask = new SolidColorBrush(Color.FromArgb(107, 0, 0, 0));
                }
            }
            #endregion 入力方法

            #region プリンター
            // The binding's converter is configured from code; if it is not a PrinterIDConverter
            // this block is skipped.
            var bd = BindingOperations.GetBinding(cmbPrinter, ComboBox.SelectedValueProperty);
            PrinterIDConverter printerIDConverter = bd.Converter as PrinterIDConverter;
            if(null != printerIDConverter)
            {
                // Turned on only when the order has no printer ID.
                printerIDConverter.IsConfirmMsg = !_orderData.PrinterID.HasValue;
                printerIDConverter.Target       = cmbPrinter;
            }
            #endregion プリンター

            // 裏無し印刷
            chkCancelBackPrint.Visibility = Visibility.Collapsed;
            // Back-print controls are hidden for every order.
            datagrdBackPrint.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// サムネイル表示
        /// </summary>

        private void btnThumbnail_Click(object sender, RoutedEventArgs e)
        {
            // A re-order browses its stored image folder and all its subfolders; a new order
            // starts at GetInitFolder, which may be empty.
            string initFolder = _isReOrder ? _db.GetImageFolder(_orderData.OrderID) : GetInitFolder();
            var dialog = new ThumbnailExp(_orderData.Photos, string.Empty, initFolder, !_isReOrder);
            dialog.Owner            = this;
            dialog.AllDirectories   = _isReOrder;
            var result = dialog.ShowDialog();   // 終了ダイアログ
            // Only an OK result replaces the photos; Cancel or closing the dialog returns false or
            // null and leaves them as they were.
            if(result.GetValueOrDefault() && result.HasValue)
            {
                _orderData.Photos = dialog.SelectedPhotos;
            }
        }

        /// <summary>
        /// ファイルリスト表示
        /// </summary>

        private void btnFileList_Click(object sender, RoutedEventArgs e)
        {
            // Same folder choice as the thumbnail view, but with a tree-based file picker.
            string initFolder = _isReOrder ? _db.GetImageFolder(_orderData.OrderID) : GetInitFolder();
            var dialog = new TreeView(_orderData.Photos, string.Empty, initFolder, !_isReOrder);
            dialog.Owner            = this;
            dialog.AllDirectories   = _isReOrder;
            var result = dialog.ShowDialog();   // 終了ダイアログ
            if(result.GetValueOrDefault() && result.HasValue)
            {
                _orderData.Photos = dialog.SelectedPhotos;
            }
        }

        /// <summary>
        /// TWAIN表示
        /// </summary>

        private void btnTwain_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is disposed after use; its scanned images stay in _workdir until the
            // finalizer removes it.
            using(var dialog = new TwainView(_orderData.Photos, _workdir))
            {
                dialog.Owner = this;
                var result = dialog.ShowDialog();
                if(result.GetValueOrDefault() && result.HasValue)
                {
                    _orderData.Photos = dialog.SelectedPhotos;
                }
            }
        }

        /// <summary>
        /// 注文登録
        /// </summary>

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // レジ直け注文
            if((long)DB.DBValue.SpecialPrinterID.File != _orderData.PrinterID && (long)DB.DBValue.OrderStat.Processing == _orderData.OrderStatusID)
            {
                // Applies when the order is set to Processing, its printer is not the File target
                // and the selected preset's printer type is PIC; the sub-status then becomes
                // Information before saving.
                if(DB.DBValue.PrinterType.PIC == SelectedPrinterType)
                {
                    _orderData.OrderSubStatusID = (long)DB.DBValue.OrderSubStat.Information;
                }
            }

            // 注文保存
            if (_db.SaveOrder(_orderData))
            {
                // The service makes the order's index sheets, as after a reprint.
                IndexSheetApp.Create();
                // Setting DialogResult closes the window; Closing sees true, skips the
                // unsaved-changes prompt and may eject media. If SaveOrder fails, the dialog stays
                // open.
                DialogResult = true;
            }
        }

        /// <summary>
        /// プレビュー
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // The preview is modal and is only given the current photo list.
            var dialog = new Preview(_orderData.Photos);
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        #endregion コントロール

        #region プリセット絞り込み

        /// <summary>
        /// プリセット絞り込み
        /// </summary>

        private void btnPresetFined_Click(object sender, RoutedEventArgs e)
        {
            // 用紙ID
            object tag_PSID = (null == cmbPaperWidth.SelectedValue) ? 0 : cmbPaperWidth.SelectedValue;

            // パラメーター定義
            object[] paramValues = new object[] { chkSearchPrint.IsChecked, 
                                                  chkSearchIndexPrint.IsChecked, 
                                                  chkSearchOutputMedia.IsChecked, 
                                                  chkFavorite.IsChecked, 
                                                  cmbPaperWidth.IsEnabled ? cmbPaperWidth.SelectedValue : null, 
                                                  cmbPaperType.IsEnabled ? cmbPaperType.SelectedValue : null,
                                                  cmbPaperType.IsEnabled ? cmbPaperType.SelectedValue : null,
                                                  cmbPaperType.IsEnabled ? cmbPaperType.Text : null,
                                                  PresetLimit
                                                };

            // 用紙で取得時に備える
            object[] in_Extparam = new object[] { tag_PSID };

            // SQL実行
            DataView dv = _db.DoSql(JobInputDB.SQL.SearchPreset, paramValues, in_Extparam) as DataView;

            // データーを貼付
            dgdPresetData.ItemsSource = dv;

            // 注文のプリセットを選択
            if (0 < dv.Count)
            {
                // Searches the table's rows in their stored order; the index found is then used as
                // the grid's selected index.
                DataRow[] rows = dv.Table.Rows.Cast<DataRow>().ToArray();
                // If the order's preset is not in the results, FindIndex returns -1, which clears
                // the grid's selection.
                int index = Array.FindIndex(rows, p => (long)p["PRESET_ID"] == _orderData.PresetID);
                dgdPresetData.SelectedIndex = index;
                if (0 <= index)
                {
                    dgdPresetData.ScrollIntoView(dgdPresetData.SelectedItem);
                }
            }
        }

        #endregion プリセット絞り込み

        #region 印刷枚数

        /// <summary>
        /// 印刷枚数は利用不可確認
        /// </summary>

        private void tbxPhotoPrintCopis_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the box holds an invalid value, a preset is selected and the box has
            // just been disabled; the text is reset to 1 so the hidden box no longer carries the
            // error.
            if(Validation.GetHasError(tbxPhotoPrintCopies))
            {
                if((0 < dgdPresetData.SelectedItems.Count) && !(bool)e.NewValue)
                {
                    tbxPhotoPrintCopies.Text = "1";
                }
            }
        }

        /// <summary>
        /// ラベルコピー部数は利用不可確認
        /// </summary>

        private void tbxMedaiLabelCoies_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same reset to 1 for the media label copies box when it is disabled while invalid.
            if(Validation.GetHasError(tbxMedaiLabelCopies))
            {
                if((0 < dgdPresetData.SelectedItems.Count) && !(bool)e.NewValue)
                {
                    tbxMedaiLabelCopies.Text = "1";
                }
            }
        }

        /// <summary>
        /// 見本印刷部数は利用不可確認
        /// </summary>

        private void tbxIndexPrintCopis_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same reset to 1 for the index print copies box when it is disabled while invalid.
            if(Validation.GetHasError(tbxIndexPrintCopies))
            {
                if((0 < dgdPresetData.SelectedItems.Count) && !(bool)e.NewValue)
                {
                    tbxIndexPrintCopies.Text = "1";
                }
            }
        }

        /// <summary>
        /// 印刷枚数 バインド完了
        /// </summary>

        private void tbxPhotoPrintCopies_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs when the box loads, after the binding and its rules exist.
            var bd = BindingOperations.GetBinding(tbxPhotoPrintCopies, TextBox.TextProperty);
            foreach(ValidationRule vr in bd.ValidationRules)
            {
                var digitRule = vr as PrintCountTextBoxRule;
                // An existing order whose PrintCount has no value lets the rule accept an
                // asterisk.
                if((null != digitRule) && (-1 != _orderData.OrderID) && !_orderData.PrintCount.HasValue)
                {
                    digitRule.IsAsterisk = true;
                }
            }

            var printCopiesConverter = bd.Converter as PrintCopiesConverter;
            if(null != printCopiesConverter)
            {
                // Turned on only when the order has no single print count.
                printCopiesConverter.IsConfirmMsg = !_orderData.PrintCount.HasValue;
                printCopiesConverter.Target       = tbxPhotoPrintCopies;
            }
        }

        #endregion 印刷枚数

        #region ヘルプ

        //<summary>
        // ヘルプ対応
        //</summary>

        private void HelpButton_Click
            (
                object sender,
                RoutedEventArgs e
            )
        {
            // Opens the dialog's topic in the application's compiled help file, with no owner
            // window.
            System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_5.htm");
        }
        #endregion

        #region 終了処理

        /// <summary>
        /// 終了
        /// </summary>
        private void OwnerWindowPlacement_Closing(object sender, CancelEventArgs e)
        {
            // Only a confirmed OK skips the prompt; Cancel or the window's close button go through
            // CanClose, and a No answer cancels the close.
            if(true == DialogResult)
            {
                if(App.Current.AppConfig.EjectMedia)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    bool result = true;

                    // 注文に使用したドライブ
                    var drives = (from photos in _orderData.Photos
                                  where !string.IsNullOrEmpty(photos.Drive)
                                  select photos.Drive).Distinct();

                    // メディア操作部品
                    PRIVARA.OrderController.Media.MediaCtrl media = new PRIVARA.OrderController.Media.MediaCtrl();
                    foreach(var drive in drives)
                    {
                        // Only the drive letter is passed. A failure is recorded and the loop
                        // keeps ejecting the other drives, so the warning below appears once at
                        // most.
                        if(!media.EjectVolume(drive[0]))
                        {
                            // 取出しエラー
                            result = false;
                            continue;
                        }
                    }

                    if(!result)
                    {
                        MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_EjectError, 
                                        SummarySheet.Properties.Resources.Str_JobInput,
                                        MessageBoxButton.OK, 
                                        MessageBoxImage.Warning);
                    }

                    // Resets the wait cursor set above, whether or not ejection failed.
                    Mouse.OverrideCursor = null;
                }
            }else{
                e.Cancel = !CanClose();
            }
        }

        #endregion 終了処理

        #region DPOF
        /// <summary>
        /// DPOF
        /// </summary>

        private void btnDPOF_Click(object sender, RoutedEventArgs e)
        {
            // Asks for a DPOF .MRK file; cancelling leaves the order unchanged.
            System.Windows.Forms.OpenFileDialog dgOpen = new System.Windows.Forms.OpenFileDialog();
            dgOpen.CheckFileExists  = true;
            dgOpen.CheckPathExists  = true;
            dgOpen.DefaultExt       = "MRK";
            dgOpen.Filter           = string.Format("{0}|*.MRK", SummarySheet.Properties.Resources.Str_Com_DpofFile);
            if(System.Windows.Forms.DialogResult.OK != dgOpen.ShowDialog())
            {
                return;
            }

            string dpofFilePath     = dgOpen.FileName;
            Reader reader           = new Reader();
            // New photos are added to the list taken from the order's current photos, so earlier
            // photos stay in the order.
            IList<Photo> photoList  = _orderData.Photos;

            // A negative value from Open means the file could not be read; photo handling is then
            // skipped, but Close is still called below.
            if(0 <= reader.Open(dpofFilePath))
            {
                // コメント
                tbxComment.Text   = reader.GetComment();

                // 注文名
                tbxOrderName.Text = reader.GetOrderID();

                // プリセット
                long printChannel = reader.GetPrintCh();
                // Print channels 1 to 300 are used as the preset to select; for example 0 or 301
                // selects the configured default preset.
                if(0 < printChannel && printChannel <= 300)
                {
                    dgdPresetData.SelectedValue = printChannel;
                }else{
                    dgdPresetData.SelectedValue = App.Current.AppConfig.DefaultPresetID;
                }

                try
                {
                    int jobCount = reader.GetJobCount();
                    for(int i = 0; i < jobCount; ++i)
                    {
                        var result = reader.GetJobData(i);

                        // Builds the image path from the job's folder and file name; this path is
                        // also the key for duplicate checks.
                        string imageFilePath    = Path.Combine(result.strInFilePath, result.strImageFileName);
                        Photo photo             = new Photo(imageFilePath);

                        photo.Copies            = result.nPrintCount;

                        // 裏面印刷(DPOF 3.0 の日付)
                        string disableDSC = ConfigurationManager.AppSettings["DisableDSC"];

                        // The DSC date is printed unless DisableDSC is set to something other than
                        // "false"; the match is case-sensitive, so "False" also turns it off.
                        if(string.IsNullOrEmpty(disableDSC) || disableDSC.Equals("false"))
                        {
                            // A blank or whitespace date leaves front printing off for this photo.
                            if(!string.IsNullOrEmpty(result.strDscDate.Trim()))
                            {
                                photo.FrontPrintEnable = true;
                                photo.FrontPrint       = result.strDscDate;
                            }
                        }

                        // (DPOF 3.0 のコメント)
                        string enableCVP = ConfigurationManager.AppSettings["EnableCVP"];
                        // Comments are used only when EnableCVP is exactly "true" and the first
                        // line is not blank; a non-blank second line is joined after a newline.
                        if(!string.IsNullOrEmpty(enableCVP) && enableCVP.Equals("true") && !string.IsNullOrEmpty(result.strCVP1.Trim()))
                        {
                            photo.DpofComment = result.strCVP1;
                            if(!string.IsNullOrEmpty(result.strCVP2.Trim()))
                            {
                                photo.DpofComment = photo.DpofComment + "\n" + result.strCVP2;
                            }
                        }

                        // A photo whose path is already in the list is skipped, so loading the
                        // same file twice adds no duplicates.
                        var items = (from x in photoList where x.LocalPath == imageFilePath select x);
                        if(0 == items.Count())
                        {
                            photoList.Add(photo);
                        }
                    }
                }
                catch(Exception ex)
                {
                    Trace.WriteLine(ex);
                    // Any error while reading jobs empties the whole list, including photos that
                    // were in the order before.
                    photoList.Clear();
                }
            }
            // Close is called even when Open failed.
            reader.Close();

            // DPOFデータが無かった場合は処理を終了する
            long itemcount = photoList.Count;
            // Total copies over all photos, compared with the photo count below.
            long? sumvalue = photoList.Select(x => x.Copies).Sum();
            // An empty list ends here, so the front-print state and copy count stay unchanged.
            if(0 == itemcount)
            {
                return;
            }

            // 表面印刷にチェックの状態
            long frontPrintOnCount = photoList.Where(o => o.FrontPrintEnable == true).Count();
            // Three-state result: no photos with front print gives false, all give true, and a mix
            // gives null; for example 2 of 3 photos gives null.
            if(0 == frontPrintOnCount)
            {
                _orderData.FrontPrintState = false;
            }
            else if(frontPrintOnCount == photoList.Count())
            {
                _orderData.FrontPrintState = true;
            }
            else
            {
                _orderData.FrontPrintState = null;
            }

            // Assigns the updated list back to the order.
            _orderData.Photos = photoList;

            var bd = BindingOperations.GetBinding(tbxPhotoPrintCopies, TextBox.TextProperty);

            foreach(ValidationRule vr in bd.ValidationRules)
            {
                var digitRule = vr as PrintCountTextBoxRule;
                if(null != digitRule)
                {
                    // If the copies add up to something other than the photo count, the photos
                    // cannot all have one copy each; for example copies 1, 1 and 2 on three photos
                    // sum to 4, so the box shows "*".
                    if((itemcount != sumvalue) || (null == sumvalue))
                    {
                        digitRule.IsAsterisk        = true;
                        tbxPhotoPrintCopies.Text    = "*";
                    }
                }
            }

            var printCopiesConverter = bd.Converter as PrintCopiesConverter;
            if(null != printCopiesConverter)
            {
                // Same converter setup as tbxPhotoPrintCopies_Loaded, now based on the order's
                // PrintCount after the import.
                printCopiesConverter.IsConfirmMsg = !_orderData.PrintCount.HasValue;
                printCopiesConverter.Target       = tbxPhotoPrintCopies;
            }
        }
        #endregion DPOF

        #region comboboxの選択変更
        /// <summary>
        /// combobox 選択変更
        /// </summary>
        private void OnPresetSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection, or a search that finds nothing, adds no items, so the
            // printer list stays as it is.
            if(0 == e.AddedItems.Count)
            {
                return;
            }
            DataRowView drv = (DataRowView)e.AddedItems[0];
            string printerModelName = drv["PRINTER_MODEL_NAME"] as string;
            // The printer list is rebuilt from the printers that match the preset's model.
            ResetPrinterList(printerModelName);

            // 優先受付確認
            _orderData.IsPriority = (0 != (long)drv["PRIORITY"]);
        }
        #endregion comboboxの選択変更

        #endregion イベント処理

        #region プリンター

        /// <summary>
        /// プリンター一覧表示
        /// </summary>

        private void ResetPrinterList(string in_printerModelName)
        {
            // 選択可能プリンター
            DataView printers = _db.DoSql(JobInputDB.SQL.SelectablePrinters, new object[] { in_printerModelName, in_printerModelName, in_printerModelName }) as DataView;

            // レジ直けの場合、選択肢に追加
            if(!_orderData.PrinterID.HasValue)
            {
                // An order without a printer ID gets an extra "*" row with ID 0 as the
                // register-direct choice.
                printers.Table.Rows.Add(0L, "*");
            }

            // 選択なしはフィルター対象外
            long selectedID = _orderData.PrinterID.HasValue ? (long)_orderData.PrinterID : 0L;
            
            // 空のデーターソースを削除
            DataView dv = cmbPrinter.ItemsSource as DataView;   // ※検索した結果を使用
            // The new view is bound first, then the old view's table is cleared, so the combo is
            // never left bound to an emptied list.
            cmbPrinter.ItemsSource = printers;
            if(null != dv)
            {
                dv.Table.Clear();
            }

            // プリンター一覧
            string column    = "PRINTER_ID";
            // Filter expression such as PRINTER_ID=5; at most the matching row is returned.
            var   selected   = printers.Table.Select(string.Format("{0}={1}", column, selectedID));

            // Selection is deferred until the combo has processed its new item source.
            Dispatcher.BeginInvoke(new Action(() => 
                                              {
                                                  if(0 != selected.Length)
                                                  {
                                                      // プリンター指定ならプリンターは選択済み
                                                      cmbPrinter.SelectedValue = (long)selected[0][column];
                                                      return ;
                                                  }
                                                  // With more than one printer, a PIC preset selects
                                                  // the second row and any other type sets -1, which
                                                  // matches no row; with one row or none, 1 is set.
                                                  if(1 < printers.Table.Rows.Count)
                                                  {
                                                      // 選択プリンターが一覧に無い場合
                                                      if(DB.DBValue.PrinterType.PIC == SelectedPrinterType)
                                                      {
                                                          // サービスプリンター
                                                          cmbPrinter.SelectedValue = printers.Table.Rows.Cast<DataRow>().ElementAtOrDefault<DataRow>(1)[column];
                                                      }else{
                                                          // プリンター選択なし
                                                          cmbPrinter.SelectedValue = -1L;
                                                      }
                                                  }else{
                                                      // "*"      プリンター選択なし
                                                      cmbPrinter.SelectedValue = 1L;
                                                  }
                                              }));
        }
        #endregion プリンター
    }
}
