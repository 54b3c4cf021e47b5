/*
 * Keeps the database's printer and surface tables in step with the printers that PrinterAccessor
 * reports, and relays printer errors to and from a static error handler shared by all instances.
 * InitPrinterInfo and ResetPrinters read live printer IDs and statuses and write them through the
 * DB adapter, while SetSurfaceInfos merges each printer's supported surfaces into one table
 * update. Errors come in through the static ErrorNotify, which occurs or releases them on the
 * handler. Each constructor clears that handler and subscribes OnErrorReply, which sends replied
 * or requested errors back to their printer.
 */
using System.Linq;
using System.Collections.Generic;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.PrinterInterface.DB;

namespace PRIVARA.OrderController.PrinterInterface.Maintenance
{
    /// <summary>
    /// メンテナンス管理クラス。
    /// </summary>
    internal class MaintenanceProcessor
    {
        #region コメパラ
        /// <summary>
        /// サーフェイス情報比較
        /// </summary>
        public class SurfaceInfoComparer : IEqualityComparer<SupportedSurfaceInfo>
        {
            /// <summary>
            /// 比較
            /// </summary>
            /// <param name="x">比較元サーフェイス情報</param>
            /// <param name="y">比較先サーフェイス情報</param>
            /// <returns>比較結果</returns>
            public bool Equals(SupportedSurfaceInfo x, SupportedSurfaceInfo y)
            {
                // Two surface infos count as equal when their SurfaceID values are equal and all
                // other fields are ignored, so the Union below keeps one entry per ID.
                return x.SurfaceID.Equals(y.SurfaceID);
            }

            /// <summary>
            /// サーフェイス情報のHash値の取得
            /// </summary>
            /// <param name="obj">Hash値取得対象のサーフェイス情報</param>
            /// <returns>Hash値</returns>
            public int GetHashCode(SupportedSurfaceInfo obj)
            {
                // The hash uses the same key as Equals, with a null SurfaceID hashing to 0, so
                // items that are equal by ID land in the same bucket.
                return obj.SurfaceID == null ? 0 : obj.SurfaceID.GetHashCode();
            }
        }
        #endregion

        #region メンバ
        /// <summary>
        /// 最大登録プリンタ数
        /// </summary>
        private const int MaxRegistPrinterNum = -1;

        /// <summary>
        /// エラー管理。
        /// </summary>
        private static readonly ErrorHandleAdapter _errorHandler = new ErrorHandleAdapter();

        /// <summary>
        /// DB操作クラス。
        /// </summary>
        private readonly DBAccessAdapter _DB = new DBAccessAdapter("");
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MaintenanceProcessor()
        {
            // プリント実行情報ベースのエラー状態を全てクリアする。
            _errorHandler.Cleanup();

            //状態更新通知を更新要求とする。
            _errorHandler.UpdateNotifyType = ErrorHandler.EventType.Update;
            //状態更新通知を設定する。
            _errorHandler.UpdateNotify += OnErrorReply;
        }

        /// <summary>
        /// 各プリンタの情報を初期化する。
        /// </summary>
        public void InitPrinterInfo()
        {
            //プリンタIDリストを取得する。
            var printerIDs = _DB.GetPrinterIDs(false);
            // For every printer ID the DB holds, the live status is fetched and written back, and
            // the processing-order info is set with two nulls, so no earlier order stays attached
            // to the printer.
            foreach (var id in printerIDs)
            {
                // The status enum is cast to int for the DB.
                Printer.Status status;
                //プリンタ状態を取得する。
                PrinterAccessor.GetPrinterStatus(id, out status);
                //プリンタインフォにDB上のプリンタ状態を更新する。
                _DB.UpdatePrinterStatus(id, (int)status);
                //プリンタインフォに処理オーダー情報を「不明」で更新する。
                _DB.SetProcessingOrderInfo(id, null, null);
            }
        }

