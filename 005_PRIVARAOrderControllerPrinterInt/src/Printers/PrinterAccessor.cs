/*
 * Exposes a single static entry point to every printer library. Each call takes one shared lock,
 * looks up the Printer object for the given printer ID in the shared PrinterAccessObjects,
 * forwards the call and returns the library's integer code. Initialize hands the caller's
 * callbacks and connection info to the libraries, and GetConnectedPrinters asks every library for
 * its printers and updates the ID registrations. An ID with no Printer gives Error.UnknownPrinter,
 * or true in the two bool queries. Any exception is logged and becomes Error.ExceptionOccurred, or
 * false in the bool queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.Utilities;

using Lock = System.Object;


namespace PRIVARA.OrderController.PrinterInterface.Printers
{
    internal static class PrinterAccessor
    {
        /// <summary>
        /// Every public method holds this one lock for its whole duration, so calls for different
        /// printers are serialized too, and a slow library call delays every other caller.
        /// </summary>
        private static readonly Lock _lock = new Lock();
        /// <summary>
        /// Static holder of the loaded printer libraries (PrinterModels) and of the ID
        /// registrations, so all callers in the process share one set.
        /// </summary>
        private static readonly PrinterAccessObjects _Printers = new PrinterAccessObjects();

        #region management

        /// <summary>
        /// プリンタライブラリの初期化
        /// </summary>
        /// <param name="in_Progress">コールバック毎処理</param>
        /// <param name="in_StateChange">プリンタの状態が変化した際に呼ばれるコールバック毎処理</param>
        /// <param name="in_ErrorNotify">プリンタにてエラーが発生した時に発生元コールバック毎処理ので通知するハンドラ</param>
        /// <param name="in_connectPrinters">接続プリンタ機種情報</param>
        public static int Initialize(
            Printer.ProgressDelegate in_Progress,
            Printer.StateChangeDelegate in_StateChange,
            Printer.ErrorNotifyDelegate in_ErrorNotify,
            IEnumerable<Printer.ConnectionInfo> in_connectPrinters
        )
        {
            // Held across library setup, so no other method can reach _Printers while Initialize
            // is running.
            lock (_lock)
            {
                try
                {
                    // The result code of PrinterAccessObjects.Initialize is returned unchanged,
                    // and the three callbacks are passed through as given.
                    return _Printers.Initialize(
                        in_Progress,
                        in_StateChange,
                        in_ErrorNotify,
                        in_connectPrinters
                    );
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    // Exceptions never leave this method: the caller gets only
                    // Error.ExceptionOccurred, and the details go to the log; every method below
                    // follows the same rule.
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリンタライブラリの終了
        /// </summary>
        public static int Finalize()
        {
            lock (_lock)
            {
                try
                {
                    // The code from finalizing the libraries is passed through unchanged.
                    return _Printers.Finalize();
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// 機器情報取得(モデル名,モデルID)
        /// </summary>
        public static int GetConnectedPrinterModels(out IEnumerable<Printer.ConnectionInfo> out_printerModels)
        {
            lock (_lock)
            {
                // Assigned before the try, so the caller gets an empty sequence rather than null
                // when no library succeeds or an exception is thrown before the first merge.
                out_printerModels = new Printer.ConnectionInfo[] { };
                try
                {
                    // Distinct result codes from all libraries; the HashSet keeps one copy of
                    // each, so three libraries that all return NoError leave just {NoError}.
                    HashSet<int> retValues = new HashSet<int>();

                    // Every loaded library in PrinterModels is queried, whether or not any printer
                    // is registered for it.
                    foreach (Printer lib in _Printers.PrinterModels)
                    {
                        IEnumerable<Printer.ConnectionInfo> libModels = null;
                        // libModels is read only when this library returns NoError.
                        int retValue = lib.GetConnectedPrinterModels(out libModels);

                        if (retValue == (int)Error.NoError)
                        {
                            // Union keeps the entries already collected, appends new ones and
                            // drops any that compare equal; ToArray materializes the result so the
                            // loop doesn't build a chain of deferred queries. Example: {A,B} then
                            // {B,C} gives {A,B,C}.
                            out_printerModels = out_printerModels.Union(libModels).ToArray();
                        }

                        // The code is recorded whether or not the library succeeded, so a failing
                        // library's code ends up in the set beside the others' NoError.
                        retValues.Add(retValue);
                    }

                    // The collected codes are reduced to one return value by GetValueOrFirst, with
                    // NoError passed as its argument.
                    return retValues.GetValueOrFirst((int)Error.NoError);
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリンタ情報取得
        /// </summary>
        public static int GetConnectedPrinters(out Printer.PrinterInfo[] out_PrinterInfo, IEnumerable<string> in_connectionPermissionModels)
        {
            lock (_lock)
            {
                out_PrinterInfo = new Printer.PrinterInfo[] { };
                try
                {
                    // As in GetConnectedPrinterModels, one entry per distinct code returned by the
                    // libraries.
                    HashSet<int> retValues = new HashSet<int>();

                    foreach (Printer lib in _Printers.PrinterModels)
                    {
                        Printer.PrinterInfo[] libInfo = null;
                        // in_connectionPermissionModels goes to every library unchanged; this
                        // method does no filtering by model itself.
                        int retValue = lib.GetConnectedPrinters(out libInfo, in_connectionPermissionModels);

                        if (retValue == (int)Error.NoError)
                        {
                            // Same merge as for models: printers from each successful library are
                            // combined with Union and materialized.
                            out_PrinterInfo = out_PrinterInfo.Union(libInfo).ToArray();
                        }

                        retValues.Add(retValue);
                    }

                    // currentIDs and removeIDs are deferred LINQ queries, so they are evaluated
                    // only when the removal loop runs, after the registration loop has finished.
                    IEnumerable<long> currentIDs = out_PrinterInfo.Select(p => p.ID);
                    // IDs registered earlier but not reported in this scan. Example: registered
                    // {1,2,3} and reported {2,3,4} gives removeIDs {1}.
                    IEnumerable<long> removeIDs = _Printers.PrinterIDs.Except(currentIDs);

                    foreach (Printer.PrinterInfo info in out_PrinterInfo)
                    {
                        // Each reported printer is registered with its ID and Type on every scan,
                        // including printers that were already known.
                        _Printers.Register(info.ID, info.Type);
                    }

                    // Only printers from libraries that returned NoError are in currentIDs, so
                    // printers of a library that failed during this scan are unregistered along
                    // with those that really disappeared.
                    foreach (long removeID in removeIDs)
                    {
                        _Printers.Unregister(removeID);
                    }

                    // The registrations have been updated even if some libraries failed; the
                    // combined code is returned afterwards.
                    return retValues.GetValueOrFirst((int)Error.NoError);
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリンタシステム情報取得
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_SystemInfo">プリンタシステム情報</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int GetPrinterSystemInfo(long in_printerID, out Printer.PrinterSystemInfo out_SystemInfo)
        {
            lock (_lock)
            {
                // Set before the lookup, so the caller receives an empty PrinterSystemInfo when
                // the ID is unknown or the lookup throws.
                out_SystemInfo = new Printer.PrinterSystemInfo();
                try
                {
                    // Looks up the Printer object for this ID in the registrations kept by
                    // _Printers.
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    // The null-conditional call yields null when no Printer is found, and ?? turns
                    // that into Error.UnknownPrinter; otherwise the library's own code is
                    // returned. Every per-printer method below uses the same pattern.
                    return lib?.GetPrinterSystemInfo(in_printerID, out out_SystemInfo) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリンタ状態情報取得
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_status">プリンタ状態</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int GetPrinterStatus(long in_printerID, out Printer.Status out_status)
        {
            lock (_lock)
            {
                // The status stays Unknown when no Printer is found for the ID.
                out_status = Printer.Status.Unknown;
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.GetPrinterStatus(in_printerID, out out_status) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        #region 機器プロパティ取得・切替え

        /// <summary>
        /// 機器情報取得(プロパティ入り)
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_PrinterInfo">プリンタ情報 (プロパティ情報有り)</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int GetPrinterInfo(long in_printerID, out Printer.PrinterInfo out_PrinterInfo)
        {
            lock (_lock)
            {
                // An empty PrinterInfo is what the caller gets for an unknown ID.
                out_PrinterInfo = new Printer.PrinterInfo();
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.GetPrinterInfo(in_printerID, out out_PrinterInfo) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        #endregion

        #region プロパティ取得

        /// <summary>
        /// 用紙情報取得
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_PaperInfo">プリンタ装着用紙情報</param>
        /// <returns>0:OK, 負数:エラー, 正数:警告</returns>
        public static int GetPaperInfo(long in_printerID, out Printer.PaperInfo[] out_PaperInfo)
        {
            lock (_lock)
            {
                // For an unknown ID the caller gets an empty array, not null.
                out_PaperInfo = new Printer.PaperInfo[] { };
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.GetPaperInfo(in_printerID, out out_PaperInfo) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリント情報取得
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_PrintInfo">プリンタ装着用紙情報</param>
        /// <returns>0:OK, 負数:エラー, 正数:警告</returns>
        public static int GetPrintInfo(long in_printerID, out Printer.PrintInfo out_PrintInfo)
        {
            lock (_lock)
            {
                // An empty PrintInfo is what the caller gets for an unknown ID.
                out_PrintInfo = new Printer.PrintInfo();
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.GetPrintInfo(in_printerID, out out_PrintInfo) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// 対応機能情報取得
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_SupportedInfo">プリンタ対応機能</param>
        /// <returns>0:OK, 負数:エラー, 正数:警告</returns>
        public static int GetSupportedInfo(long in_printerID, out Printer.SupportedInfo[] out_SupportedInfo)
        {
            lock (_lock)
            {
                // For an unknown ID the caller gets an empty array, not null.
                out_SupportedInfo = new Printer.SupportedInfo[] { };
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.GetSupportedInfo(in_printerID, out out_SupportedInfo) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// 消耗品情報取得(機器から)
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_SupplyInfo">プリンタ装着消耗品情報</param>
        /// <returns>0:OK, 負数:エラー, 正数:警告</returns>
        public static int GetSupplyInfo(long in_printerID, out Printer.SupplyInfo out_SupplyInfo)
        {
            lock (_lock)
            {
                // An empty SupplyInfo is what the caller gets for an unknown ID.
                out_SupplyInfo = new Printer.SupplyInfo();
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.GetSupplyInfo(in_printerID, out out_SupplyInfo) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プロファイルパス取得
        /// </summary>
        /// <param name="in_printerID"></param>
        /// <param name="in_Param">用紙サイズ</param>
        /// <param name="out_profilePath">ファイルパス</param>
        public static int GetProfilePath(long in_printerID, PrintParameter in_Param, out string out_profilePath)
        {
            lock (_lock)
            {
                // For an unknown ID the caller gets an empty string.
                out_profilePath = string.Empty;
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    // in_Param is forwarded unchanged; the owning library resolves the path.
                    return lib?.GetProfilePath(in_printerID, in_Param, out out_profilePath) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        #endregion

        #region プリント系メソッド

        /// <summary>
        /// Closes the printer through its library and removes the ID's registration only on
        /// NoError. Any other code leaves the registration in place, so the same ID can still be
        /// used or closed again. An unknown ID gives Error.UnknownPrinter.
        /// </summary>
        public static int ClosePrinter(long in_printerID)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    if (lib != null)
                    {
                        int status = lib.ClosePrinter(in_printerID);
                        if (status == (int)Error.NoError)
                        {
                            // The ID stays unregistered until a later GetConnectedPrinters reports
                            // it again.
                            _Printers.Unregister(in_printerID);
                            return status;
                        }

                        return status;
                    }

                    return (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリントタスク開始
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="out_taskID">タスクID</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int BeginTask(long in_printerID, out long out_taskID)
        {
            lock (_lock)
            {
                // The task ID starts as InvalidID from the application settings, which is what the
                // caller sees when the ID is unknown or the lookup throws.
                out_taskID = Properties.Settings.Default.InvalidID;
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);

                    return lib?.BeginTask(in_printerID, out out_taskID) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリントタスク終了
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int EndTask(long in_printerID, long in_taskID)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.EndTask(in_printerID, in_taskID) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリント中断命令
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int PrintCancel(long in_printerID, long in_taskID)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.PrintCancel(in_printerID, in_taskID) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリント一時停止命令
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="in_taskID">タスクID</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int PrintSuspend(long in_printerID, long in_taskID)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.PrintSuspend(in_printerID, in_taskID) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリント
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="in_taskID">タスクID</param>
        /// <param name="in_Param">プリントパラメータ</param>
        /// <param name="out_pageID">プリントページID</param>
        /// <returns>0:OK, 負数:エラー</returns>
        public static int Print(long in_printerID, long in_taskID, PrintParameter in_Param, out long out_pageID)
        {
            lock (_lock)
            {
                // The page ID is 0 when no Printer is found for the ID.
                out_pageID = 0;
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    return lib?.Print(in_printerID, in_taskID, in_Param, out out_pageID) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        /// <summary>
        /// プリンタリソースが利用可能状態か取得
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <returns>利用不可能状態(true:利用不可能、false:利用可能)</returns>
        public static bool IsUnavailable(long in_printerID)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    // An unknown ID is reported as unavailable (true), whereas the catch below
                    // returns false.
                    return lib?.IsUnavailable(in_printerID) ?? true;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return false;
                }
            }
        }

        /// <summary>
        /// プリンタ処理中判断
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <returns>リンタ処理中状態(true:処理中、false:処理中ではない)</returns>
        public static bool IsBusy(long in_printerID)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    // An unknown ID is reported as busy (true), whereas the catch below returns
                    // false.
                    return lib?.IsBusy(in_printerID) ?? true;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return false;
                }
            }
        }

        /// <summary>
        /// エラー通知確認
        /// </summary>
        /// <param name="in_printerID">プリンタID (Printer.PrinterInfo.ID)</param>
        /// <param name="in_info">確認応答情報</param>
        /// <returns>0:OK, 負数:エラー, 正数:警告</returns>
        public static int ErrorReply(long in_printerID, Printer.ErrorReplyInfo in_info)
        {
            lock (_lock)
            {
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    // in_info is passed unchanged to the Printer found for the ID.
                    return lib?.ErrorReply(in_printerID, in_info) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        #endregion

        #region 機器操作

        /// <summary>
        /// オペレーション
        /// </summary>
        /// <param name="in_printerID">プリンタID</param>
        /// <param name="in_operation">操作</param>
        /// <param name="in_args">入力パラメータ</param>
        /// <param name="out_retValues">戻り値</param>
        /// <returns>成功時:0  失敗時:負数</returns>
        public static int Operate(long in_printerID, OperationType in_operation, IEnumerable<object> in_args, out IEnumerable<object> out_retValues)
        {
            lock (_lock)
            {
                // Unlike the other out parameters, this one starts as null and stays null for an
                // unknown ID.
                out_retValues = null;
                try
                {
                    Printer lib = _Printers.GetPrinter(in_printerID);
                    // in_args and out_retValues are untyped object sequences; what they hold
                    // depends on in_operation and on the owning library.
                    return lib?.Operate(in_printerID, in_operation, in_args, out out_retValues) ?? (int)Error.UnknownPrinter;
                }
                catch (Exception e)
                {
                    Log.OutputLog(LogLevel.ERROR, e);
                    return (int)Error.ExceptionOccurred;
                }
            }
        }

        #endregion

        #endregion
    }
}
