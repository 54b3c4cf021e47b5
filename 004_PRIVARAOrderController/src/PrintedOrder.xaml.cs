/*
 * Lists past orders in this window, where the user can mark them for reprint, delete, import or
 * export them, and preview their photos. Every button handler and every static method shares one
 * lazily created OrderDBAccessor, and each looks up its query by passing an enum member's name.
 * Long jobs run in a ProgressWindow whose DoBackground handler does the work and returns true on
 * success. Reprinting copies each marked order into a new order inside one transaction. Deleting
 * removes the database rows and also the index sheet files and photo folders that are no longer
 * used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
/**
 * データ受付済み画面クラス
 * 
 * 要件 3.2 データ受付済み画面 (Doc/10_Designs/Basic設計_20150508.xlsm)
 */
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using PRIVARA.OrderController.DB;
using Forms = System.Windows.Forms;

namespace PRIVARA.OrderController
{
	/// <summary>
	/// データ受付済み画面クラス
	/// </summary>
	public partial class PrintedOrder : OwnerWindowPlacement
	{
		/**
		 * コマンド 'ReprintSetting'
		 * 
		 * 再プリントの設定、解除を行う
		 */
		public static readonly RoutedUICommand CommandReprintSetting = new RoutedUICommand();


		// SQL定義
		private enum PrintedOrderSQL
		{
			/// <summary>
			/// Each member's ToString() is the key passed to OrderDBAccessor, so a member name must
			/// match a query name in the SQL definition file; renaming one breaks that lookup.
			/// </summary>
			SearchPrintedOrder,			// 検索
			DeleteOrder,				// 受付済み情報削除
			RegistReorder,				// 再プリント登録
			RegistReorderImage,			// 再プリント画像登録
			RegistReorderColorCorrection,	// 再プリント色補正登録
			_SelectImagePath,				// 指定ジョブに関する全ての写真パスの抽出
			ImagePathExists,				// 指定画像パス情報の存在確認
			AutoDeleteOrderList,			// 自動削除対象受付情報取得
			_DeleteMultiOrder,			// 複数項目の一括削除
			_SelectIndexPath,				// 指定ジョブに関する全てのインデックスパスの抽出
			RegistReorderIndex,			// 再プリントインデックスシート登録
			ReorderImageCount,			// 再プリント画像件数
			ReorderUpdatePrintTime,		// 再プリント更新印刷日時
            CopyReorder,                // 再プリント情報のコピー(INSERT)
            CopyReorderImage,           // 再プリント情報の画像パスのコピー(INSERT)
            DoPrinted,                  // 印刷済み登録(UPDATE)
            AutoDeleteListForEAI,           // 自動削除対象受付情報取得(EAI)
            DeleteMultiPreset,              // 複数プリセットの一括削除
			GetImagePath,					// 画像情報抽出
			UpdateOrderName,				// 受付情報更新（ORDER_NAME)
			GetNewOrderID,					// 再プリントで追加した受付IDの取得
			ReorderIndexPriniterID,		// 再プリント印刷対象インデックスプリンタID取得
			GetPresetData,					// プリセット情報抽出
		};

		// SQL定義ファイル
		private const string SQLFile = "OrderController.PrintedOrder.xml";

		// データベース接続情報
		private static OrderDBAccessor _DB;
		/// <summary>
		/// Created on first use and shared by all instances and by the static methods.
		/// BackgroundImport, BackgroundExport, DeleteOrder and AutoDeleteOrderForEAI read the _DB
		/// field directly, so this getter must have run first: OnLoaded and AutoDeleteOrder reach
		/// it before those paths.
		/// </summary>
		private static OrderDBAccessor DB
		{
			get
			{
				if (_DB == null)
				{
					_DB = new OrderDBAccessor();
					_DB.SQLDefFile = System.IO.Path.Combine(App.Current.SQLFolder, SQLFile);
				}
				return _DB;
			}
		}


		private enum PrintedOrderTrans
		{
			Registration,					// 登録済み情報確定用トランザクション
		};