        /// <summary>
        /// プリンタを検索し、プリンタインフォと接続済みプリンタ情報を更新する。
        /// </summary>
        /// <returns>プリンタリセット実行結果</returns>
        public int ResetPrinters()
        {
            //プリンタ情報配列
            Printer.PrinterInfo[] printers;
            //接続許可プリンタモデルのリスト
            var models = _DB.GetConnectionPermissionModels();
            //DLLで通信可能なプリンタ情報を取得する。
            int result = PrinterAccessor.GetConnectedPrinters(out printers, models);
            // A nonzero result from GetConnectedPrinters is returned as is and the DB is left
            // untouched; only on 0 are the tables rebuilt and the result replaced by that of
            // ResetPrinterInfos.
            if (result == 0)
            {
                //DBのプリンタインフォに存在するプリンタID群を取得する。
                var orgPrinterIDs = _DB.GetPrinterIDs(false);
                //DLLで取得した通信可能なプリンタID群を取得する。
                var newPrinterIDs = new long[0];
                // The IDs come straight from the connected-printer array in the same order, so
                // index n in newPrinterIDs matches printers[n].
                newPrinterIDs = printers.Select(i => i.ID).ToArray();
                //DBのプリンタインフォから削除されているプリンタ数の取得
                var deletePrinterIDs = orgPrinterIDs.Except(newPrinterIDs);
                //DBのプリンタインフォから削除されているプリンタのIDをクリア
                foreach (var id in deletePrinterIDs)
                {
                    // IDs present in the DB but no longer reported as connected are closed; for
                    // example DB {1,2,3} and connected {2,3,4} closes printer 1 only.
                    PrinterAccessor.ClosePrinter(id);
                }
                {
                    //ローカルに退避したプリンタ情報配列の要素数分、プリンタ情報配列を作成する。
                    var infoArray = new PrinterInfo[newPrinterIDs.Length];
                    // infoArray has one slot per connected printer, and slot n is filled from
                    // printers[n] with a live status queried again here.
                    for (int n = 0; n < printers.Length; n++)
                    {
                        //n番目のプリンタIDがDB上のプリンタ情報配列に存在していれば
                        if (0 <= System.Array.IndexOf(newPrinterIDs, printers[n].ID))
                        {
                            Printer.Status status;
                            //プリンタ状態を取得する。
                            PrinterAccessor.GetPrinterStatus(printers[n].ID, out status);
                            //プリンタ情報配列にプリンタ情報を作成する。
                            infoArray[n] = new PrinterInfo
                                                               {
                                                                   PrinterID = printers[n].ID,
                                                                   PrinterName = printers[n].Name,
                                                                   PrinterModelName = printers[n].ModelName,
                                                                   PrinterStatus = (int)status,
                                                                   PrinterType = (int)printers[n].Type
                                                               };
                        }
                    }
                    //プリンタ情報配列の情報でプリンタInfoをDB登録する
                    result = _DB.ResetPrinterInfos(infoArray);
                }
            }
            //プリンタリセット実行結果を返却する。
            return result;
        }

        /// <summary>
        /// プリンタを検索し、サーフェイス情報を更新する。
        /// </summary>
        /// <returns>サーフェイス情報更新実行結果</returns>
        public int SetSurfaceInfos()
        {
            //DBのプリンタインフォに存在するプリンタID群を取得する。
            var printerIDs = _DB.GetPrinterIDs(true);
            //サーフェイス情報群
            var surfaceInfos = new SupportedSurfaceInfo[0];
            //対応サーフェイス情報の生成を作成する。
            var creator = new SurfaceInfoCreator();
            // Printers whose surface query returns null are skipped, so a failure on one printer
            // does not stop the update for the rest.
            foreach (var id in printerIDs)
            {
                //DLLから対応サーフェイス情報を取得
                var supportedSI = creator.GetSupportedSurfaceInfos(id);
                //取得に成功していれば
                if (supportedSI != null)
                {
                    // Union with the SurfaceID comparer drops repeats and keeps the first one
                    // seen: printer A giving {S1,S2} and B giving {S2,S3} yields S1, A's S2, S3.
                    surfaceInfos = surfaceInfos.Union(supportedSI, new SurfaceInfoComparer()).ToArray();
                }
            }
            //サーフェイス情報群でDBサーフェイス情報テーブルを更新する
            return _DB.UpdateSurfaceInfos(surfaceInfos);
        }

