/*
 * Code-behind for the main order-list window, which binds an OrderListViewModel as its DataContext
 * and turns button, menu and key events into view-model calls and modal dialogs. Handlers that
 * open an editing dialog switch the view model's update watching off, show the dialog, then reload
 * the list and switch watching back on. Around each list reload, the window saves the grid
 * selection before the view model rebuilds the list and restores it afterwards. Status changes go
 * through TransitionIconState, which maps each selected order to its next status, and then through
 * ChangeOrderIcons, which writes the new statuses inside one view-model transaction. Closing the
 * window runs several confirmation checks and then shuts down the helper applications.
 */
namespace PRIVARA.OrderController
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;

    using PrinterType = PRIVARA.OrderController.DB.DBValue.PrinterType;
    using OrderStat = DB.DBValue.OrderStat;
    using OrderSubStat = DB.DBValue.OrderSubStat;

    using PRIVARA.OrderController.DB.Config;
    using PRIVARA.OrderController.ErrorHandling;
    using PRIVARA.OrderController.Judgement;
    using static PRIVARA.OrderController.DB.DBValue;
    using PRIVARA.OrderController.Properties;
    using PRIVARA.OrderController.SummarySheet.Properties;
    using PRIVARA.OrderController.PrinterInterface;
    using Path = System.IO.Path;

    using Scripting;

    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow
        : SaveWindowPlacement
    {
        /// <summary>
        /// Static routed UI commands with no gestures of their own; whatever raises them must also
        /// supply the parameter their handlers parse.
        /// </summary>
        public static readonly RoutedUICommand CommandOrder = new RoutedUICommand();
        public static readonly RoutedUICommand CommandStatusChange = new RoutedUICommand();
        
        /// <summary>
        /// Re-entrancy guard for window closing. It is true only while ClosingImpl runs, so a
        /// second Closing event raised during one of its message boxes is cancelled instead of
        /// running the checks twice.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// 前回選択注文
        /// </summary>
        private object LastSelectedOrder
        {
            get;
            set;
        }

        /// <summary> PRINTER_ID of the printer chosen in the status bar, kept while the list reloads. </summary>
        private object LastSelectedPrinter
        {
            get;
            set;
        }

        /// <summary>
        /// Number of grid rows before the last reload. OnOrderListChanged compares the new count
        /// against it to decide whether the totals must be recomputed.
        /// </summary>
        private long LastOrderListCount
        {
            get;
            set;
        }

        /// <summary>
        /// Grid SelectedIndex before the last reload, or -1 if nothing was selected. It is used to
        /// pick a nearby row when the previously selected order has disappeared.
        /// </summary>
        private int LastOrderIndex
        {
            get;
            set;
        }

        /// <summary>
        /// The single view model for this window. OnLoaded wires its events, initializes it and
        /// sets it as DataContext.
        /// </summary>
        private OrderListViewModel _orderListVM = new OrderListViewModel();

        #region Constructor

        public MainWindow()
        {
            InitializeComponent();

            #region タイトル表示

            var ti = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            var fv = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute));

            textAppTitle.Text = ti.Title + " " + SummarySheet.Properties.Resources.Str_Com_Version + " " + fv.Version;

            #endregion

            // OnBtnStart disables the window until App raises this event, whatever its outcome.
            App.Current.StartStopEvent += OnStartStopEvent;

            // WPF formats bound dates and numbers using the element Language, not the thread
            // culture, so it is set to the current culture here.
            Language = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentCulture.IetfLanguageTag);

            // Each entry ties a key gesture to a handler and a parameter. At present the Delete
            // key runs the order-delete handler with parameter false.
            var bindingList = new List<KeyBindingElement>()
            {
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Delete),
                    Parameter = false,
                    Handler = OnBtnOrderDelete,
                },
            };
            foreach (var b in bindingList)
            {
                // Each gesture gets its own RoutedCommand bound on the window. The same KeyBinding
                // is also added to the grid, so the gesture is matched at the grid while it has
                // focus.
                var command = new RoutedCommand("MainWindowCommand", typeof(MainWindow));
                this.CommandBindings.Add(new CommandBinding(command, b.Handler));

                var binding = new KeyBinding(command, b.Gesture);
                binding.CommandParameter = b.Parameter;
                this.InputBindings.Add(binding);
                orderDataGrid.InputBindings.Add(binding);
            }

            // These menu entries and the back-print column start hidden when the window is built.
            menuEditBackPrint.Visibility = System.Windows.Visibility.Collapsed;
            menuMntStart.Visibility = System.Windows.Visibility.Collapsed;
            menuMntEnd.Visibility = System.Windows.Visibility.Collapsed;
            datagrdBackPrint.Visibility = System.Windows.Visibility.Collapsed;

            // Logo and window icon are loaded from the paths held by App; both relative and
            // absolute URIs are accepted.
            imgLogo.Source = BitmapFrame.Create(new Uri(App.Current.logoPath, UriKind.RelativeOrAbsolute));
            this.Icon = BitmapFrame.Create(new Uri(App.Current.iconPath, UriKind.RelativeOrAbsolute));
        }

        #endregion

        #region Methods

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached before Initialize, so any list change it raises already
            // goes through the save-and-restore of the selection. The printer combo's selected
            // PRINTER_ID is kept the same way across printer-list reloads.
            _orderListVM.OrderListChanging += OnOrderListChanging;
            _orderListVM.OrderListChanged += OnOrderListChanged;
            _orderListVM.PrinterListChanging += () => this.LastSelectedPrinter = cmbPrinterState.SelectedValue;
            _orderListVM.PrinterListChanged += () => cmbPrinterState.SelectedValue = this.LastSelectedPrinter;

            _orderListVM.Initialize();

            _orderListVM.config = App.Current.AppConfig;
            menuLunch.ItemsSource = App.Current.AppConfig.ExternalAppList;
            this.DataContext = _orderListVM;
            // Paper types come from a SQL query. If the result is not a DataView, the `as` cast
            // leaves PaperType null.
            supplyView.PaperType = new JobInputDB().DoSql(JobInputDB.SQL.PaperTypes) as DataView;

            // Order purging runs once at load, and again after the settings dialog in case the
            // purge settings changed.
            PrintedOrder.AutoDeleteOrder();

            _orderListVM.UpdateTotalNum();
        }

        /// <summary>
        /// Runs before the view model replaces the order list. It records the selected value, row
        /// count and index for OnOrderListChanged.
        /// </summary>
        private void OnOrderListChanging()
        {
            // 前回選択注文を記憶した上で保留にひたすら一覧を更新中なので
            this.LastSelectedOrder = orderDataGrid.SelectedValue;
            this.LastOrderListCount = orderDataGrid.Items.Count;
            this.LastOrderIndex = orderDataGrid.SelectedIndex;
        }

        /// <summary>
        /// Runs after the list has been replaced. It first tries to reselect the same order by
        /// value, then recomputes the delivery times and falls back to the saved index.
        /// </summary>
        private void OnOrderListChanged()
        {
            //更新が終わって、保留にしていた注文一覧を使ってひたすら更新中
            orderDataGrid.SelectedValue = this.LastSelectedOrder;

            // Totals are recomputed only when the list shrank. For example, 6 rows before and 5
            // after triggers UpdateTotalNum, while a steady or growing count does not.
            if( orderDataGrid.Items.Count < this.LastOrderListCount )
            {
                _orderListVM.UpdateTotalNum();
            }


            // 納品予定時刻の表示
            UpdateDeliveryTime();

            // This branch runs only when the old order could not be reselected and something had
            // been selected. The old index is clamped to the last row. For example, with index 4
            // selected and the list dropping to 4 rows, 4 < 5 selects index 3. An empty list gives
            // Count - 1 = -1, so nothing is selected.
            if( orderDataGrid.SelectedIndex == -1 && this.LastOrderIndex != -1 )
            {
                if( orderDataGrid.Items.Count < this.LastOrderIndex + 1 )
                {
                    orderDataGrid.SelectedIndex = orderDataGrid.Items.Count - 1;
                }
                else
                {
                    orderDataGrid.SelectedIndex = this.LastOrderIndex;
                }
            }
        }

        /// <summary>
        /// 納品予定時刻の表示の更新
        /// </summary>
        private void UpdateDeliveryTime()
        {
            // Delivery times are cumulative. The start is the PRINT_START_TIME of the first row of
            // the underlying table (not of the view), or the current time if that value is DBNull.
            if( _orderListVM.OrderListDataView.Count > 0 )
            {
                object startTime = _orderListVM.OrderListDataView.Table.Rows[0]["PRINT_START_TIME"];
                DateTime ct = System.DBNull.Value.Equals( startTime )
                            ? DateTime.Now
                            : (DateTime)startTime;

                // Rows are visited in view order, and each one adds its DELIVERY_TIME seconds to a
                // running clock. For example, a start of 10:00:00 with durations 120 and 60 shows
                // 10:02:00 and 10:03:00. DELIVERY_TIME is parsed from its string form with
                // double.Parse under the current culture.
                foreach( DataRowView o in _orderListVM.OrderListDataView )
                {
                    ct = ct.AddSeconds( double.Parse( o["DELIVERY_TIME"].ToString() ) );
                    o["DISPLAY_DELIVERY_TIME"] = ct;
                }
            }
        }

        #region Events

        /// <summary>
        /// The command parameter is parsed as a long order id, and -1 is passed straight through to
        /// JobInput.
        /// </summary>
        private void OnBtnOrder(object sender, ExecutedRoutedEventArgs e)
        {
            // OrderId が取得できない場合は、ヘッダなので
            long orderId = long.Parse(e.Parameter.ToString());


            // 選択した注文が注文情報入力編集済み注文である場合
            if( orderId != -1 && orderId == JudgementApp.GetJudgingOrder() )
            {
                // An order that the judgement application is currently working on cannot be
                // edited, so only a warning is shown.
                MessageBox.Show( SummarySheet.Properties.Resources.Str_Msg_OrderUneditable, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Warning );
                return;
            }

            // Background list updates are paused while the modal editor is open. They are resumed
            // only after the list has been reloaded with the edits.
            _orderListVM.EnableWatchingUpdate(false);

            #region 注文情報入力

            var jobWindow = new JobInput(orderId)
            {
                Owner = this,
            };
            jobWindow.ShowDialog();

            #endregion

            // Purging for EAI orders runs before the reload, so that purged orders do not reappear
            // in the list.
            PrintedOrder.AutoDeleteOrderForEAI();

            _orderListVM.UpdateOrderList();

            _orderListVM.EnableWatchingUpdate(true);
        }

        private void OnWindowClosing(object in_sender, CancelEventArgs io_e)
        {
            // A close request that arrives while ClosingImpl is still running is refused.
            if( _isClosing )
            {
                io_e.Cancel = true;

                return;
            }

            try
            {
                _isClosing = true;

                // The flag is reset in finally, so a later close attempt still runs the checks
                // even if ClosingImpl throws.
                ClosingImpl(io_e);
            }
            finally
            {
                _isClosing = false;
            }
        }

        private void ClosingImpl(CancelEventArgs io_e)
        {
            // 1台の場合起動元からのcloseを無視
            if( !App.Current.IsAlreadyStarted )
            {
                // When any error of any ErrorLevel is recorded and the error launcher is running,
                // the user must confirm closing; the default answer is No.
                if( ErrorLauncherApp.IsRunning )
                {
                    var errorHandler = new ErrorHandler("");
                    if( errorHandler.Exists( ((ErrorLevel[])Enum.GetValues( typeof( ErrorLevel ) )).Cast<ErrorLevel>().ToArray() ) )
                    {
                        if( MessageBox.Show( SummarySheet.Properties.Resources.Str_Msg_AppClose3, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No ) != MessageBoxResult.Yes )
                        {
                            io_e.Cancel = true;

                            return;
                        }
                    }
                }

                // The printer and order checks run only once both data views exist.
                if( this._orderListVM.PrinterListDataView != null && this._orderListVM.OrderListDataView != null )
                {
                    #region 注文受付状態がACCEPT, BUSYのプリンタがある場合、確認

                    // The filter reads "STATUS NOT IN(x, y)" with the integer values of OffLine
                    // and Ready. Table.Select searches the whole table regardless of any filter on
                    // the view, so any printer in another state asks for confirmation.
                    string filter = string.Format("STATUS NOT IN({0})", string.Join(", ", (int)PrinterStat.OffLine, (int)PrinterStat.Ready));
                    if(this._orderListVM.PrinterListDataView.Table.Select(filter).Length > 0)
                    {
                        if (MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_AppClose, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) != MessageBoxResult.Yes)
                        {
                            io_e.Cancel = true;

                            return;
                        }
                    }
                    #endregion

                    #region 処理中の注文がある場合禁止

                    // Orders that are printing, waiting for a printer, processing or spooling
                    // block closing outright; only an OK box is shown.
                    filter = string.Format("ORDER_STATUS IN({0})",
                        string.Join(", ", (int)MainWndOrderStatus.Printing, (int)MainWndOrderStatus.WaitingPrinter, (int)MainWndOrderStatus.Processing, (int)MainWndOrderStatus.Spooling));
                    if(this._orderListVM.OrderListDataView.Table.Select(filter).Length > 0)
                    {
                        MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_AppClose2, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Warning);

                        io_e.Cancel = true;

                        return;
                    }
                    #endregion
                }

                #region 判定が操作中で動かせなかった場合 キャンセル
                // Closing is cancelled when the judgement application cannot be stopped.
                io_e.Cancel = !JudgementApp.KillJudgement();
                #endregion
            }

            #region キャンセルしていない場合にアプリケーションのシャットダウンを行う
            // The helper applications are shut down only when nothing above cancelled the close.
            // When IsAlreadyStarted is true, the checks are skipped and this shutdown runs
            // directly.
            if(!io_e.Cancel)
            {
                App.Current.KillMonitoringClient();

                IndexSheetApp.Shutdown();
                PrinterInterfaceApp.Shutdown();
                ErrorLauncherApp.Shutdown();
                JudgementApp.Shutdown();
            }
            #endregion

            // Database optimization runs on days of the year divisible by the configured interval,
            // whether or not the close was cancelled. For example, an interval of 7 matches days
            // 7, 14, 21 and so on.
            if(DateTime.Today.DayOfYear % Settings.Default.OptimizationIntervalDays == 0)
            {
                this._orderListVM.DBOptimization();
            }
        }

        private void OnBtnJudge(object sender, RoutedEventArgs e)
        {
            JudgementApp.Activate();
        }

        private void OnBtnReOrder(object sender, RoutedEventArgs e)
        {
            // Same pattern as OnBtnOrder: pause watching, run the modal dialog, purge EAI orders,
            // reload, then recompute totals before resuming.
            _orderListVM.EnableWatchingUpdate(false);

            var printWindow = new PrintedOrder
            {
                Owner = this,
            };
            printWindow.ShowDialog();

            PrintedOrder.AutoDeleteOrderForEAI();

            _orderListVM.UpdateOrderList();

            _orderListVM.UpdateTotalNum();

            _orderListVM.EnableWatchingUpdate(true);
        }

        private void OnBtnCalc(object sender, RoutedEventArgs e)
        {
            var calcWindow = new Sum
            {
                Owner = this,
            };
            calcWindow.ShowDialog();
        }

        private void OnMenuSetting(object sender, RoutedEventArgs e)
        {
            var setupWindow = new Setup();
            setupWindow.Owner = this;

            // The clicked menu item's CommandParameter holds the tab index the settings dialog
            // opens on, and it must parse as an int.
            var tag = int.Parse(((MenuItem)sender).CommandParameter.ToString());

            setupWindow.InitialTabPos = tag;

            setupWindow.ShowDialog();

            // Settings may have changed, so the configuration is pushed back into the view model
            // and the external-app menu. Then the order list, printer state, purge, totals and
            // monitoring client are refreshed.
            _orderListVM.config = App.Current.AppConfig;
            menuLunch.ItemsSource = App.Current.AppConfig.ExternalAppList;
            _orderListVM.UpdateOrderList();
            _orderListVM.RequestUpdatePrinterState();

            // パージ処理を反映
            PrintedOrder.AutoDeleteOrder();
            
            _orderListVM.UpdateTotalNum();

            App.Current.DoMonitoringClient();
        }

        private void OnMenuEditPreset(object sender, RoutedEventArgs e)
        {
            var editPresetWindow = new EditPreset
            {
                Owner = this,
            };
            editPresetWindow.ShowDialog();
        }

        private void OnMenuEditCorrect(object sender, RoutedEventArgs e)
        {
            var editCorrectWindow = new EditCorrect
            {
                Owner = this,
            };
            editCorrectWindow.ShowDialog();
        }

        private void OnMenuEditBackPrint(object sender, RoutedEventArgs e)
        {
            var bkPrintWindow = new EditBpuFormat
            {
                Owner = this,
            };
            bkPrintWindow.ShowDialog();
        }

        private void OnBtnStart(object sender, RoutedEventArgs e)
        {
            // The window stays disabled with a wait cursor until OnStartStopEvent arrives. The
            // request sent is Start when the application is stopped and Stop otherwise.
            Mouse.OverrideCursor = Cursors.Wait;
            this.IsEnabled = false;

            _orderListVM.RequestStartStop(App.Current.IsStop ? AppCommunication.RequestStart : AppCommunication.RequestStop);
        }

        private void OnStartStopEvent(bool isStop)
        {
            this.IsEnabled = true;
            Mouse.OverrideCursor = null;
        }

        private void OnOrderStatusChange(object sender, ExecutedRoutedEventArgs e)
        {
            // Only the string parameter "1" triggers the status change; any other string does
            // nothing.
            bool update = (string)e.Parameter == "1";

            if( update )
            {
                ChangeOrderIcons();
            }
        }

        private void ChangeOrderIcons()
        {
            // Targets are computed from the current grid selection. For PIC orders in the
            // Information state, this step may ask the user a question.
            var stateDic = TransitionIconState();

            #region 遷移後が決定している状態の処理中に時間がかかり、処理が終わる前に一覧更新が走るとステータスが処理中に戻る

            // Nothing is written when no selected order has a transition.
            if( stateDic.Count == 0 ) { return; }


            bool isSucceeded = true;


            // 遷移前のステータスを取る
            Dictionary<long, MainWndOrderStatus> BeforeStatusDic = orderDataGrid.SelectedItems.Cast<DataRowView>().ToDictionary(
                                                                r => (long)r["ORDER_ID"],
                                                                r => (MainWndOrderStatus)Enum.Parse( typeof( MainWndOrderStatus ), r["ORDER_STATUS"].ToString() ));

            try
            {
                // All status writes for the selected orders share one transaction. EndTransaction
                // receives false if any single write returned false or if anything threw.
                _orderListVM.BeginTransaction();

                foreach(var state in stateDic)
                {
                    long orderId = state.Key;


                    // 遷移後
                    OrderStat? af_orderStatus = state.Value.GetOrderStat().Item1;
                    OrderSubStat? af_orderSubStatus = state.Value.GetOrderStat().Item2;

                    #region 遷移前
                    OrderStat? bf_orderStatus;

                    bf_orderStatus = BeforeStatusDic[ orderId ].GetOrderStat().Item1;
                    #endregion


                    #region ステータス遷移

                    // The main status is written only when the target defines one and it differs
                    // from the current status.
                    if( af_orderStatus != null && af_orderStatus != bf_orderStatus )
                    {
                        isSucceeded &= _orderListVM.ChangeOrderStatus( new object[] { orderId }, (OrderStat)af_orderStatus );
                    }

                    #endregion


                    #region 注文ステータス処理
                    // The sub status is written for every order, including when the target's sub
                    // status is null.
                    isSucceeded &= _orderListVM.ChangeOrderSubStatus( new object[] { orderId }, af_orderSubStatus );

                    #endregion
                }
            }
            catch( Exception err )
            {
                Trace.WriteLine( err );

                isSucceeded = false;
            }
            finally
            {
                _orderListVM.EndTransaction( isSucceeded );
            }

            #endregion

        }

        /// <summary>
        /// 選択注文の状態のアイコンを遷移する
        /// </summary>
        private IDictionary<long, MainWndOrderStatus> TransitionIconState()
        {
            // Builds the transition table for the selected rows. Orders whose status has no
            // transition (None or unlisted) are left out of the result.
            DataRowView[] selectRows = orderDataGrid.SelectedItems.Cast<DataRowView>().ToArray();
            var stateDic = new Dictionary<long, MainWndOrderStatus>();


            foreach(var row in selectRows)
            {
                var orderId = (long)row["ORDER_ID"];
                var orderName = (string)row["ORDER_NAME"];
                MainWndOrderStatus orderStat = (MainWndOrderStatus)Enum.Parse( typeof( MainWndOrderStatus ), row["ORDER_STATUS"].ToString() );
                var printerType = (PrinterType)Enum.Parse( typeof( PrinterType ), row["PRINTER_TYPE"].ToString() );


                var mainStatus = MainWndOrderStatus.None;

                #region 変更後ステータス ＝ ステータス遷移表に基づき、設定
                switch( orderStat )
                {
                    case MainWndOrderStatus.Hold:
                        // A held order moves to Information on a PIC printer and to Resume on any
                        // other printer type.
                        mainStatus = (printerType == PrinterType.PIC) ? MainWndOrderStatus.Information : MainWndOrderStatus.Resume;
                        break;

                    case MainWndOrderStatus.Processing:
                        mainStatus = MainWndOrderStatus.Hold;
                        break;

                    case MainWndOrderStatus.WaitingPrinter:
                        mainStatus = MainWndOrderStatus.Hold; break;

                    case MainWndOrderStatus.Spooling:
                    case MainWndOrderStatus.Printing:
                        mainStatus = MainWndOrderStatus.Suspend;
                        break;

                    case MainWndOrderStatus.Suspended:
                        mainStatus = MainWndOrderStatus.Resume;
                        break;

                    case MainWndOrderStatus.Resume:
                        mainStatus = MainWndOrderStatus.Suspended;
                        break;

                    case MainWndOrderStatus.Information:
                        // For PIC printers, the user confirms the order, printer, paper size and
                        // paper type. Yes resumes the order and No suspends it. An empty printer
                        // name is shown as "-". Other printer types go to Processing.
                        if (printerType == PrinterType.PIC)
                        {
                            var pName = row["PRINTER_NAME"] as string;
                            var width = ((long)row["PRINT_WIDTH"]).ToDispWidth();
                            var length = ((long)row["PRINT_LENGTH"]).ToDispLength();
                            var paperTypeName = row["PAPER_TYPE_NAME"] as string;

                            // The message is the check text, a blank line, then one "label:value"
                            // line each for order name, printer, width x length and paper type.
                            string message = string.Format("{0}{1}{1}{2}:{3}{1}{4}:{5}{1}{6}:{7}x{8}{1}{9}:{10}",
                                                            SummarySheet.Properties.Resources.Str_Msg_PrintCheck,
                                                            Environment.NewLine,
                                                            SummarySheet.Properties.Resources.Str_Com_Order_OrderID, orderName,
                                                            SummarySheet.Properties.Resources.Str_Com_Image_Printer, string.IsNullOrEmpty(pName) ? "-" : pName,
                                                            SummarySheet.Properties.Resources.Str_Com_Preset_PaperSize, width, length,
                                                            SummarySheet.Properties.Resources.Str_Com_Preset_PaperType, paperTypeName);


                            var title = SummarySheet.Properties.Resources.Str_Msg_Confirm;
                            var button = MessageBox.Show(this, message, title, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No);
                            mainStatus = (button == MessageBoxResult.Yes) ? MainWndOrderStatus.Resume : MainWndOrderStatus.Suspend;
                        }
                        else
                        {
                            mainStatus = MainWndOrderStatus.Processing;
                        }
                        break;

                    case MainWndOrderStatus.None:
                    default: break;
                }
                #endregion

                if(mainStatus != MainWndOrderStatus.None)
                {
                    stateDic.Add(orderId, mainStatus);
                }
            }


            return stateDic;
        }

        private void OnBtnMedia(object sender, RoutedEventArgs e)
        {
            try
            {
                DataRowView selectedRow = orderDataGrid.SelectedItem as DataRowView;
                // The action depends on the selected order's media writing state. Before prepares
                // a folder, Writing finishes or reopens it, and Disabled and After do nothing.
                MediaWritingStatus mediaWritingStatus = (MediaWritingStatus)Enum.Parse( typeof( MediaWritingStatus ), selectedRow["MEDIA_WRITING_STATUS"].ToString() );

                switch( mediaWritingStatus )
                {
                    case MediaWritingStatus.Before:
                        string message = string.Format( SummarySheet.Properties.Resources.Str_Msg_CDWrite, selectedRow["ORDER_NAME"], selectedRow["MEDIA_NUM"] ); ;

                        if( MessageBox.Show( message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.Yes ) == MessageBoxResult.Yes )
                        {
                            // The media folder is MediaWriteFolder\<selected order value>. It is
                            // created before the background copy fills it.
                            var mediaWriteFolderPath = Path.Combine( App.Current.AppConfig.MediaWriteFolder, orderDataGrid.SelectedValue.ToString() );

                            if( !Directory.Exists( mediaWriteFolderPath ) )
                            {
                                Directory.CreateDirectory( mediaWriteFolderPath );
                            }

                            var progressWindow = new ProgressWindow( SummarySheet.Properties.Resources.Str_Com_Preset_Media, false, true );
                            progressWindow.Owner = this;
                            progressWindow.DoBackground += BackgroundPrepareMediaWriting;
                            // The worker receives the selected row and the progress window; the
                            // window is used as the owner of any error box it shows.
                            progressWindow.Param = new object[]
                            {
                                orderDataGrid.SelectedItem,
                                progressWindow,
                            };

                            // Only after a successful copy is the folder opened in the shell and
                            // the order marked Writing.
                            if( progressWindow.ShowDialog().Value )
                            {
                                Process.Start( mediaWriteFolderPath );

                                _orderListVM.UpdateMediaWritingStatus( MediaWritingStatus.Writing, orderDataGrid.SelectedValue );
                            }
                            else
                            {
                                Trace.WriteLine( "Copying images failed." );
                            }
                        }

                        break;

                    case MediaWritingStatus.Writing:
                        var mediaDirPath = Path.Combine( App.Current.AppConfig.MediaWriteFolder, orderDataGrid.SelectedValue.ToString() );

                        // Answering Yes marks the order After before its folder is deleted. If the
                        // deletion fails, the user is told and the parent folder is opened so they
                        // can remove it by hand.
                        if( MessageBox.Show( SummarySheet.Properties.Resources.Str_Msg_CDWrote, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.Yes ) == MessageBoxResult.Yes )
                        {
                            _orderListVM.UpdateMediaWritingStatus( MediaWritingStatus.After, orderDataGrid.SelectedValue );

                            try
                            {
                                if( Directory.Exists( mediaDirPath ) )
                                {
                                    Directory.Delete( mediaDirPath, true );
                                }
                            }
                            catch( Exception ex )
                            {
                                Trace.WriteLine( ex );

                                message = string.Format( SummarySheet.Properties.Resources.Str_Msg_CDWriteError, selectedRow["ORDER_NAME"] );
                                MessageBox.Show( message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error );

                                Process.Start( mediaDirPath + @"\..\" );
                            }
                        }
                        else
                        {
                            // Answering No offers to reopen the folder, which happens only if it
                            // still exists.
                            message = string.Format( SummarySheet.Properties.Resources.Str_Msg_CDReWrite, selectedRow["ORDER_NAME"] );
                            if( (MessageBox.Show( message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.Yes )
                                    == MessageBoxResult.Yes) && Directory.Exists( mediaDirPath ) )
                            {
                                Process.Start( mediaDirPath );
                            }
                        }

                        break;
                    case MediaWritingStatus.Disabled:
                    case MediaWritingStatus.After:
                        break;
                }
            }
            catch( Exception ex )
            {
                // Any exception in the media workflow is traced and its message shown, rather than
                // escaping the click handler.
                Trace.WriteLine( ex );

                MessageBox.Show( ex.Message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error );
            }
        }

        /// <summary>
        /// Runs on the ProgressWindow's BackgroundWorker and fills
        /// MediaWriteFolder\&lt;ORDER_ID&gt; with the order's images. It returns true on success
        /// and false after any exception. UI work from here must go through the Dispatcher.
        /// </summary>
        private bool? BackgroundPrepareMediaWriting(object param, System.ComponentModel.BackgroundWorker worker)
        {
            var ctrlFolderPath = App.Current.AppConfig.MediaWriteFolder;
            var paramArray = (object[])param;

            var selectedRow = (paramArray[ 0 ] as DataRowView);
            var selectedDataOrderId = selectedRow[ "ORDER_ID" ];

            try
            {
                worker.ReportProgress(0, new string[] { SummarySheet.Properties.Resources.Str_Msg_FileCopy, "" });
                var mediaSaveType = (MediaSaveType)Enum.Parse( typeof( MediaSaveType ), selectedRow[ "MEDIA_SAVE_TYPE_ID" ].ToString() );

                // Explorerで開く時の都合上Guid.ToStringを使わず番号で扱う
                if( MediaSaveType.JudgeAndOriginal == mediaSaveType )
                {
                    // For JudgeAndOriginal orders, the view model exports the order itself, and a
                    // false result is turned into an exception carrying the export-failure
                    // message.
                    if( !_orderListVM.ExportMediaWritingOrder(selectedDataOrderId, ctrlFolderPath) )
                    {
                        throw new Exception( SummarySheet.Properties.Resources.Str_Msg_FailedExport );
                    }
                }
                else
                {
                    string[] sourceNames = _orderListVM.GetOrderImagePaths(selectedDataOrderId);
                    // When no image paths are returned, nothing is copied and the method still
                    // reports success.
                    if(sourceNames != null)
                    {
                        foreach(string name in sourceNames)
                        {
                            // All leading '.' and separator characters are trimmed, so a path such
                            // as ".\img\a.jpg" becomes "img\a.jpg". It is read from
                            // OrderDataFolder\img\a.jpg and copied to
                            // MediaWriteFolder\<id>\img\a.jpg, overwriting any existing file.
                            var relativePath = name.TrimStart( '.', Path.DirectorySeparatorChar );
                            var absolutePath = Path.Combine(App.Current.AppConfig.OrderDataFolder, relativePath);

                            var targetPath = Path.Combine( ctrlFolderPath, selectedDataOrderId.ToString(), relativePath );
                            var directoryParentName = Path.GetDirectoryName(targetPath);
                            if(!Directory.Exists(directoryParentName))
                            {
                                Directory.CreateDirectory(directoryParentName);
                            }

                            File.Copy(absolutePath, targetPath, true);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                try
                {
                    // On failure the partial order folder is removed through the Scripting
                    // FileSystemObject. Errors from that cleanup are ignored so the original error
                    // is still reported.
                    var fso = new FileSystemObject();
                    fso.DeleteFolder( Path.Combine( ctrlFolderPath, selectedDataOrderId.ToString() ), true );
                }
                catch(Exception) { }

                if(!string.IsNullOrEmpty(e.Message))
                {
                    Trace.WriteLine(e);
                    // The message box must be shown on the UI thread, so it is dispatched there
                    // with the progress window as its owner.
                    this.Dispatcher.Invoke(new Action(() =>{
                        MessageBox.Show(paramArray[1] as Window, e.Message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                }

                return false;
            }

            return true;
        }

        private void OnBtnSuspendResume(object sender, RoutedEventArgs e)
        {
            // Confirmation is needed only when at least one selected order would be suspended or
            // resumed. ChangeOrderIcons then computes the transitions again from the selection.
            bool suspendResumeLogic = TransitionIconState().Any( s => { return s.Value == MainWndOrderStatus.Suspend || s.Value == MainWndOrderStatus.Suspending || s.Value == MainWndOrderStatus.Suspended || s.Value == MainWndOrderStatus.Resume; } );

            if( suspendResumeLogic )
            {
                if( MessageBox.Show( SummarySheet.Properties.Resources.Str_Msg_PauseResume, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No ) != MessageBoxResult.Yes )
                {
                    return;
                }
            }

            ChangeOrderIcons();
        }

        private void OnBtnIntr(object sender, RoutedEventArgs e)
        {
            var message = string.Format( SummarySheet.Properties.Resources.Str_Msg_JobInterrupt, ((DataRowView)orderDataGrid.SelectedItem)["ORDER_NAME"] );

            if( MessageBox.Show( message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes ) != MessageBoxResult.Yes ) return;

            // After confirmation (default Yes), the selected order gets Interrupt priority.
            _orderListVM.SetOrderPriority( orderDataGrid.SelectedValue, Priority.Interrupt );
        }

        private void OnBtnOrderDelete(object sender, RoutedEventArgs e)
        {
            // ボタン非活性の場合処理しない(ショートカットで動作するのでここでも見る)
            if( !this.btnOrderDelete.IsEnabled ) { return; }

            // The Delete key can reach this handler with nothing selected.
            if(orderDataGrid.SelectedItem == null) { return; }

            // 子注文リストを取得
            var childOrders = this._orderListVM.GetChildOrder( (long)orderDataGrid.SelectedValue );

            // キャンセル対象注文IDリスト作成
            var cancelOrders = new List<object> { orderDataGrid.SelectedValue };

            string message;
            if (childOrders != null)
            {
                cancelOrders.AddRange(childOrders.Select(i => (object)i.Item1));
                if (App.Current.AppConfig.SaveOrder)
                {
                    message = string.Format(SummarySheet.Properties.Resources.Str_Msg_TrashDivesionOrder, ((DataRowView)orderDataGrid.SelectedItem)["ORDER_NAME"]);
                }
                else
                {
                    message = string.Format(SummarySheet.Properties.Resources.Str_Msg_DeleteDivesionOrder, ((DataRowView)orderDataGrid.SelectedItem)["ORDER_NAME"]);
                }
            }
            else
            {
                if (App.Current.AppConfig.SaveOrder)
                {
                    message = string.Format(SummarySheet.Properties.Resources.Str_Msg_JobCancel, ((DataRowView)orderDataGrid.SelectedItem)["ORDER_NAME"]);
                }
                else
                {
                    message = SummarySheet.Properties.Resources.Str_Msg_JobDelete;
                }
            }

            // Nothing is cancelled unless the user answers Yes; the default is No.
            if (MessageBox.Show(message, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            // The parent and all its children are cancelled in a single call.
            _orderListVM.CancelOrder(cancelOrders.ToArray());

            // 削除する注文のうち、書込物に画像を保存する設定で保存中の注文を取得
            IEnumerable<DataRowView> removeOrders = orderDataGrid.ItemsSource.Cast<DataRowView>().Where(r => cancelOrders.Contains(r["ORDER_ID"]));
            // 削除対象となった注文のうち、書込物に画像を保存する設定で保存中の注文のステータスを変更
            removeOrders.ToList().ForEach(r =>
            {
                var mediaStatus = (MediaWritingStatus)Enum.Parse(typeof(MediaWritingStatus), r["MEDIA_WRITING_STATUS"].ToString());
                if (mediaStatus != MediaWritingStatus.Disabled)
                {
                    _orderListVM.UpdateMediaWritingStatus(MediaWritingStatus.After, r["ORDER_ID"]);
                }
            });
        }

        private void OnMenuMntStart(object sender, RoutedEventArgs e)
        {
            StartUpExternalApp(e, StartUpType.PreOperation);
        }

        private void OnMenuMntEnd(object sender, RoutedEventArgs e)
        {
            StartUpExternalApp(e, StartUpType.PostOperation);
        }

        private void OnMenuMnt(object sender, RoutedEventArgs e)
        {
            StartUpExternalApp(e, StartUpType.Setting);
        }

        private void OnMenuPrinterInfo(object sender, RoutedEventArgs e)
        {
            StartUpExternalApp(e, StartUpType.Information);
        }

        /// <summary>
        /// 外部アプリを起動する
        /// </summary>
        /// <param name="in_e">イベントパラメータ</param>
        /// <param name="in_mntType">起動するアプリ</param>
        private void StartUpExternalApp(RoutedEventArgs in_e, StartUpType in_mntType)
        {
            // The wait cursor is cleared in finally, even if starting the external application
            // throws.
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // OriginalSource is the menu item actually clicked. Its Header is expected to be a
                // printer row, and clicks whose header is not a DataRowView are ignored.
                var menuItem = in_e.OriginalSource as MenuItem;
                if( menuItem != null )
                {
                    var printerRow = menuItem.Header as DataRowView;
                    if( printerRow != null )
                    {
                        // The printer's PRINTER_ID and the requested start-up type are passed on
                        // to the printer interface.
                        PrinterInterfaceApp.StartUpExternalApp( (long)printerRow["PRINTER_ID"], in_mntType );
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        #region 外部連携起動プログラム
        private void OnMenuLunch(object sender, RoutedEventArgs e)
        {
            try
            {
                var menuItem = e.OriginalSource as MenuItem;
                if( menuItem != null )
                {
                    // Each item in this menu carries an ExternalApp, whose Path is started through
                    // the shell. Failures are only traced.
                    var extApp = menuItem.Header as ConfigTableAdapter.ExternalApp;
                    if( extApp != null )
                    {
                        Process.Start( extApp.Path );
                    }
                }
            }
            catch( Exception ex )
            {
                Trace.WriteLine( ex );
            }
        }
        #endregion

        private void OnOrderSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if( orderDataGrid.SelectedItem != null )
            {
                // The price of the selected order is shown in the current culture's currency
                // format ("C"); it is cleared when nothing is selected.
                textPrice.Text = Sum.GetOrderPrice( (long)((DataRowView)orderDataGrid.SelectedItem)["ORDER_ID"] ).ToString( "C" );
            }
            else
            {
                textPrice.Text = string.Empty;
            }
        }

        private void OnBtnHelp(object sender, RoutedEventArgs e)
        {
            // Opens a fixed topic of the application's help file through the WinForms help API,
            // with no parent control.
            System.Windows.Forms.Help.ShowHelp( null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, @"/html/doc_4_3.htm" );
        }
        #endregion

        /// <summary>
        /// 一覧画面 選択注文のプレビューボタン押下
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if( this.orderDataGrid.SelectedIndex == -1 ) { return; }

            //選択注文にかかわる情報を取りに行く
            long orderId = (long)this.orderDataGrid.SelectedValue;

            IList<Photo> photoInfos;

            // The view model fills photoInfos for the order. The same list is handed to the modal
            // Preview and cleared once the preview closes.
            this._orderListVM.GetSelectOrderPhotoInfo(orderId, out photoInfos);

            var preview = new Preview(photoInfos)
            {
                Owner = this
            };
            preview.ShowDialog();


            //後始末
            preview = null;

            photoInfos.Clear();
        }

        #endregion
    }
}