		/// <summary>
		/// Null counts as true in Reorder (UseOriginalOrderName ?? true), so only an explicit false
		/// makes the name get replaced.
		/// </summary>
		private bool? _useOriginalOrderName = true;
		/// <summary>
		/// 再プリント時、受付IDを受付名に設定するか取得/設定する
		/// </summary>
		/// <value>true の場合、元の受付名を引き継ぎ、false の場合、受付名に新受付IDの右6ケタを設定する</value>
		public bool? UseOriginalOrderName
		{
			get { return _useOriginalOrderName; }
			set { _useOriginalOrderName = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public PrintedOrder()
		{
			InitializeComponent();
			// WPF formats bound numbers and dates with the element's Language, which is en-US by
			// default, so it is set here from the thread culture.
			this.Language = XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
		}

		/// <summary>
		/// データ受付済み画面表示時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The first search fills the grid before the DataContext is set; the button state
			// methods it calls only read the grid.
			OnBtnSearch(this, null);
			this.DataContext = this;

            datagrdBackPrint.Visibility = Visibility.Hidden;
        }

		/// <summary>
		/// 検索ボタン押下時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnSearch(object sender, RoutedEventArgs e)
		{
			Mouse.OverrideCursor = Cursors.Wait;

			// Five positional query arguments. A filter whose checkbox is off leaves its slots
			// null.
			object[] cond = new object[] { null, null, null, null, null };

			if (chkOrderID.IsChecked ?? false)
			{
				// The same order ID pattern fills three slots. The trailing '%' makes it a prefix
				// match: "12" becomes "12%".
				cond[2] = cond[1] = cond[0] = EscapeCondition(textConditionOrderID.Text) + "%";
			}
			if (chkComment.IsChecked ?? false)
			{
				// The comment pattern fills two slots and matches anywhere in the text: "abc"
				// becomes "%abc%".
				cond[3] = cond[4] = string.Format("%{0}%", EscapeCondition(textConditionComment.Text));
			}
			orderDataGrid.ItemsSource = DB.Execute(PrintedOrderSQL.SearchPrintedOrder.ToString(), cond) as DataView;

			// Runs after the grid is replaced, because both button states are computed from the
			// new rows.
			UpdateCommitButton();
			UpdateReprintButton();

			Mouse.OverrideCursor = null;
		}


		/// <summary>
		/// SQL文字エスケープ
		/// </summary>
		/// <param name="condition">入力文字</param>
		/// <returns>エスケープ後の文字列</returns>
		private string EscapeCondition(string condition)
		{
			StringBuilder buf = new StringBuilder(condition);
			// '$' is doubled first so that the '$' marks added for '_' and '%' are not doubled
			// again. Example: "a_b%" becomes "a$_b$%", and "x$" becomes "x$$".
			buf.Replace("$", "$$");
			buf.Replace("_", "$_");
			buf.Replace("%", "$%");
			return buf.ToString();
		}


		/// <summary>
		/// 再プリント設定ボタン押下時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnReprintSetting(object sender, ExecutedRoutedEventArgs e)
		{
			foreach (DataRowView o in orderDataGrid.SelectedItems)
			{
				// REPRINT is then read with int.Parse by the button updates, so the command
				// parameter must render as an integer string; 0 means not marked and 1 means
				// marked.
				o["REPRINT"] = e.Parameter;
			}
			UpdateCommitButton();
			UpdateReprintButton();
		}

		/// <summary>
		/// 確定ボタンの有効/無効を切り替える
		/// </summary>
		private void UpdateCommitButton()
		{
			// Checks every row in the grid, not only the selected ones. Commit is enabled while at
			// least one order has a nonzero REPRINT.
			btnCommit.IsEnabled = orderDataGrid.Items.Cast<DataRowView>().Where(o => int.Parse(o["REPRINT"].ToString()) != 0).Count() > 0;
		}

		/// <summary>
		/// 受付済み情報削除ボタンイベント
		/// </summary>
		/// <param name="sender">システムパラメータ</param>
		/// <param name="e">システムパラメータ</param>
		///
		/// ■ 要件:３．２．３
		private void OnBtnDeleteOrder(object sender, RoutedEventArgs e)
		{
			// 受付済み情報削除してもよいか確認
			if(MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_JobDelete, SummarySheet.Properties.Resources.Str_Msg_Confirm
							  , MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}
			
			// 受付済み情報 リスト取得
			ProgressWindow progress = new ProgressWindow(SummarySheet.Properties.Resources.Str_Com_Delete, false, true);
			progress.Owner = this;
			progress.DoBackground += new ProgressWindow.DoBackgroundEventHandler(BackgroundDelete);
			// Boxed ORDER_ID values of the selected rows. DeleteOrder later casts each one to
			// long.
			progress.Param = orderDataGrid.SelectedItems.Cast<DataRowView>().Select(o => o["ORDER_ID"]).ToArray();
			// 受付済み情報 削除
			if (progress.ShowDialog().Value)
			{
				// 表示の更新
				OnBtnSearch(sender, e);
			}
		}

		/// <summary>
		/// 受付情報削除処理
		/// </summary>
		/// <param name="orders">受付ID郡</param>
		/// <param name="worker">BackgroundWorker</param>
		/// <returns>true:受付情報削除成功,false:受付情報削除失敗</returns>
		private bool? BackgroundDelete(object orders, BackgroundWorker worker)
		{
			if (worker != null)
			{
				// A single 0% update. Deletion reports no further progress.
				worker.ReportProgress(0, new string[]{ SummarySheet.Properties.Resources.Str_Msg_DeletingOrder, "" });
			}

			// Passing null here would fail in DeleteOrder, which joins and enumerates the array.
			return DeleteOrder(orders as object[]);
		}


		/// <summary>
		/// インポートボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnImport(object sender, RoutedEventArgs e)
		{
			// フォルダブラウザ
			Forms.OpenFileDialog dlg = new Forms.OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			// The user picks a .dir file only to choose a folder. The folder that contains it is
			// what gets imported.
			dlg.DefaultExt = "dir";
			dlg.Filter = string.Format("{0}|*.dir", SummarySheet.Properties.Resources.Str_Com_Filter_dir);
			if (dlg.ShowDialog() != Forms.DialogResult.OK)
			{
				return;
			}

			// 確認
			string msg = string.Format(SummarySheet.Properties.Resources.Str_Msg_DoImport, Path.GetDirectoryName(dlg.FileName));
			if (MessageBox.Show(msg, SummarySheet.Properties.Resources.Str_Msg_Confirm
							  , MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}

			// 取込中の待受をする
			ProgressWindow progress = new ProgressWindow(SummarySheet.Properties.Resources.Str_Com_Import, false, true);
			progress.Owner = this;
			progress.DoBackground += new ProgressWindow.DoBackgroundEventHandler(BackgroundImport);
			progress.Param = System.IO.Path.GetDirectoryName(dlg.FileName);

			// 取り込む
			if (progress.ShowDialog().Value)
			{
				// 表示の更新
				OnBtnSearch(sender, e);
			}
			else
			{
				MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB, SummarySheet.Properties.Resources.Str_Msg_Confirm
							  , MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// インポート処理
		/// </summary>
		/// <param name="importFolder">取込フォルダ名</param>
		private bool? BackgroundImport(object importFolder, BackgroundWorker worker)
		{
			Stopwatch sw = Stopwatch.StartNew();
			if (worker != null)
			{
				worker.ReportProgress(0, new string[]{ SummarySheet.Properties.Resources.Str_Msg_Importing, "" });
			}

			// Copies from the chosen folder into the configured order data folder. The false
			// result is shown to the user as a database update failure.
			bool ret = _DB.ImportOrder(importFolder.ToString(), App.Current.AppConfig.OrderDataFolder);
			sw.Stop();
			Trace.WriteLine(string.Format("# BackgroundImport [{0}ms]", sw.ElapsedMilliseconds));
			return ret;
		}

		/// <summary>
		/// エクスポートボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnExport(object sender, RoutedEventArgs e)
		{
			// フォルダブラウザ
			string path = Utility.BrowseForFolder(this, SummarySheet.Properties.Resources.Str_Msg_ExportOrder, null, 99u);
			// Null means the folder dialog was cancelled.
			if (path == null)
			{
				return;
			}

			// 確認
			string msg = string.Format(SummarySheet.Properties.Resources.Str_Msg_DoExport, path);
			if (MessageBox.Show(msg, SummarySheet.Properties.Resources.Str_Msg_Confirm
							  , MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}

			// 受付IDの列挙
			object[] ids = orderDataGrid.SelectedItems.Cast<DataRowView>().Select(o => o["ORDER_ID"]).ToArray();

			// エクスポートする
			ProgressWindow progress = new ProgressWindow(SummarySheet.Properties.Resources.Str_Com_Export, false, true);
			progress.Owner = this;
			progress.DoBackground += new ProgressWindow.DoBackgroundEventHandler(BackgroundExport);
			// Packed as {folder, ids}; BackgroundExport unpacks it by position.
			progress.Param = new object[]{ path, ids };

			if (!progress.ShowDialog().Value)
			{
				// メッセージを表示する
				MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_FailedExport, SummarySheet.Properties.Resources.Str_Msg_Confirm
							  , MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			// 表示の更新
			OnBtnSearch(sender, e);
		}

		/// <summary>
		/// エクスポート処理
		/// </summary>
		/// <param name="param">{エクスポート先フォルダ, 受付ID列}</param>
		private bool? BackgroundExport(object param, BackgroundWorker worker)
		{
			Stopwatch sw = Stopwatch.StartNew();
			if (worker != null)
			{
				worker.ReportProgress(0, new string[]{ SummarySheet.Properties.Resources.Str_Msg_Exporting, "" });
			}

			string file = ((object[])param)[0].ToString();
			object[] ids = (object[])((object[])param)[1];
			// On export failure it returns before deleting, so the local orders are kept.
			if(!_DB.ExportOrder(file, ids, App.Current.AppConfig.OrderDataFolder))
			{
				return false;
			}
			// After a successful export the orders are removed locally, so the refresh that
			// follows no longer lists them.
			DeleteOrder(ids);
			sw.Stop();
			Trace.WriteLine(string.Format("# BackgroundExport [{0}ms]", sw.ElapsedMilliseconds));
			return true;
		}


		/// <summary>
		/// 決定ボタン押下時の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// 
		/// ■ 要件:３．２．１
		private void OnBtnCommit(object sender, RoutedEventArgs e)
		{
			// リスト名に再プリントがあるものを絞り込み
			IEnumerable<DataRowView> orders = orderDataGrid.Items.Cast<DataRowView>().Where(drv => int.Parse(drv["REPRINT"].ToString()) == 1);

			// 再プリント情報の再登録
			if (orders.Count() > 0)
			{
				// Only rows with REPRINT exactly 1 are sent. The list is lazy and is counted again
				// inside BackgroundReorder.
				ProgressWindow progress = new ProgressWindow(SummarySheet.Properties.Resources.Str_PrintedOrder_SetReprint, false, false);
				progress.Owner = this;
				progress.DoBackground += new ProgressWindow.DoBackgroundEventHandler(BackgroundReorder);
				progress.Param = orders;

				if (progress.ShowDialog() != true)
				{
					MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB, SummarySheet.Properties.Resources.Str_Msg_Confirm
								  , MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}
			}

			// Runs even when nothing was marked for reprint.
			IndexSheetApp.Create();

			// The caller gets true only when at least one reprint was registered; the window
			// closes either way.
			DialogResult = orders.Count() > 0;
			Close();
		}

		/// <summary>
		/// 再プリント情報再登録処理
		/// </summary>
		/// <param name="param">再プリント対象行データ</param>
		/// <param name="worker">実行スレッド</param>
		/// <returns>true:再プリント情報再登録成功,false:再プリント情報再登録失敗</returns>
		private bool? BackgroundReorder(object param, BackgroundWorker worker)
		{
			Stopwatch sw = Stopwatch.StartNew();

			// Triggers are switched off for the whole batch and switched back on in finally,
			// whether the batch commits or fails.
			DB.EnableTrigger(false);
			DB.BeginTransaction();

			try
			{
				long processed = 0;
				IEnumerable<DataRowView> orders = param as IEnumerable<DataRowView>;
				foreach (DataRowView o in orders)
				{
					// 進捗情報更新
					if (worker != null)
					{
						// Percent done after each order. With 3 orders: 1/3*100 = 33, then 66,
						// then 100.
						worker.ReportProgress((int)((++processed / (double)orders.Count()) * 100), new string[] { SummarySheet.Properties.Resources.Str_Msg_RegisteredOrder, "" });
					}

					ReorderData dat = new ReorderData(o);
					Reorder(dat);

					// For an order whose preset has index division, a second, child order is
					// registered under the preset IndexDivPreset points to.
					if (dat.IsIndexDivision)
					{
						ReorderData indexDat = ReorderData.CreateChild(dat, dat.IndexDivPreset.Value, 1);
						Reorder(indexDat);
					}

					if (!(bool)DB.ExecFormattedSQL(PrintedOrderSQL.ReorderUpdatePrintTime.ToString(), null))
					{
						// Any failure throws, and the catch rolls back every order in the batch.
						throw new Exception(string.Format("Error! {0}[{1}]", PrintedOrderSQL.ReorderUpdatePrintTime.ToString(), DB.SQLiteErrCode.ToString()));
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);

				DB.Rollback();
				return false;
			}
			finally
			{
				DB.EnableTrigger(true);

				sw.Stop();
				Trace.WriteLine(string.Format("# BackgroundReorder [{0}ms]", sw.ElapsedMilliseconds));
			}

			// Commit is only reached when no exception was raised. It runs after finally, so
			// triggers are already back on.
			DB.Commit();
			return true;
		}

		/// <summary>
		/// 再プリント情報再登録処理
		/// </summary>
		/// <param name="io_reorderData"></param>
		private void Reorder(ReorderData io_reorderData)
		{
			// A top-level reorder copies from the source order. A child copies from its parent's
			// new order ID, which the parent's own Reorder call has already set.
			long orderID = io_reorderData.IsChild ? io_reorderData.Parent.OrderID : io_reorderData.SourceOrderID;
			long? presetID = io_reorderData.IsChild ? io_reorderData.PresetID : (long?)null;
			// Retries forever while the insert fails with a constraint error, waiting one second
			// between tries. Any other error throws.
			while (true)
			{
				// Every reorder starts Processing: 009 has no separate waiting-for-judgement and
				// waiting-for-print states.
				DBValue.OrderStat stat = DBValue.OrderStat.Processing;
				long? parentOrderId = io_reorderData.IsChild ? io_reorderData.Parent.OrderID : (long?)null;
				// presetID is null for a top-level reorder and the child's preset for a child; it
				// fills two query slots.
				if ((bool)DB.Execute(PrintedOrderSQL.RegistReorder.ToString(), stat, parentOrderId, orderID,
										presetID, presetID)) break;
				if (DB.SQLiteErrCode != System.Data.SQLite.SQLiteErrorCode.Constraint)
				{
					throw new Exception(String.Format("Error! {0}[{1}]"
													  , PrintedOrderSQL.RegistReorder.ToString(), DB.SQLiteErrCode.ToString()));
				}
				// 制約違反の場合は１秒待ってから再試行
				Thread.Sleep(1000);
			}

			// 新規登録した再プリント情報の受付IDの取得
			DataView view = DB.Execute(PrintedOrderSQL.GetNewOrderID.ToString(), null) as DataView;
			if (view != null && 0 < view.Count)
			{
				// Stores the new order's ID. The later steps and a child's orderID depend on it.
				io_reorderData.OrderID = (long)view.Table.AsEnumerable().Select(o => o[0]).First();
			}
			else
			{
				throw new Exception(string.Format("Error! {0}[{1}]"
												  , PrintedOrderSQL.GetNewOrderID.ToString(), DB.SQLiteErrCode.ToString()));
			}

			// 受付名 ⇔ 受付ID の入替設定の場合
			if (!(UseOriginalOrderName ?? true) || string.IsNullOrEmpty(io_reorderData.OrderName))
			{
				// The last six digits of the new ID, zero-padded. Example: 1234567 gives "234567",
				// and 42 gives "000042".
				string orderName = string.Format("{0:D6}", io_reorderData.OrderID % 1000000);
				// 受付名更新
				if (!(bool)DB.Execute(PrintedOrderSQL.UpdateOrderName.ToString(), orderName, io_reorderData.OrderID))
				{
					throw new Exception(string.Format("Error! {0}[{1}]"
													  , PrintedOrderSQL.UpdateOrderName.ToString(), DB.SQLiteErrCode.ToString()));
				}
				// A child's name is written to the database but not kept in the object, so it
				// keeps the name it copied from its parent.
				if (!io_reorderData.IsChild)
				{
					io_reorderData.OrderName = orderName;
				}
			}

			// 色補正情報の登録
			if (!(bool)DB.Execute(PrintedOrderSQL.RegistReorderColorCorrection.ToString(), orderID))
			{
				throw new Exception(string.Format("Error! {0}[{1}]"
												  , PrintedOrderSQL.RegistReorder.ToString(), DB.SQLiteErrCode.ToString()));
			}

			// 画像情報の登録
			if (!(bool)DB.Execute(PrintedOrderSQL.RegistReorderImage.ToString(), orderID, orderID))
			{
				throw new Exception(string.Format("Error! {0}[{1}]"
												  , PrintedOrderSQL.RegistReorder.ToString(), DB.SQLiteErrCode.ToString()));
			}

			// インデックスシート印刷対象である場合
			if (io_reorderData.IsIndexCurrent)
			{
				// 指定フォーマットのインデックス枚数
				long recPerIdx = io_reorderData.IndexColumn * io_reorderData.IndexRow;
				// Frames per index sheet. A zero or negative product would make the division below
				// impossible, so it throws instead.
				if (0 >= recPerIdx)
				{
					throw new Exception("IndexType Error!");
				}

				// 画像数を1枚当たりのコマ数で除算し、余りがあれば+1
				long imageCount = (long)DB.Execute(PrintedOrderSQL.ReorderImageCount.ToString(), orderID);
				long count = imageCount / recPerIdx;
				// Rounds up. Example: 25 images at 5x4 = 20 frames per sheet gives 25/20 = 1, plus
				// 1 for the remainder 5, so 2 sheets.
				if (0 != imageCount % recPerIdx) count = count + 1;

				// 対象インデックス印刷プリンタID
				long idxPrinterId = (long)DB.Execute(PrintedOrderSQL.ReorderIndexPriniterID.ToString(), orderID);
				for (int i = 0; i < count; i++)
				{
					// One row per sheet, named "Index1", "Index2" and so on, with the page number
					// 1-based.
					object[] param = new object[]{
						string.Format("Index{0}", i + 1), idxPrinterId, orderID, orderID, i + 1
					};
					if (!(bool)DB.Execute(PrintedOrderSQL.RegistReorderIndex.ToString(), param))
					{
						throw new Exception(string.Format("Error! {0}[{1}]"
														  , PrintedOrderSQL.RegistReorderIndex.ToString(), DB.SQLiteErrCode.ToString()));
					}
				}
			}
		}


		/// <summary>
		/// リクエスト受付済み自動削除
		/// </summary>
		/// 
		/// ■ 要件:３．２．４
		public static bool AutoDeleteOrder()
		{
			// With saving turned off, the cutoff stays at now.
			DateTime saveDate = DateTime.Now;
			// リクエスト受付済み保存設定が有効にになっている場合
			if (App.Current.AppConfig.SaveOrder)
			{
				// With a positive day count the cutoff is that many days ago (30 days means now
				// minus 30 days). Zero or less gives DateTime.MinValue.
				saveDate = (0 < App.Current.AppConfig.SaveOrderDays)
							? saveDate.AddDays(-App.Current.AppConfig.SaveOrderDays)
							: DateTime.MinValue;
			}
			DataView view = DB.Execute(PrintedOrderSQL.AutoDeleteOrderList.ToString(), saveDate) as DataView;
			// リストの行数が0より大きい場合
			if (view != null && 0 < view.Count)
			{
				// Column 0 of the list holds the order IDs. An empty list counts as success.
				return DeleteOrder(view.Table.AsEnumerable().Select(o => o[0]).ToArray());
			}
			return true;
		}

		/// <summary>
		/// リクエスト受付済み自動削除(EAI)
		/// </summary>
		public static bool AutoDeleteOrderForEAI()
		{
			// Column 0 holds order IDs and column 1 holds preset IDs.
			DataView view = DB.Execute(PrintedOrderSQL.AutoDeleteListForEAI.ToString(), null) as DataView;
			if (view != null && 0 < view.Count)
			{
				// If deletion fails, the presets are kept and false is returned.
				if (!DeleteOrder(view.Table.AsEnumerable().Select(o => o[0]).ToArray()))
				{
					return false;
				}

				// 使用しなくなったプリセット削除
				string presets = string.Join(",", view.Table.AsEnumerable().Select(o => o[1]).ToArray());
				// Preset IDs are joined with commas and formatted into the statement. Duplicates
				// are not removed.
				if (!(bool)_DB.ExecFormattedSQL(PrintedOrderSQL.DeleteMultiPreset.ToString(), null, presets))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// リクエスト受付情報の削除
		/// </summary>
		/// <param name="orderId">受付IDの配列</param>
		/// <returns>true:正常,false:異常</returns>
		private static bool DeleteOrder(object[] orderId)
		{
			Stopwatch sw = Stopwatch.StartNew();
			// Comma-separated ID list that is formatted into the SQL. Example: {12, 15} gives
			// "12,15".
			string idList = String.Join(",", orderId);

			//受付IDのインデックス情報を削除
			foreach (long id in orderId.Select(o => (long)o))
			{
				IndexSheetApp.Cancel(id, false);
			}

			//削除対象ジョブのインデックスパスの取得
			DataView view = _DB.ExecFormattedSQL(PrintedOrderSQL._SelectIndexPath.ToString(), null, idList) as DataView;
			if (view == null)
			{
				return false;
			}

			// インデックスシートをディスクから削除
			foreach (DataRowView drv in view)
			{
				// Stored paths are relative to the order data folder. Missing files are skipped.
				string path = Path.Combine(App.Current.AppConfig.OrderDataFolder, drv[0].ToString());
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}

			//削除対象ジョブの写真パスの取得
			view = _DB.ExecFormattedSQL(PrintedOrderSQL._SelectImagePath.ToString(), null, idList) as DataView;
			if (view == null)
			{
				return false;
			}
			// PHOTO_PATH から二段名のフォルダ名（例： "005/0000012345"の場合、"005"の文字列)
			foreach (DataRowView drv in view)
			{
				// Strips leading '.' and separator characters, then keeps the first folder name.
				// Example: ".\005\0000012345\a.jpg" gives "005".
				string work = drv[0].ToString().TrimStart('.', Path.DirectorySeparatorChar);
				int endIndex = work.IndexOf(Path.DirectorySeparatorChar);
				// A path with no second level stops the deletion with false. Index files already
				// removed stay removed, and no rows have been deleted yet.
				if (endIndex == -1)
				{
					Trace.WriteLine(string.Format("Invalid image path.[{0}]", drv[0]));
					return false;
				}
				// Overwrites the in-memory view cell; the grouping below reads the folder name
				// from it.
				drv[0] = work.Substring(0, endIndex).ToLower();
			}

			//受付情報の一括削除
			if (!(bool)_DB.ExecFormattedSQL(PrintedOrderSQL._DeleteMultiOrder.ToString(), null, idList))
			{
				return false;
			}

			// ２段フォルダ（例： "005/0000012345"の場合、"005"）単位)
			IEnumerable<string> targetFolders = view.Cast<DataRowView>().Select(o => o[0].ToString()).Distinct();
			//写真情報テーブルに存在しないフォルダであれば再帰削除する
			foreach (string f in targetFolders)
			{
				// Pattern like ".\005\%". A null result is taken to mean no remaining photo lies
				// in that folder.
				object count = DB.Execute(PrintedOrderSQL.ImagePathExists.ToString()
											, string.Format(".{0}{1}{2}%", Path.DirectorySeparatorChar, f, Path.DirectorySeparatorChar));

				if (count == null)
				{
					// 物理パス
					string del = Path.Combine(App.Current.AppConfig.OrderDataFolder, f);

					//存在確認
					if (Directory.Exists(del))
					{
						//ディレクトリ削除
						try
						{
							// Recursive delete. Errors are only traced, so a folder that is still
							// locked does not fail the deletion.
							Directory.Delete(del, true);
						}
						catch (Exception ex)
						{
							// 無視
							Trace.WriteLine(ex);
						}
					}
				}
			}

			sw.Stop();
			Trace.WriteLine(string.Format("# DeleteOrder [{0}ms]", sw.ElapsedMilliseconds));
			return true;
		}


		/// <summary>
		/// 画像ビューの選択が変更された時の処理
		/// </summary>
		/// <param name="sender">システムパラメータ</param>
		/// <param name="e">システムパラメータ</param>
		/// 
		/// ■ 要件:３．２．３
		private void OnOrderSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (orderDataGrid.SelectedValue != null)
			{
				// SelectedValue is taken to be the order ID. The price is shown as currency in the
				// current culture.
				textPrice.Text = Sum.GetOrderPrice((long)orderDataGrid.SelectedValue).ToString("C");
			}
			else
			{
				textPrice.Text = string.Empty;
			}

			UpdateReprintButton();
			UpdatePreviewButton();
		}

		/// <summary>
		/// 再プリント/再プリント解除ボタンの有効/無効を切り替える
		/// </summary>
		private void UpdateReprintButton()
		{
			IEnumerable<DataRowView> rows = orderDataGrid.SelectedItems.Cast<DataRowView>();
			// Uses only the selected rows. Reprint is enabled if any selected row is unmarked, and
			// Unset is enabled if any is marked, so both can be on together.
			btnReprint.IsEnabled = rows.Where(o => int.Parse(o["REPRINT"].ToString()) == 0).Count() > 0;
			btnUnsetReprint.IsEnabled = rows.Where(o => int.Parse(o["REPRINT"].ToString()) == 1).Count() > 0;
		}

		/// <summary>
		/// プレビューボタンの有効/無効を切り替える
		/// </summary>
		private void UpdatePreviewButton()
		{
			// Preview shows one order, so it is enabled only for exactly one selected row.
			btnPreview.IsEnabled = orderDataGrid.SelectedItems.Count == 1;
		}

		/// <summary>
		/// ヘルプボタンイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		///
		/// ■ 要件:３.２.５
		private void OnBtnHelp(object sender, RoutedEventArgs e)
		{
			Forms.Help.ShowHelp(null, App.Current.HelpFile, Forms.HelpNavigator.Topic, @"/html/doc_4_4.htm");
		}

		/// <summary>
		/// データ受付済みプレビュー画面表示処理
		/// </summary>
		/// <param name="sender">システムパラメータ</param>
		/// <param name="e">システムパラメータ</param>
		private void btnPreview_Click(object sender, RoutedEventArgs e)
		{
			if (orderDataGrid.SelectedIndex == -1)
				return;

			// Same as in OnOrderSelectionChanged, the selected value is cast to a long order ID.
			long id = (long)	orderDataGrid.SelectedValue;

			// 写真情報取得
			IList<Photo> photo;
			GetSelectOrderPhotoInfo(id, out photo);

			// プレビュー画面表示
			Preview form = new Preview(photo);
			form.Owner = this;
			form.ShowDialog();
			form = null;
			// Cleared after the modal preview has closed, so the dialog has finished with the
			// list.
			photo.Clear();
		}

		/// <summary>
		/// 選択ジョブの写真情報データを返す
		/// </summary>
		/// <param name="in_orderID">受付番号</param>
		/// <param name="out_photoList">写真エントリリスト</param>
		internal static void GetSelectOrderPhotoInfo(long in_orderID, out IList<Photo> out_photoList)
		{
			// 写真エントリリスト
			out_photoList = new List<Photo>();
			// 写真情報の取得
			DataView view = DB.Execute(PrintedOrderSQL.GetImagePath.ToString(), in_orderID) as DataView;

			if (view != null)
			{
				// スライドショー画面で表示する画像ファイル情報追加
				for(int i=0; i<view.Table.Rows.Count ; i++)
				{
					string subPath = (string)view.Table.Rows[i]["PATH"];
					// Substring(2) drops the two-character prefix before the stored relative path
					// (as in ".\005\..."), then joins it to the data folder.
					string imgPath = Path.Combine(App.Current.AppConfig.OrderDataFolder, subPath.Substring(2));
					long? copies = (long?)view.Table.Rows[i]["PRINT_NUM"];

					// Rows whose file is no longer on disk are left out of the list.
					if (File.Exists(imgPath))
					{
						Photo photoInf = new Photo(imgPath);
						photoInf.Copies = copies;
						out_photoList.Add(photoInf);
					}
				}
			}
		}


		/// <summary>
		/// 再プリント登録情報クラス
		/// </summary>
		private class ReorderData
		{
			/// <summary>元受付ID</summary>
			public long SourceOrderID { get; private set; }
			/// <summary>受付ID</summary>
			public long OrderID { get; set; }
			/// <summary>受付名</summary>
			public string OrderName { get; set; }
			/// <summary>プリセットID</summary>
			public long PresetID { get; private set; }
			/// <summary>判定有効</summary>
			public bool IsJudgeEnabled { get; private set; }
			/// <summary>インデックス列数</summary>
			public long IndexColumn { get; private set; }
			/// <summary>インデックス行数</summary>
			public long IndexRow { get; private set; }
			/// <summary>インデックスシート印刷対象</summary>
			public bool IsIndexCurrent { get; private set; }
			/// <summary>インデックス分割</summary>
			public bool IsIndexDivision { get; private set; }
			/// <summary>インデックス分割先プリセットID</summary>
			public long? IndexDivPreset { get; private set; }
			/// <summary>親の再プリント情報</summary>
			public ReorderData Parent { get; private set; }
			/// <summary>子の再プリント情報か</summary>
			public bool IsChild
			{
				// A child is made only by CreateChild, which sets Parent. Reorder uses Parent to
				// choose its source order and preset.
				get { return Parent != null; }
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="in_order">受付行データ</param>
			public ReorderData(DataRowView in_order = null)
			{
				if (in_order != null)
				{
					// With no row, every property keeps its default. CreateChild relies on this
					// and then sets them itself.
					Analyze(in_order);
				}
			}

			/// <summary>
			/// 受付行データの解析
			/// </summary>
			/// <param name="in_order">受付行データ</param>
			private void Analyze(DataRowView in_order)
			{
				SourceOrderID = (long)in_order["ORDER_ID"];
				// -1 until Reorder stores the ID of the newly inserted order.
				OrderID = -1;
				OrderName = in_order["ORDER_NAME"].ToString();
				PresetID = (long)in_order["PRESET_ID"];
				IsJudgeEnabled = (long)in_order["PRINT_METHOD_FLG"] != 0;
				IndexColumn = (long)in_order["INDEX_COLUMN"];
				IndexRow = (long)in_order["INDEX_ROW"];
				// True when the preset's index print setting equals PresetOrderType.Current. Only
				// then does Reorder register index sheets.
				IsIndexCurrent = (long)in_order["INDEX_PRINT"] == (long)DBValue.PresetOrderType.Current;
				IsIndexDivision = (long)in_order["DIVISION"] != 0;
				// Read only when division is set.
				IndexDivPreset = IsIndexDivision ? (long)in_order["INDEX_DIVISION_PRESET_ID"] : (long?)null;
				Parent = null;
			}

			/// <summary>
			/// 子の再プリント情報を作成する
			/// </summary>
			/// <param name="in_parent">親の再プリント情報</param>
			/// <param name="in_newPresetID">新プリセットID</param>
			/// <param name="in_index">番号</param>
			/// <returns>子の再プリント情報、プリセットが無い場合はnull</returns>
			public static ReorderData CreateChild(ReorderData in_parent, long in_newPresetID, int in_index)
			{
				// Returns null when the preset is missing; it then makes no child.
				DataRow preset = GetPresetData(in_newPresetID);
				if (preset == null)
				{
					return null;
				}

				// Preset columns are used here, so a child takes its index layout and division
				// settings from the new preset, not from the order row.
				bool isDivision = (long)preset["DIVISION"] != 0;
				ReorderData child = new ReorderData(null)
				{
					SourceOrderID = in_parent.SourceOrderID,
					OrderID = -1,
					OrderName = in_parent.OrderName,
					PresetID = in_newPresetID,
					IsJudgeEnabled = (long)preset["PRINT_METHOD"] != 0,
					IndexColumn = (long)preset["INDEX_COLUMN"],
					IndexRow = (long)preset["INDEX_ROW"],
					IsIndexCurrent = (long)preset["INDEX_PRINT"] == (long)DBValue.PresetOrderType.Current,
					IsIndexDivision = isDivision,
				};
				child.IndexDivPreset = isDivision ? (long)preset["INDEX_DIVISION_PRESET_ID"] : (long?)null;
				child.Parent = in_parent;
				return child;
			}

			/// <summary>
			/// プリセット情報を取得する
			/// </summary>
			/// <param name="in_presetID">プリセットID</param>
			/// <returns>プリセット情報行、無い場合はnull</returns>
			private static DataRow GetPresetData(long in_presetID)
			{
				// Only the first matching row is used; no match gives null.
				DataView view = PrintedOrder.DB.Execute(PrintedOrderSQL.GetPresetData.ToString(), in_presetID) as DataView;
				if (view == null || 0 >= view.Count)
				{
					return null;
				}
				return view.Table.Rows[0];
			}
		}
	}
}