        /// <summary>
        /// エラーを通知する。
        /// </summary>
        /// <param name="in_printerID">プリンタＩＤ</param>
        /// <param name="in_printerName">プリンタ名</param>
        /// <param name="in_info">エラー情報</param>
        /// <param name="in_isOccurring">エラー発生 true：発生 false：解消</param>
        public static void ErrorNotify(long in_printerID, string in_printerName, Printer.ErrorInfo in_info, bool in_isOccurring)
        {
            // Every notification is logged at Warn level before anything else, whether it reports
            // an error occurring or clearing.
            Log.OutputLog(LogLevel.Warn, "--> ErrorNotify[{0}:{1}] Occurring[{2}] <{3}-{4}({5}-{6})> {7}", 
                in_printerID, in_printerName, in_isOccurring, in_info.ErrorID, in_info.ErrorSubID, in_info.ErrorCode, in_info.ErrorSubCode, in_info.Occurred);
            // in_isOccurring chooses the path. True builds a new record with no button reply yet
            // and occurs it on the shared handler; the three button sequences are projected from
            // the same tuples in the same order, so position i in each describes one button, and
            // messages beyond those supplied become defaults. False releases the error by printer
            // ID, ErrorID and ErrorSubID.
            if (in_isOccurring)
            {
                //エラー情報に値設定する。
                var errorInfo = new ErrorInfo
                {
                    PrinterID = in_printerID,
                    ErrorID = in_info.ErrorID,
                    ErrorSubID = in_info.ErrorSubID,
                    Occurred = in_info.Occurred,
                    ErrorLevel = (ErrorLevel)in_info.ErrorLevel,
                    Status = ErrorState.Occurred,
                    PrinterName = in_printerName,
                    ErrorCode = in_info.ErrorCode,
                    ErrorSubCode = in_info.ErrorSubCode,
                    FatalErrorCode = in_info.FatalErrorCode,
                    Message1 = in_info.Message.ElementAtOrDefault(0),
                    Message2 = in_info.Message.ElementAtOrDefault(1),
                    Message3 = in_info.Message.ElementAtOrDefault(2),
                    ThirdPartyCartridge = in_info.ThirdPartyCartridge,
                    Button = in_info.Button.Select(b => b.Item1),
                    ButtonFocus = in_info.ButtonFocus,
                    ButtonReplyAction = in_info.Button.Select(b => (ErrorReplyAction)b.Item2),
                    ButtonReplyCode = in_info.Button.Select(b => b.Item3),
                    ButtonReply = null,
                    Option = in_info.Option
                };

                //エラーをOccurする。
                var occur = _errorHandler.Occur(errorInfo);
                // The handler's Occur result is only logged at Info level, together with the key
                // that identifies the error.
                Log.OutputLog(LogLevel.Info, "Occur[{0}] <{1}-{2}> {3} Result={4}",
                              errorInfo.PrinterID, errorInfo.ErrorID, errorInfo.ErrorSubID, errorInfo.Occurred, occur);
            }
            else
            {
                //エラーをReleaseする。
                var release = _errorHandler.Release(in_printerID, in_info.ErrorID, in_info.ErrorSubID);
                // This release key leaves out the occurrence time, unlike the four-argument
                // Release used in OnErrorReply.
                Log.OutputLog(LogLevel.Info, "Release[{0}] <{1}-{2}> Result={3}",
                              in_printerID, in_info.ErrorID, in_info.ErrorSubID, release);
            }
        }

        /// <summary>
        /// エラー制御からの通知を受け取る。
        /// </summary>
        /// <param name="in_type">通知タイプ</param>
        void OnErrorReply(ErrorHandler.EventType in_type)
        {
            //回答可能なエラーが存在する場合
            if (in_type == ErrorHandler.EventType.Update)
            {
                // Runs only for Update notifications, the type set in the constructor; it fetches
                // errors in Replied or Requested state, whose ButtonReply is read as a non-null
                // value below.
                var errors = _errorHandler.Get(new[] { ErrorState.Replied, ErrorState.Requested });
                // Each error becomes a reply carrying its key, chosen button and option; Requested
                // errors are first accepted on the handler, then every error, accepted or replied,
                // is sent to its printer.
                foreach (var error in errors)
                {
                    //回答エラー情報作成
                    var errorReplyInfo = new Printer.ErrorReplyInfo
                    {
                        ErrorID = error.ErrorID,
                        ErrorSubID = error.ErrorSubID,
                        Occurred = error.Occurred,
                        Button = error.ButtonReply.Value,
                        Option = error.Option
                    };
                    //解析要求中なら
                    if (error.Status == ErrorState.Requested)
                    {
                        //解析開始要求をAcceptする
                        var accept = _errorHandler.AcceptRequest(error.PrinterID, error.ErrorID, error.ErrorSubID, error.Occurred);
                        Log.OutputLog(LogLevel.Info, "AcceptRequest[{0}] <{1}-{2}> {3} Result={4}",
                              error.PrinterID, error.ErrorID, error.ErrorSubID, error.Occurred, accept);
                    }
                    //プリンタに通知する。
                    var result = PrinterAccessor.ErrorReply(error.PrinterID, errorReplyInfo);
                    //該当プリンタが見つからないときは
                    if (result == -99)
                    {
                        // On -99 the error is released on the handler with its full key,
                        // occurrence time included, and that result is logged.
                        var release = _errorHandler.Release(error.PrinterID, errorReplyInfo.ErrorID, errorReplyInfo.ErrorSubID, errorReplyInfo.Occurred);
                        Log.OutputLog(LogLevel.Info, "Release[{0}] <{1}-{2}> {3} Result={4}",
                              error.PrinterID, error.ErrorID, error.ErrorSubID, error.Occurred, release);
                    }
                }
            }
        }
        #endregion
    }
}
