/*
 * Exposes the locally installed print queues whose model passes a printer SDK check as printers of
 * this driver, and keeps one component bundle per printer ID in a shared table. Each print request
 * runs on a background task that spools one GDI job per copy and records every spooled job in that
 * printer's job manager. When a component later reports a job event, the job's system ID and name
 * are used to map it back to a printer, task and page, and a notice is sent through the stored
 * progress delegate. Cancel and suspend requests are kept as (printer ID, task ID) pairs; the copy
 * loop and the completion notices read them. Initialize stores the delegates that these notices
 * depend on, and Finalize clears them and disposes every component.
 */
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.Job;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.Status;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Threading.Tasks;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
	/// <summary>
	/// PhotoCr@ft プリンタドライバ
	/// </summary>
	class PicPrinter : Printer
	{
		#region プロパティ

		/// <summary>ジョブ名のプレフィックス</summary>
		readonly string JOB_NAME_PREFIX = "OrderController";

		/// <summary>接続履歴</summary>
		readonly IDictionary<string, Printer.ConnectionInfo> _connectionHistory = new ConcurrentDictionary<string, Printer.ConnectionInfo>();

		/// <summary>プリンタコンポーネント</summary>
		readonly IDictionary<long, PrinterComponents> _printers = new ConcurrentDictionary<long, PrinterComponents>();

		/// <summary>プリントファイルコンテナ</summary>
		readonly FileContainer _fileContainer = new FileContainer();

		/// <summary>キャンセルされたタスクのコンテナ</summary>
		readonly ConcurrentHashSet<Tuple<long, long>> _canceledTasks = new ConcurrentHashSet<Tuple<long, long>>();

		/// <summary>保留されたタスクのコンテナ</summary>
		readonly ConcurrentHashSet<Tuple<long, long>> _suspendTasks = new ConcurrentHashSet<Tuple<long, long>>();

		/// <summary>業務コントローラ通知用デリゲート</summary>
		ProgressDelegate _progress;

		/// <summary>業務コントローラ通知用デリゲート</summary>
		StateChangeDelegate _stateChange;

		#endregion プロパティ

		#region プライベートメソッド

		/// <summary>
		/// 接続中プリンタを登録する
		/// </summary>
		/// <param name="in_newPrinters">接続中プリンタ名のコレクション</param>
		private void RegisterPrinters(IEnumerable<ConnectionInfo> in_newPrinters)
		{
			// A null collection leaves both the component table and the connection history
			// unchanged.
			if (in_newPrinters == null)
			{
				return;
			}

			// Components are refreshed first and history second; the history only grows, so a
			// printer name keeps the first ID it was seen with.
			this.RefreshPrinters(in_newPrinters);
			this.SetConnectionHistory(in_newPrinters);
		}

		/// <summary>
		///  接続情報を更新する
		/// </summary>
		/// <param name="in_newPrinters">接続中プリンタ情報</param>
		private void RefreshPrinters(IEnumerable<ConnectionInfo> in_newPrinters)
		{
			// A registered component counts as disconnected when no new entry has its name, while
			// additions are matched by ID; a known name arriving under a new ID therefore keeps
			// its old entry and gains a second one.
			var disconnecteds = this._printers.Where(p => in_newPrinters.Count(n => n.Name == p.Value.PrinterName) == 0);
			var unregisteds = in_newPrinters.Where(p => !this._printers.ContainsKey(p.ID));

			foreach (var disconnected in disconnecteds)
			{
				// The component is disposed before it is removed, so its resources are released
				// while the table still references it.
				this._printers[disconnected.Key].Dispose();
				this._printers.Remove(disconnected.Key);
			}

			foreach (var unregistered in unregisteds)
			{
				// Passing this class's two handlers is how job progress and queue status changes
				// reach ProgressEventHandler and StatusChangedEventHandler.
				this._printers.Add(unregistered.ID,
					new PrinterComponents(unregistered.ID, unregistered.Name, this.ProgressEventHandler, this.StatusChangedEventHandler));
			}
		}

		/// <summary>
		/// 対応プリンタかチェックする
		/// </summary>
		/// <param name="in_printerName">チェック対象となるプリンタ</param>
		/// <returns>対応しているかどうか</returns>
		private bool IsAvailable(string in_printerName)
		{
			// A printer counts as supported only when three checks all hold: the SDK call succeeds
			// for the name, the name contains none of the excluded model substrings, and the
			// reported printer type is the PCr type.
			var manager = new ManagedPicSDK();
			PrinterSpecifies specifies = null;

			bool isAvailable = true;

			// The SDK call fills specifies through its out parameter, and the type check two lines
			// below reads it.
			isAvailable &= manager.GetNamedPrinterSpecifies(in_printerName, out specifies) == PRIVARA.OrderController.PIC.Error.EPSN_SUCCESS;
			isAvailable &= !PicPrinterDef.EXCEPTIONAL_MODELS.Any(b => in_printerName.Contains(b));
			isAvailable &= specifies.lPrinterType == PrinterType.kPrinterTypePCr;

			return isAvailable;
		}

		/// <summary>
		/// 接続履歴のリストを更新する
		/// </summary>
		/// <param name="in_connectionHistory">更新対象となるリスト</param>
		private void SetConnectionHistory(IEnumerable<Printer.ConnectionInfo> in_connectionHistory)
		{
			// Only names that are not yet present are added, so the first ConnectionInfo for a
			// name, including its ID, is kept for the life of this object; GetConnectedPrinters
			// relies on this to reuse IDs.
			foreach (var v in in_connectionHistory)
			{
				if (!this._connectionHistory.ContainsKey(v.Name))
				{
					this._connectionHistory.Add(v.Name, v);
				}
			}
		}
		
		#endregion プライベートメソッド

		#region パブリックメソッド

		/// <summary>
		/// ドライバを初期化する
		/// </summary>
		/// <param name="in_Progress">進捗通知メソッドデリゲート</param>
		/// <param name="in_StateChange">状態通知メソッドデリゲート</param>
		/// <param name="in_ErrorNotify">エラー通知メソッドデリゲート</param>
		/// <param name="in_connectPrinters">接続プリンタの継承型</param>
		/// <returns>処理結果</returns>
		public override int Initialize(ProgressDelegate in_Progress, StateChangeDelegate in_StateChange, ErrorNotifyDelegate in_ErrorNotify, IEnumerable<ConnectionInfo> in_connectPrinters)
		{
			// The delegates are stored before registration because the new components call back
			// into handlers that read these fields.
			this._progress = in_Progress;
			this._stateChange = in_StateChange;

			if (in_connectPrinters != null)
			{
				using (var server = new LocalPrintServer())
				{
					// Only entries typed PIC whose name equals the full name of a local queue are
					// registered; all other entries are dropped without an error, and the method
					// still returns 0.
					var connectInfos = from p in in_connectPrinters
									   where p.Type == Type.PIC && server.GetPrintQueues().Any(q => q.FullName == p.Name)
									   select p;

					this.RegisterPrinters(connectInfos);
				}
			}

			return 0;
		}

		/// <summary>
		/// ドライバを後処理する
		/// </summary>
		/// <returns>処理結果</returns>
		public override int Finalize()
		{
			// The delegates are cleared before disposal, so any handler that fires during disposal
			// returns early and sends no notice.
			this._progress = null;
			this._stateChange = null;
			this._printers.Values.ForEach(p => p.Dispose());
			this._printers.Clear();

			return 0;
		}

		/// <summary>
		/// 接続予定のプリンタを取得する
		/// </summary>
		/// <param name="out_printerModels">接続予定のプリンタ情報コレクション</param>
		/// <returns>処理結果</returns>
		public override int GetConnectedPrinterModels(out IEnumerable<ConnectionInfo> out_printerModels)
		{
			using (var server = new LocalPrintServer())
			{
				// Queues are grouped by model. Each model is checked only through the full name of
				// its first queue, and the result holds one entry per model, with Name set to the
				// model rather than a queue name, sorted by model.
				var all = server.GetPrintQueues().ToLookup(k => k.GetModel(), v => v.FullName);
				
				out_printerModels =
					(from l in all
					 where IsAvailable(l.FirstOrDefault())
					 select new ConnectionInfo { Name = l.Key, Type = Type.PIC }).OrderBy(i => i.Name)
					 .ToArray();
			}

			return 0;
		}

		/// <summary>
		/// 接続中プリンタの情報を取得する
		/// </summary>
		/// <param name="out_PrinterInfo">接続中プリンタの情報コレクション</param>
		/// <param name="in_connectionPermissionModels">接続許可している機種</param>
		/// <returns>処理結果</returns>
		public override int GetConnectedPrinters(out PrinterInfo[] out_PrinterInfo, IEnumerable<string> in_connectionPermissionModels)
		{
			using (var server = new LocalPrintServer())
			{
				// A null permission list allows every model; otherwise the queue's model must
				// appear in the list. Surviving queues are then checked for support by queue name.
				var connectInfos = (from p in server.GetPrintQueues()
									where in_connectionPermissionModels == null || in_connectionPermissionModels.Contains(p.GetModel())
									where this.IsAvailable(p.Name)
									orderby p.FullName
									select
										new ConnectionInfo
										{
											// A queue name found in the history reuses its stored
											// ID, so a printer keeps the same ID across calls; an
											// unknown name gets a fresh ID from KeyGenerator.
											ID = (this._connectionHistory.ContainsKey(p.Name) ? this._connectionHistory[p.Name].ID : KeyGenerator.UniqueID()),
											Name = p.Name,
											Type = Type.PIC
										}).ToArray();

				// Registration drops components whose queue no longer appears in this result and
				// adds new ones.
				this.RegisterPrinters(connectInfos);

				// The returned info covers every component in the table after the refresh,
				// including printers registered earlier through Initialize.
				out_PrinterInfo = this._printers.Select(p => this.GetPrinterInfo(p.Key)).ToArray();
			}

			return 0;
		}

		/// <summary>
		/// Wrapper for use inside the LINQ projection; it discards the return code, so an unknown
		/// ID yields a default PrinterInfo.
		/// </summary>
		private PrinterInfo GetPrinterInfo(long in_printerID)
		{
			PrinterInfo info;
			this.GetPrinterInfo(in_printerID, out info);

			return info;
		}

		/// <summary>
		/// プリンタのステータスを取得する
		/// </summary>
		/// <param name="in_printerID">プリンタID</param>
		/// <param name="out_status">プリンタのステータス</param>
		/// <returns>処理結果</returns>
		public override int GetPrinterStatus(long in_printerID, out Status out_status)
		{
			// -99 is the code this class returns for a printer ID that is not registered; in that
			// case the status is Unknown.
			if (!this._printers.ContainsKey(in_printerID))
			{
				out_status = Status.Unknown;
				return -99;
			}

			out_status = this._printers[in_printerID].PrinterStatus.ToStatus();

			return 0;
		}

		/// <summary>
		/// プリンタ情報を取得する
		/// </summary>
		/// <param name="in_printerID">プリンタ情報を取得するプリンタID</param>
		/// <param name="out_PrinterInfo">プリンタ情報</param>
		/// <returns>処理結果</returns>
		public override int GetPrinterInfo(long in_printerID, out PrinterInfo out_PrinterInfo)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				out_PrinterInfo = new PrinterInfo();
				return -99;
			}

			var component = this._printers[in_printerID];

			// The feature flags are the same for every printer of this driver, and LengthRange
			// spans the whole long range, so no length limit is set here.
			out_PrinterInfo = new PrinterInfo
			{
				ID = in_printerID,
				Name = component.PrinterName,
				ModelName = component.PrinterModel,
				Type = Type.PIC,
				Features = Features.PaperUndetectable | Features.BitmapPrintAutoExpand,
				LengthRange = Tuple.Create<long, long>(long.MinValue, long.MaxValue),
			};

			return 0;
		}

		/// <summary>
		/// 給紙カセットトレイの情報を取得する
		/// </summary>
		/// <param name="in_printerID">給紙カセットトレイIDを取得するプリンタID</param>
		/// <param name="out_PaperInfo">給紙カセットトレイ情報コレクション</param>
		/// <returns>PhotoCr@ftには給紙カセットトレイが存在しないため、ダミーコレクションを返却する</returns>
		public override int GetPaperInfo(long in_printerID, out PaperInfo[] out_PaperInfo)
		{
			// There are no tray entries for this printer type, so an empty array is returned
			// together with success.
			out_PaperInfo = new PaperInfo[] { };

			return 0;
		}

		/// <summary>
		/// プリンタのジョブ情報を取得する
		/// </summary>
		/// <param name="in_printerID">ジョブ情報を把握するプリンタのID</param>
		/// <param name="out_PrintInfo">ジョブ情報</param>
		/// <returns>処理結果</returns>
		public override int GetPrintInfo(long in_printerID, out PrintInfo out_PrintInfo)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				out_PrintInfo = new PrintInfo();
				return -99;
			}

			var queue = this._printers[in_printerID].PrintQueue;
			// Print names every job with JOB_NAME_PREFIX, so jobs are split by that substring. For
			// example, two prefixed one-page jobs and one other three-page job give ReceivedCount
			// 2 and ReceivedCountFromOtherClients 3.
			var jobInfos = queue.GetPrintJobInfoCollection();

			out_PrintInfo = new PrintInfo
			{
				ReceivedCount =
					jobInfos.Where(j => j.Name.Contains(this.JOB_NAME_PREFIX))
						.Sum(j => j.NumberOfPages),
				ReceivedCountFromOtherClients =
					jobInfos.Where(j => !j.Name.Contains(this.JOB_NAME_PREFIX))
						.Sum(j => j.NumberOfPages),
			};

			return 0;
		}

		/// <summary>
		/// 消耗品の情報を取得する
		/// </summary>
		/// <param name="in_printerID">消耗品情報を把握するプリンタのID</param>
		/// <param name="out_SupportedInfo">消耗品情報</param>
		/// <returns>未使用のため空の配列情報を出力する</returns>
		public override int GetSupportedInfo(long in_printerID, out SupportedInfo[] out_SupportedInfo)
		{
			// Always returns an empty array and success.
			out_SupportedInfo = new SupportedInfo[] { };

			return 0;
		}

		/// <summary>
		/// プリンタのサプライ情報を取得する
		/// </summary>
		/// <param name="in_printerID">サプライ情報を把握するプリンタのID</param>
		/// <param name="out_SupplyInfo">サプライ情報</param>
		/// <returns>処理結果</returns>
		public override int GetSupplyInfo(long in_printerID, out SupplyInfo out_SupplyInfo)
		{
			// Always returns a default SupplyInfo and success.
			out_SupplyInfo = new SupplyInfo();

			return 0;
		}

		/// <summary>
		/// プリンタプロファイルパスを取得する
		/// </summary>
		/// <param name="in_printerID">対象プリンタのID</param>
		/// <param name="in_Param">プロファイルパスを取得する印刷設定</param>
		/// <param name="out_profilePath">印刷設定内容で解釈されるプロファイルパス</param>
		/// <returns>処理結果</returns>
		public override int GetProfilePath(long in_printerID, PrintParameter in_Param, out string out_profilePath)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				out_profilePath = string.Empty;
				return -99;
			}

			// The cast requires a PicPrintParameter; any other PrintParameter type throws
			// InvalidCastException.
			var param = (PicPrintParameter)in_Param;
			var configurator = this._printers[in_printerID].PrinterConfigurator;
			// The lock keeps setting the print setting and reading the derived profile path
			// together. Print's background task does the same on this shared configurator, and
			// without the lock another thread could change the setting between the two steps.
			lock (configurator)
			{
				configurator.CurrentPrintSetting = param.PrintDataInf;
				out_profilePath = configurator.CurrentICCProfilePath;
			}

			return 0;
		}

		/// <summary>
		/// プリンタへの処理を終了する
		/// </summary>
		/// <param name="in_printerID">対象プリンタのID</param>
		/// <returns>処理結果</returns>
		public override int ClosePrinter(long in_printerID)
		{
			// 使用しない

			return 0;
		}

		/// <summary>
		/// プリンタへ出力する処理を開始する
		/// </summary>
		/// <param name="in_printerID">出力するプリンタのID</param>
		/// <param name="out_taskID">取得したタスクID</param>
		/// <returns>プリンタタスクの受付状態</returns>
		public override int BeginTask(long in_printerID, out long out_taskID)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				out_taskID = 0;
				return -99;
			}

			// Task IDs come from the printer's own JobManager, so they are scoped to that printer.
			out_taskID = this._printers[in_printerID].JobManager.NewTask();

			return (int)Error.NoError;
		}

		/// <summary>
		/// プリンタへ出力する処理を終了する
		/// </summary>
		/// <param name="in_printerID">出力するプリンタのID</param>
		/// <param name="in_taskID">終了とする出力タスクのID</param>
		/// <returns>処理結果</returns>
		public override int EndTask(long in_printerID, long in_taskID)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				return -99;
			}

			// CloseTask receives no task ID; the in_taskID argument is not passed on.
			this._printers[in_printerID].JobManager.CloseTask();

			return (int)Error.NoError;
		}

		/// <summary>
		/// プリンタの出力処理をキャンセルする
		/// </summary>
		/// <param name="in_printerID">プリンタID</param>
		/// <param name="in_taskID">出力タスクのID</param>
		/// <returns>処理結果</returns>
		public override int PrintCancel(long in_printerID, long in_taskID)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				return -99;
			}

			// Every spooled job that the job manager recorded for the task is cancelled on the
			// queue, using the stored (Item1, Item2) pair for each job.
			var jobInfo = this._printers[in_printerID].JobManager.GetJobInfos(in_taskID);

			foreach (var job in jobInfo)
			{
				this._printers[in_printerID].PrintQueue.Cancel(job.Item1, job.Item2);
			}

			// The pair is recorded so that a Print copy loop still running for this task stops
			// before it spools further copies. Tuple equality is by value, so the pair matches the
			// one Print builds.
			this._canceledTasks.TryAdd(Tuple.Create(in_printerID, in_taskID));

			return (int)Error.NoError;
		}

		/// <summary>
		/// 出力途中のタスク印刷を中断する
		/// </summary>
		/// <param name="in_printerID">出力するプリンタのID</param>
		/// <param name="in_taskID">出力を中断するタスクのID</param>
		/// <returns>処理結果</returns>
		public override int PrintSuspend(long in_printerID, long in_taskID)
		{
			// Suspending is a cancel plus a mark. The mark is added only when the cancel
			// succeeded, and SendCompleteNotify reads it to send Suspended notices instead of
			// Canceled ones.
			var result = this.PrintCancel(in_printerID, in_taskID);

			if (result == (int)Error.NoError)
			{
				this._suspendTasks.TryAdd(Tuple.Create(in_printerID, in_taskID));
			}

			return result;
		}

		/// <summary>
		/// 印刷対象を出力する
		/// </summary>
		/// <param name="in_printerID">出力対象となるプリンタID</param>
		/// <param name="in_taskID">プリンタタスクの出力タスクのID</param>
		/// <param name="in_Param">印刷設定</param>
		/// <param name="out_pageID">取得したページID</param>
		/// <returns>処理結果</returns>
		public override int Print(long in_printerID, long in_taskID, PrintParameter in_Param, out long out_pageID)
		{
			if (!this._printers.ContainsKey(in_printerID))
			{
				out_pageID = 0;
				return -99;
			}

			// The page ID is allocated before the background task starts, so the caller receives
			// it immediately. The method returns NoError as soon as the task is queued, and
			// failures are reported only through the progress delegate.
			var pageID = this._printers[in_printerID].JobManager.NewPage();
			out_pageID = pageID;

			Task.Factory.StartNew(() =>
			{
				try
				{
					// The cast happens inside the task, so a wrong parameter type ends as an
					// AbortPage notice rather than an exception thrown to the caller.
					var param = (PicPrintParameter)in_Param;
					var component = this._printers[in_printerID];
					var configurator = component.PrinterConfigurator;
					byte[] devMode;
					// Same lock as GetProfilePath: the device mode must come from the setting
					// assigned just before it.
					lock (configurator)
					{
						configurator.CurrentPrintSetting = param.PrintDataInf;
						devMode = configurator.CurrentDevMode;
					}
					var id = new Tuple<long, long>(in_printerID, in_taskID);

					// 指定コピー回数分印刷する
					for (int copyIndex = 0; copyIndex < in_Param.Copies && !this._canceledTasks.Contains(id); copyIndex++)
					{
						// Copy numbers are 1-based. For example, Copies = 3 with no cancel spools
						// jobs named prefix_OrderID_ImageNo_1, _2 and _3, and the cancel set is
						// checked before each one.
						var job = (int)(copyIndex + 1);
						var name = string.Format("{0}_{1}_{2}_{3}", JOB_NAME_PREFIX, param.OrderID, param.ImageNo, job);
					
						// Every copy uses the same device mode. A null result stops the loop
						// without any notice, and copies already spooled stay registered with the
						// job manager.
						var systemJobInfo = component.PrintQueue.AddJobGDI(name, in_Param.Path, devMode);
						if (systemJobInfo == null) break;
					
						// ジョブ添字管理クラスに印刷タスクを通知する
						component.JobManager.Add(in_taskID, pageID, job, in_Param.Copies, systemJobInfo.JobIdentifier, systemJobInfo.Name);
						// ジョブの進捗管理するため、最終ジョブを記憶する
						component.PrintJob = systemJobInfo;
					}

					// 出力対象ファイルを格納する
					this._fileContainer.Add(in_printerID, in_taskID, pageID, param.Copies, param.Path);
				}
				catch (Exception ex)
				{
					// Any exception in the task is written to the trace, including the printer ID.
					Trace.WriteLine(string.Format("Print failed.[{0}] {1}", in_printerID, ex));
					// The delegate is copied to a local, so a concurrent Finalize clearing the
					// field cannot take effect between the null check and the calls.
					var progress = this._progress;
					if (progress != null)
					{
						progress(in_printerID, in_taskID, pageID, Progress.AbortPage);
						// No spooled job of the task is left to send the task-level notice.
						PrinterComponents failed;
						// TryGetValue covers the case where a refresh or Finalize has removed the
						// printer in the meantime. Task-level notices use page ID 0, as in
						// SendCompleteNotify.
						if (this._printers.TryGetValue(in_printerID, out failed) && failed.JobManager.IsCompleted(in_taskID))
						{
							progress(in_printerID, in_taskID, 0, Progress.AbortTask);
						}
					}
				}
			});

			return (int)Error.NoError;
		}

		/// <summary>
		/// プリンタが利用不能な状態かどうかを返す
		/// </summary>
		/// <param name="in_printerID">プリンタID</param>
		/// <returns>処理結果</returns>
		public override bool IsUnavailable(long in_printerID)
		{
			// An unregistered ID gives Status.Unknown, which is not OffLine, so such an ID counts
			// as available here.
			Status status;
			this.GetPrinterStatus(in_printerID, out status);

			return status == Status.OffLine;
		}

		/// <summary>
		/// プリンタが印刷中かどうかを返す
		/// </summary>
		/// <param name="in_printerID">プリンタID</param>
		/// <returns>印刷中ならtrue</returns>
		public override bool IsBusy(long in_printerID)
		{
			Status status;
			this.GetPrinterStatus(in_printerID, out status);

			// The queue status alone is enough to report busy.
			if (status == Status.Busy)
			{
				return true;
			}

			PrintInfo printInfo;

			// With four or more pages from this driver's own jobs in the queue, the printer counts
			// as busy even when its status is not Busy. A count of 4 returns true and a count of 3
			// returns false; for an unregistered ID the count is ignored.
			var nRet = this.GetPrintInfo(in_printerID, out printInfo);

			if (nRet == (int)Error.NoError && 4 <= printInfo.ReceivedCount)
			{
				Trace.WriteLine(string.Format("Print request is over limit.[{0}] Count={1}", in_printerID, printInfo.ReceivedCount));
				return true;
			}

			return false;
		}

		/// <summary>
		/// エラー処理を行う
		/// </summary>
		/// <param name="in_printerID">エラー対象のプリンタのID</param>
		/// <param name="in_info">エラー処理の対象となるプリンタ情報</param>
		/// <returns>未使用のため、エラー処理を行わず終了する</returns>
		public override int ErrorReply(long in_printerID, ErrorReplyInfo in_info)
		{
			// Does nothing and reports success.
			return (int)Error.NoError;
		}

		#endregion パブリックメソッド

		#region ヘルパーメソッド

		/// <summary>
		/// ジョブ進捗通知処理
		/// </summary>
		/// <param name="in_printerName">プリンタ名</param>
		/// <param name="in_jobID">ジョブID</param>
		/// <param name="in_jobName">ジョブ名</param>
		/// <param name="in_status">ジョブの状態</param>
		/// <param name="in_unsent">未送信量</param>
		/// <param name="in_sent">送信済み量</param>
		/// <param name="in_unSentToSent">送信量</param>
		private void ProgressEventHandler(string in_printerName, int in_jobID, string in_jobName, JobStatus in_status, int in_unsent, int in_sent, int in_unSentToSent)
		{
			// Without a delegate, no job lookup takes place.
			if (this._progress == null)
			{
				return;
			}

			// The job is located by its system ID and name across all components; in_printerName
			// is not used.
			var jobManager = this.GetJobManager(in_jobID, in_jobName);
			// Item1 holds the task ID and Item2 the page ID, and they are passed to the delegate
			// in that order.
			var pageIDs = jobManager.GetPrintIDs(in_jobID, in_jobName);
			var printerID = jobManager.PrinterID;

			switch (in_status)
			{
				case JobStatus.Printing:
					// SentPage is sent only for a page's first copy, so a three-copy page produces
					// one SentPage.
					if (jobManager.IsFirstCopy(in_jobID, in_jobName))
					{
						this._progress(printerID, pageIDs.Item1, pageIDs.Item2, Progress.SentPage);
					}
					break;

				case JobStatus.Printed:
				case JobStatus.Canceled:
				case JobStatus.Error:
					// Printed, Canceled and Error all go to the completion path; every other job
					// status is ignored.
					this.SendCompleteNotify(in_jobID, in_jobName, in_status);
					break;
			}
		}

		private void SendCompleteNotify(int in_jobID, string in_jobName, JobStatus in_completeStatus)
		{
			// Maps each final job status to a pair: the page-level notice and the task-level
			// notice.
			var dic = new Dictionary<JobStatus, Tuple<Progress, Progress>>
			{
				{ JobStatus.Printed, Tuple.Create(Progress.PrintedPage, Progress.PrintedTask) },
				{ JobStatus.Canceled, Tuple.Create(Progress.CanceledPage, Progress.CanceledTask) },
				{ JobStatus.Error, Tuple.Create(Progress.AbortPage, Progress.AbortTask) },
			};

			var jobManager = this.GetJobManager(in_jobID, in_jobName);
			var pageIDs = jobManager.GetPrintIDs(in_jobID, in_jobName);
			var printerID = jobManager.PrinterID;
			var orderID = pageIDs.Item1;
			var imageNo = pageIDs.Item2;

			var progress = dic[in_completeStatus];

			// PrintedRepeatPage is sent for every printed copy, before any page-level notice.
			if (in_completeStatus == JobStatus.Printed)
			{
				this._progress(printerID, orderID, imageNo, Progress.PrintedRepeatPage);
			}

			// Page-level completion happens only on the last copy, and the file that Print stored
			// for the page is released at that point. With Copies = 3 all printed, this gives
			// three PrintedRepeatPage notices and one PrintedPage.
			if (jobManager.IsLastCopy(in_jobID, in_jobName))
			{
				this._fileContainer.Remove(printerID, orderID, imageNo);

				// SuspendedPage requires both a suspend mark and a Canceled final status; a marked
				// task whose last copy printed or failed gets the normal page notice.
				if (this._suspendTasks.Contains(Tuple.Create(printerID, orderID)) && in_completeStatus == JobStatus.Canceled)
				{
					this._progress(printerID, orderID, imageNo, Progress.SuspendedPage);
				}
				else
				{
					this._progress(printerID, orderID, imageNo, progress.Item1);
				}
			}

			// The job is removed before the IsCompleted check, so the job that just finished no
			// longer counts toward its task.
			jobManager.Remove(in_jobID, in_jobName);

			// When no job of the task remains, the task is deleted and a task notice is sent with
			// page ID 0. A suspended task gets SuspendedTask whatever its final status was.
			if (jobManager.IsCompleted(orderID))
			{
				jobManager.DeleteTask(orderID);

				if (this._suspendTasks.Contains(Tuple.Create(printerID, orderID)))
				{
					this._progress(printerID, orderID, 0, Progress.SuspendedTask);
				}
				else
				{
					this._progress(printerID, orderID, 0, progress.Item2);
				}
			}
		}

		private JobManager GetJobManager(int in_jobID, string in_jobName)
		{
			// The first component whose job manager holds the ID and name pair is chosen.
			return this._printers.Values.FirstOrDefault(p => p.JobManager.HasJob(in_jobID, in_jobName)).JobManager;
		}

		private void StatusChangedEventHandler(string in_printerName, PrintQueueStatus in_current, PrintQueueStatus in_previous)
		{
			if (this._stateChange != null)
			{
				// The printer name is mapped back to its ID; a name not in the table yields the
				// default key 0.
				var printerID = this._printers.FirstOrDefault(p => p.Value.PrinterName == in_printerName).Key;
				this._stateChange(printerID, in_current.ToStatus(), in_previous.ToStatus());
			}
		}

		#endregion ヘルパーメソッド

		#region プリンタ操作

		/// <summary>
		/// プリンタ固有の操作を実行する
		/// </summary>
		/// <param name="in_printerID">プリンタID</param>
		/// <param name="in_operation">操作種別</param>
		/// <param name="in_args">操作の引数</param>
		/// <param name="out_retValues">操作の戻り値</param>
		/// <returns>処理結果</returns>
		public override int Operate(long in_printerID, OperationType in_operation, IEnumerable<object> in_args, out IEnumerable<object> out_retValues)
		{
			out_retValues = null;

			if (!this._printers.ContainsKey(in_printerID))
			{
				return -99;
			}

			// Each call creates its own configurator rather than using the component's shared one,
			// so these operations do not touch the setting that Print and GetProfilePath use under
			// the lock.
			var printerConfigurator = new PrinterConfigurator(this._printers[in_printerID].PrinterName);

			switch (in_operation)
			{
				case OperationType.CallAppPreset:
					// Arguments are positional: owner window handle, serialized DataInf, then
					// serialized DataInfEx. Missing string arguments become null through
					// ElementAtOrDefault.
					var owner = (IntPtr)in_args.ElementAtOrDefault(0);
					var dataInf = in_args.ElementAtOrDefault(1) as string;
					var dataInfEx = in_args.ElementAtOrDefault(2) as string;

					return this.ShowPrintingPreferencesDialog(printerConfigurator, owner, dataInf, dataInfEx, out out_retValues);

				case OperationType.GetAppPreset:
					var dataInf2 = in_args.ElementAtOrDefault(0) as string;
					var dataInfEx2 = in_args.ElementAtOrDefault(1) as string;

					return this.GetAppPresetData(printerConfigurator, dataInf2, dataInfEx2, out out_retValues);

				case OperationType.CallAppInformation:
					printerConfigurator.ShowPrinterWindow();
					break;

				case OperationType.CallAppSetting:
					printerConfigurator.ShowPrintingPreferences();
					break;

				default:
					// -1000 marks an unsupported operation, and out_retValues stays null.
					return -1000;
			}

			return (int)Error.NoError;
		}

		/// <summary>
		/// 印刷初期設定画面を表示する
		/// </summary>
		/// <param name="in_printerConfig">PhotoCr@ft.NETの情報に触れるオブジェクト</param>
		/// <param name="in_owner">オーナーとなるウィンドウのハンドル値</param>
		/// <param name="in_dataInf">印刷問合せ時に取得したデータの複製</param>
		/// <param name="in_dataInfEx">複写コピー時に取得したデータの複製</param>
		/// <param name="out_preset">「OK」で閉じたときに返される印刷条件</param>
		/// <returns>0:正常終了、-1:画面のキャンセル</returns>
		private int ShowPrintingPreferencesDialog(PrinterConfigurator in_printerConfig, IntPtr in_owner, string in_dataInf, string in_dataInfEx, out IEnumerable<object> out_preset)
		{
			// The supplied settings are loaded before the dialog opens, so the dialog starts from
			// them.
			this.SetDataInf(in_printerConfig, in_dataInf, in_dataInfEx);

			// The dialog runs on a pool task that is waited on synchronously, so the caller is
			// blocked until the dialog closes.
			using (var task = Task.Factory.StartNew<bool?>(() => in_printerConfig.ShowPrintingPreferencesDialog(in_owner, DialogType.KdtPreferences)))
			{
				task.Wait();

				// Any non-null dialog result counts as success and returns the current preset. A
				// null result returns -1 with a one-element array holding null.
				if (task.Result.HasValue)
				{
					out_preset = new object[] { this.GetCurrentPresetData(in_printerConfig) };
					return (int)Error.NoError;
				}
				else
				{
					out_preset = new object[1];
					return -1;
				}
			}
		}

		/// <summary>
		/// 印刷初期設定の内容を取得する
		/// </summary>
		/// <param name="in_printerConfig">PhotoCr@ft.NETの情報に触れるオブジェクト</param>
		/// <param name="in_dataInf">印刷問合せ時に取得したデータの複製</param>
		/// <param name="in_dataInfEx">複写コピー時に取得したデータの複製</param>
		/// <param name="out_preset">印刷設定の内容</param>
		/// <returns>処理結果</returns>
		private int GetAppPresetData(PrinterConfigurator in_printerConfig, string in_dataInf, string in_dataInfEx, out IEnumerable<object> out_preset)
		{
			this.SetDataInf(in_printerConfig, in_dataInf, in_dataInfEx);
			out_preset = new object[] { this.GetCurrentPresetData(in_printerConfig) };

			return (int)Error.NoError;
		}

		/// <summary>
		/// 設定情報を上書きする
		/// </summary>
		/// <param name="in_printerConfig">PhotoCr@ft.NETの情報に触れるオブジェクト</param>
		/// <param name="in_dataInf">印刷問合せ時に取得したデータの複製</param>
		/// <param name="in_dataInfEx">複写コピー時に取得したデータの複製</param>
		private void SetDataInf(PrinterConfigurator in_printerConfig, string in_dataInf, string in_dataInfEx)
		{
			// Both strings are deserialized, and the pair replaces the configurator's whole
			// current setting.
			in_printerConfig.CurrentPrintSetting = new PrintDataInf
			{
				DataInf = DataInfSerializer.Deserialize(in_dataInf),
				DataInfEx = DataInfExSerializer.DeserializeEx(in_dataInfEx),
			};
		}

		/// <summary>
		/// プリセットファイルの内容を取得する
		/// </summary>
		/// <param name="in_printerConfig">PhotoCr@ft.NETの情報に触れるオブジェクト</param>
		/// <returns>取得したプリセット情報</returns>
		private AppPresetData GetCurrentPresetData(PrinterConfigurator in_printerConfig)
		{
			// Paper size and the two strings are derived from this one setting snapshot, while
			// margin and DPI are read from the configurator's current properties.
			var printSetting = in_printerConfig.CurrentPrintSetting;

			return new AppPresetData
			{
				PrintSettingRestorable = printSetting.Restorable,
				SerializedPrintSetting = DataInfSerializer.Serialize(printSetting.DataInf),
				SerializedPrintSettingEx = DataInfExSerializer.Serialize(printSetting.DataInfEx),
				mmPaper = in_printerConfig.GetPaperSize(printSetting),
				PaperSurface = in_printerConfig.GetString(StringItem.kSPaperSurface, printSetting),
				PrintQuality = in_printerConfig.GetString(StringItem.kSPrintQuality, printSetting),
				mmPrintMargin = in_printerConfig.CurrentPrintMargin,
				PrintDpi = in_printerConfig.CurrentPrintDpi,
			};
		}

		/// <summary>
		/// シリアライズとデシリアライズの出力結果を比較する
		/// </summary>
		[Conditional("DEBUG")]
		private void Verify(PrintDataInf in_inf)
		{
			// Calls to this method exist only in DEBUG builds. It round-trips both parts through
			// their serializers and compares the result with the input using EqualsEx.
			var clone = new PrintDataInf
			{
				DataInf = DataInfSerializer.Deserialize(DataInfSerializer.Serialize(in_inf.DataInf)),
				DataInfEx = DataInfExSerializer.DeserializeEx(DataInfExSerializer.Serialize(in_inf.DataInfEx)),
			};

			PrintDataInf.EqualsEx(in_inf, clone);
		}

		#endregion
	}
}
