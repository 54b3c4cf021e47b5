/*
 * Extension methods on DBAccessAdapter that run printer-interface SQL statements and turn the
 * returned rows into PrinterInfo, ImageInfo, OrderPrintSetting, BackPrintInfo and similar objects.
 * Each statement is looked up by the name of a PrinterInterfaceSQL member, and each column by the
 * name of a private Column member. Reads go through Query or Scalar, and writes go through
 * NonQuery, whose result is handed back unchanged. Scalar calls pass a fallback value, -1 for
 * image counts and 0 for flags and totals, and callers can receive that fallback. An order is
 * printable when its status is Processing, its sub-status does not block printing, and it still
 * has Ready images for the asking printer. The only shared state is a static lock, and only the
 * two methods that wipe and rebuild a table inside their own transaction take it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PRIVARA.OrderController.Logging;
using EOD = PRIVARA.OrderController.DB.DBValue;
using EOPI = PRIVARA.OrderController.PrinterInterface;

namespace PRIVARA.OrderController.PrinterInterface.DB
{
    /// <summary>
    /// PrinterInterfaceにてDBAccessAdapterを簡単に使用しやすくする拡張メソッドのコレクションです。
    /// </summary>
    internal static class DBAccessAdapterExtensions
    {
        #region DB操作用ロック機構
        /// <summary>
        /// One object for every caller in the process. ResetPrinterInfos and UpdateSurfaceInfos
        /// hold it for their whole delete-then-insert transaction, so two such rebuilds never
        /// interleave their rows. No other method here takes it, so reads and single-row updates
        /// never wait on it.
        /// </summary>
        private static object _lock = new object();
        #endregion

        #region SQL集
        /// <summary>
        /// PrinterInterfaceの保持するSQL文のリストです。
        /// </summary>
        public enum PrinterInterfaceSQL
        {
            /// <summary>PrinterInfo一覧取得</summary>
            GetPrinterInfos = 0,

            /// <summary>印刷待ちのOrder一覧を取得</summary>
            GetReadyOrders,

            /// <summary>Order指定で印刷条件を取得</summary>
            GetOrderPrintSetting,

            /// <summary>Orderに含まれる印刷可能な画像一覧を取得</summary>
            GetPrintableImages,

            /// <summary>Order指定でOrderのステータス情報を取得</summary>
            GetOrderStatus,

            /// <summary>Orderのサブステータスを更新</summary>
            UpdateOrderSubStatus,

            /// <summary>PrinterInfoの持つOrderID、TaskIDを更新</summary>
            SetProcessingOrderInfo,

            /// <summary>指定画像のPrinterIDを更新</summary>
            UpdatePrinterID,

            /// <summary>指定OrderのPrintされていない画像数取得</summary>
            GetImageCount4Print,

            /// <summary>処理が必要な画像の総数を取得</summary>
            GetImageCount4Processing,

            /// <summary>指定OrderのImageの総数を取得</summary>
            GetImageCount4Index,

            /// <summary>指定PrinterのTaskID毎の対象OrderとImageNoをグループ取得</summary>
            GetImageGroup,

            /// <summary>指定画像番号以下の画像を印刷中(Status=4)へ更新</summary>
            UpdateToPrinting,

            /// <summary>指定画像番号より大きい画像をOrder順が前の画像のPrinterIDへ更新</summary>
            UpdateImageStatus,

            /// <summary>指定OrderでまだPrintされていない画像の数を取得</summary>
            GetProcessingImageCount,

            /// <summary>Order指定でOrderのステータスを更新</summary>
            UpdateOrderStatus,

            /// <summary>Order指定でOrderのPrintが完了した画像を完了へ更新</summary>
            CompleteImages,

            /// <summary>Printerのステータスを更新</summary>
            UpdatePrinterStatus,

            /// <summary>Printerの物理情報を全て削除</summary>
            DeletePrinterInfos,

            /// <summary>Printerの物理情報を追加</summary>
            AddPrinterInfo,

            /// <summary>ApplicationUtility参照</summary>
            GetAppUtilityValue,

            /// <summary>ApplicationUtilityのPrinterInterface通知欄に受信通知</summary>
            NotifyAppComReceived,

            /// <summary>SupportedMediaInfo情報を全て削除</summary>
            ClearMediaInfos,

            /// <summary>SupportedMediaInfo情報の指定したメディアサイズにI/FがサポートするメディアIDを登録</summary>
            SetMediaInfos,

            /// <summary>指定プリンタの印刷リクエスト数を取得</summary>
            GetRequestedCount,

            /// <summary>1画像の1プリンタにおける印刷数をインクリメント</summary>
            CountUpPrintedNum,

            /// <summary>バックプリント付き印刷の補正情報を取得</summary>
            GetBackPrintInfo,

            /// <summary>印刷処理済みのオーダー状態一覧を取得</summary>
            GetHandledOrders,

            /// <summary>指定オーダーの印刷中TaskID毎の画像を取得</summary>
            GetPrintingTasks,

            /// <summary>指定オーダー、プリンターを印刷待ち(=1)へ戻す</summary>
            RevertToReady,

            /// <summary>接続可能モデル名一覧取得</summary>
            GetConnectionPermissionModels,

            /// <summary>プリンター状態サマリーを更新</summary>
            UpdatePrinterState,

            /// <summary>指定の独自信号が送られているか</summary>
            IsAppUtilTriggered,
        }

        /// <summary>
        /// Each member's ToString() is the column name passed to Field, so a member must be spelled
        /// exactly like the result column of the statement that returns it. A name that does not
        /// match is not caught at compile time; it throws when the row is read.
        /// </summary>
        private enum Column
        {
            /// <summary>画像角度</summary>
            Angle,
            
            /// <summary>自動フィットプリントの使用可否</summary>
            AutoFitPrintEnabled,

            /// <summary>ロールペーパー自動フィット時の固定幅</summary>
            AutoFitPrintWidth,

            /// <summary>ロールペーパー自動フィット時のE-VRF原本サイズの長さ</summary>
            AutoFitPrintBaseLength,

            /// <summary>ロールペーパー自動フィット時の最大長さ</summary>
            AutoFitPrintMaxLength,

            /// <summary>ロールペーパー自動フィット時の最小長さ</summary>
            AutoFitPrintMinLength,

            /// <summary>自動回転機能の使用可否</summary>
            AutoRotationEnabled,

            /// <summary>バックプリント用BackPrintテーブルのID</summary>
            BackPrintID,
            
            /// <summary>画像外側の枠線表示</summary>
            Border,

            /// <summary>ラボ側で刺したチェック用コード</summary>
            ContactNo,
            
            /// <summary>フロントプリント付き印刷使用可否</summary>
            FrontPrintEnabled,

            /// <summary>フロントプリントのコメントの定型書式</summary>
            FrontPrintFormat,

            /// <summary>画像取り込み日時(YYYY_MM_DD_HH:MM:SS:MMM)</summary>
            ImageDateTime,

            /// <summary>印刷画像の高さ</summary>
            ImageHeight,

            /// <summary>画像番号</summary>
            ImageNo,

            /// <summary>一時フォルダ以下の画像保存ディレクトリ</summary>
            ImagePath,

            /// <summary>イメージハンドリングクラスのみで判定して回転した角度</summary>
            ImageRotateAngle,

            /// <summary>画像ステータス</summary>
            ImageStatus,

            /// <summary>印刷画像の幅</summary>
            ImageWidth,

            /// <summary>DPOF用付随情報</summary>
            DataInf,

            /// <summary>DPOF用付随情報拡張</summary>
            DataInfEx,
            
            /// <summary>DPOFコメント</summary>
            DpofComment,
            
            /// <summary>ICCカラープロファイル付き印刷の使用可否</summary>
            IccProfileEnabled,
            
            /// <summary>ICCカラープロファイルファイルへのパス</summary>
            IccProfilePath,
            
            /// <summary>注釈情報に設定したコメント</summary>
            ImageComment,

            /// <summary>画像総数</summary>
            ImageNum,
            
            /// <summary>画像の表示X位置補正量</summary>
            OffsetX,
            
            /// <summary>画像の表示Y位置補正量</summary>
            OffsetY,
            
            /// <summary>オーダー番号</summary>
            OrderID,
            
            /// <summary>オーダー名</summary>
            OrderName,
            
            /// <summary>注文明細票表示可否</summary>
            OrderSheetEnabled,

            /// <summary>オーダーステータス</summary>
            OrderStatus,

            /// <summary>オーダーサブステータス</summary>
            OrderSubStatus,

            /// <summary>纏めページID</summary>
            PageID,

            /// <summary>印刷用紙の長さ</summary>
            PaperLength,
            
            /// <summary>印刷用紙種類ごとの印刷可能領域と原本位置の関係 左方向</summary>
            PaperMarginLeft,
            
            /// <summary>印刷用紙種類ごとの印刷可能領域と原本位置の関係 上方向</summary>
            PaperMarginTop,
            
            /// <summary>印刷用紙種類ごとの印刷可能領域と原本位置の関係 右方向</summary>
            PaperMarginRight,
            
            /// <summary>印刷用紙種類ごとの印刷可能領域と原本位置の関係 下方向</summary>
            PaperMarginBottom,
            
            /// <summary>印刷用紙の表裏印刷可能面を設定する</summary>
            PaperSurface,
            
            /// <summary>印刷用紙の幅</summary>
            PaperWidth,

            /// <summary>プリンターID(OrderController内で設定するユニークなID)</summary>
            PrinterID,
            
            /// <summary>プリンターモデル名</summary>
            PrinterModelName,

            /// <summary>プリンター名(OrderController内で設定する名称)</summary>
            PrinterName,

            /// <summary>プリンター状態</summary>
            PrinterStatus,

            /// <summary>プリンター種別</summary>
            PrinterType,
            
            /// <summary>印刷可能領域を表示する枠の色</summary>
            PrintMarginColor,
            
            /// <summary>印刷可能領域の外側のバッファラインの左余幅</summary>
            PrintMarginLeft,
            
            /// <summary>印刷可能領域の外側のバッファラインの上余幅</summary>
            PrintMarginTop,
            
            /// <summary>印刷可能領域の外側のバッファラインの右余幅</summary>
            PrintMarginRight,
            
            /// <summary>印刷可能領域の外側のバッファラインの下余幅</summary>
            PrintMarginBottom,
            
            /// <summary>印刷部数</summary>
            PrintNum,

            /// <summary>印刷品位</summary>
            PrintQuality,

            /// <summary>プリント種別</summary>
            PrintType,

            /// <summary>印刷幅</summary>
            PrintWidth,

            /// <summary>受付時刻</summary>
            ReceptionTime,

            /// <summary>印刷の種類ごとに変化するID(受付後の印刷処理後に変更)</summary>
            TaskID,

            /// <summary>Y版の減光/焼き増し曲線補正値</summary>
            YMCD_Y,

            /// <summary>M版の減光/焼き増し曲線補正値</summary>
            YMCD_M,

            /// <summary>C版の減光/焼き増し曲線補正値</summary>
            YMCD_C,

            /// <summary>D版の減光/焼き増し曲線補正値</summary>
            YMCD_D,

            /// <summary>画像を回転させる方向と角度</summary>
            Rotate,

            /// <summary>拡大率</summary>
            Magnify,

            /// <summary>UA48/MVDD200では下記の増減の設定を同時に行う</summary>
            Scale,

            /// <summary>鮮鋭度の増減の設定</summary>
            Sharpness,

            /// <summary>明度の増減の設定</summary>
            Brightness,

            /// <summary>コントラストの増減の設定</summary>
            Contrast,

            /// <summary>彩度の増減の設定</summary>
            Saturation,

            /// <summary>カラー設定</summary>
            ColorMode,

            /// <summary>ざらつき低減の設定</summary>
            Noise,

            /// <summary>肌色補正の効き度の設定</summary>
            FleshLevel,

            /// <summary>ALFADI Pro補正による補正を行うかどうか</summary>
            ApfFlag,

            /// <summary>ALFADI Pro補正の切り替え</summary>
            ApfMode,

            /// <summary>ALFADI Pro補正の効き度合い</summary>
            ApfLevel,

            /// <summary>小顔の効き度合い</summary>
            SmallFace,

            /// <summary>ホワイトニングの効き度合い</summary>
            Whitening,

            /// <summary>スリムの効き度合い</summary>
            Slim,

            /// <summary>注文コメント</summary>
            OrderComment,

            /// <summary>付帯情報に設定したコメント</summary>
            PictureComment,

            /// <summary>ジャッジメントフラグ</summary>
            JudgementEnabled,
        }
        #endregion

        #region PrinterInterface用SQL実行メソッド

        #region 共通処理

        /// <summary>
        /// PrinterInfo一覧を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <returns>PrinterInfo配列</returns>
        public static PrinterInfo[] GetPrinterInfos(this DBAccessAdapter in_DB)
        {
            // The member name picks the statement, and null means it takes no parameters.
            // Array.ConvertAll maps the rows one to one, so an empty result gives an empty
            // PrinterInfo array, not null.
            var r = in_DB.Query(PrinterInterfaceSQL.GetPrinterInfos.ToString(), null);

            // Only OrderID and TaskID are read as nullable longs, so they may be null for a
            // printer with no current work. A null in any other numeric column makes Field<long>
            // throw instead of yielding zero.
            return Array.ConvertAll(r,
                row => new PrinterInfo
                {
                    PrinterID = row.Field<long>(Column.PrinterID.ToString()),
                    PrinterName = row.Field<string>(Column.PrinterName.ToString()),
                    PrinterModelName = row.Field<string>(Column.PrinterModelName.ToString()),
                    PrinterStatus = row.Field<long>(Column.PrinterStatus.ToString()),
                    OrderID = row.Field<long?>(Column.OrderID.ToString()),
                    TaskID = row.Field<long?>(Column.TaskID.ToString()),
                    PrinterType = row.Field<long>(Column.PrinterType.ToString()),
                });
        }
        
        /// <summary>
        /// PrinterIDの集合を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_isOrdinaryOnly">通常印刷ののみか</param>
        /// <returns>PrinterID配列</returns>
        public static long[] GetPrinterIDs(this DBAccessAdapter in_DB, bool in_isOrdinaryOnly = false)
        {
            // Loads every printer row. The filter below is applied to this sequence only when
            // ordinary printers are asked for.
            IEnumerable<PrinterInfo> l = in_DB.GetPrinterInfos();
            if (in_isOrdinaryOnly)
            {
                // Every value defined in SpecialPrinterID, converted to long, becomes an ID to
                // leave out. The sequence is lazy, so Contains enumerates it again for each
                // printer checked.
                var exceptIDs = Enum.GetValues(typeof (EOD.SpecialPrinterID)).Cast<EOD.SpecialPrinterID>().Select(e => (long) e);
                // Where is deferred, so nothing is filtered until the ToArray below. For example,
                // if 900 is a SpecialPrinterID value, printers 1, 2 and 900 give [1, 2].
                l = l.Where(i => !exceptIDs.Contains(i.PrinterID));
            }
            // The IDs keep the order of the GetPrinterInfos query. With in_isOrdinaryOnly false,
            // every printer ID is returned, special ones included.
            return l.Select(i => i.PrinterID).ToArray();
        }
        #endregion

        #region 起動直後のPrinter情報初期化

        /// <summary>
        /// 外部管理対応機器から取得したPrinterInfoでPrinterInfoテーブルを再度初期化
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_dbPrinterInfos">管理対象機器のインスタンス情報のリスト</param>
        /// <returns>0:成功 0以下:失敗</returns>
        /// <remarks>起動直後の外部I/F管理機器を初期化するメソッドです。専用の独自I/Fを持つ外部I/F機器同士の接続が想定されています。外部I/Fクラス内でトランザクションを使用して実行してください。</remarks>
        public static int ResetPrinterInfos(this DBAccessAdapter in_DB, PrinterInfo[] in_dbPrinterInfos)
        {
            // This method and UpdateSurfaceInfos hold the same lock for the whole transaction.
            // Another reset or media update in this process waits until EndTransaction has run.
            lock (_lock)
            {
            // r starts at 0 and each NonQuery overwrites it. With an empty in_dbPrinterInfos only
            // the delete runs, and if the delete returned 0 the transaction ends with true and the
            // table stays empty.
            var r = 0;
            try
            {
                // The finally block below closes this transaction whether the method returns
                // early, breaks out of the loop or throws, including when BeginTransaction itself
                // throws.
                in_DB.BeginTransaction();

                // 以前の情報を削除する
                r = in_DB.NonQuery(PrinterInterfaceSQL.DeletePrinterInfos.ToString(), null);
                // Returning here still runs the finally block with a nonzero r, so EndTransaction
                // receives false and no insert is attempted.
                if (0 != r) return r;

                // 外部I/FからPrinter情報を取得して設定する
                foreach (var info in in_dbPrinterInfos)
                {
                    // ID, name, model name, status and type are written; OrderID and TaskID from
                    // the input are not stored.
                    r = in_DB.NonQuery(PrinterInterfaceSQL.AddPrinterInfo.ToString(), new object[] { info.PrinterID, info.PrinterName,
                        info.PrinterModelName, info.PrinterStatus, info.PrinterType });
                    // The first nonzero result stops the loop, and the remaining printers are not
                    // inserted. Because r stays nonzero, EndTransaction receives false.
                    if (0 != r) break;
                }
            }
            catch (Exception e)
            {
                // Any exception, including the NullReferenceException a null in_dbPrinterInfos
                // raises in the foreach, becomes -100. The exception is logged at WARN and not
                // rethrown.
                r = -100;
                Log.OutputLog(LogLevel.WARN, e);
            }
            finally
            {
                // Passes true only when the delete and every insert returned 0. Any early return,
                // break or exception ends the transaction with false.
                in_DB.EndTransaction(r == 0);
            }
            // Returns 0 on success, the first nonzero NonQuery result, or -100 after an exception.
            return r;
            }
        }
        #endregion

        #region プリンタのメディア情報登録

        /// <summary>
        /// プリンターが持つ各メディア情報を保存して更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_surfaceInfos">プリンターが対応しているメディア情報</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int UpdateSurfaceInfos(this DBAccessAdapter in_DB, SupportedSurfaceInfo[] in_surfaceInfos)
        {
            // Uses the same lock as ResetPrinterInfos, so a media rebuild and a printer rebuild in
            // this process never overlap.
            lock (_lock)
            {
            var r = 0;
            // A null or empty list returns 0 before any transaction or delete. The media rows
            // already stored are left as they are, not cleared.
            if (in_surfaceInfos == null || in_surfaceInfos.Length == 0) return r;

            try
            {
                in_DB.BeginTransaction();

                // Existing media rows are removed first. A nonzero result returns at once, and the
                // finally block then ends the transaction with false.
                r = in_DB.NonQuery(PrinterInterfaceSQL.ClearMediaInfos.ToString(), null);
                if (0 != r) return r;

                foreach (var info in in_surfaceInfos)
                {
                    // The values are positional, so this order must match the placeholders of the
                    // SetMediaInfos statement, with SurfaceID last.
                    r = in_DB.NonQuery(PrinterInterfaceSQL.SetMediaInfos.ToString(), new object[] { info.SurfaceName, info.MediaID,
                        info.BackPrintIDs, info.PrintQualityIDs, info.SurfaceID });
                    // Stops at the first failing row and leaves the rest unwritten. r stays
                    // nonzero, so the finally block ends the transaction with false.
                    if (r != 0) break;
                }
            }
            catch (Exception e)
            {
                // A thrown exception becomes -100 and is logged at WARN. The finally block then
                // ends the transaction with false.
                r = -100;
                Log.OutputLog(LogLevel.WARN, e);
            }
            finally
            {
                // True only when the clear and every insert returned 0.
                in_DB.EndTransaction(r == 0);
            }
            return r;
            }
        }
        #endregion

        #region オーダー印刷処理用

        #region オーダー処理

        /// <summary>
        /// 印刷すべきオーダーのIDを取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_printerID">オーダーを要求しているプリンターのID</param>
        /// <returns>オーダー番号 -ならなし</returns>
        public static long GetProcessableOrder(this DBAccessAdapter in_DB, long in_printerID)
        {
            // Candidates arrive in the order the GetReadyOrders statement returns them. That list
            // is already cut at the first order that cannot be printed.
            var orders = in_DB.GetReadyOrders();
            foreach (var id in orders)
            {
                // The first ready order with at least one Ready image for this printer is
                // returned. A count of 0, or the -1 fallback given to Scalar, skips the order. For
                // example, with orders [12, 15], where 12 has 0 Ready images for this printer and
                // 15 has 3, the method returns 15.
                if (in_DB.GetImageCount4Processing(id, in_printerID, EOD.ImageStat.Ready) > 0) return id;
            }
            // ない場合はInvalid
            return EOPI.Properties.Settings.Default.InvalidID;
        }

        /// <summary>
        /// 印刷待ちのオーダー一覧取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <returns>印刷待ちのオーダー配列</returns>
        private static long[] GetReadyOrders(this DBAccessAdapter in_DB)
        {
            // Collects order IDs in query order. The loop below may stop early, so the list can be
            // shorter than the result set.
            var l = new List<long>();

            // Takes no parameters. Each row must carry OrderID, OrderStatus and a nullable
            // OrderSubStatus.
            var orders = in_DB.Query(PrinterInterfaceSQL.GetReadyOrders.ToString(), null);
            foreach (var row in orders)
            {
                // オーダーIDを取得
                var orderID = row.Field<long>(Column.OrderID.ToString());

                // ステータスを確認
                var orderStatus = row.Field<long>(Column.OrderStatus.ToString());
                // Read as nullable because an order may have no sub-status. The private
                // IsOrderProcessable treats null as printable.
                var orderSubStatus = row.Field<long?>(Column.OrderSubStatus.ToString());
                // break, not continue: the scan ends at the first order that is not processable,
                // so only the leading run of processable rows is returned. For example, rows A
                // (Processing), B (Processing with Suspended) and C (Processing) give [A], and C
                // is dropped along with B.
                if (!IsOrderProcessable(orderStatus, orderSubStatus)) break;

                // 印刷開始可能ならリストへ登録
                l.Add(orderID);
            }
            // An empty array means either no rows or a first row that is not processable.
            // GetProcessableOrder and GetRequestedCount both build on this cut list.
            return l.ToArray();
        }

        /// <summary>
        /// オーダーが印刷処理可能な状態か
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">オーダーID</param>
        /// <returns>true:可能 false:不可能</returns>
        public static bool IsOrderProcessable(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // When no row matches the order, GetOrderStatus returns the zero value of OrderStat
            // with a null sub-status, and the check below decides on those values.
            var t = in_DB.GetOrderStatus(in_keyOrderID);
            // The status enum is turned back into a long so that one private check serves both
            // this lookup and GetReadyOrders, which reads raw column values.
            var os = (long)t.Item1;
            // A null sub-status stays null so the private check can take its default branch. A
            // present value becomes the matching long.
            var oss = t.Item2.HasValue ? (long?)t.Item2 : null;
            return IsOrderProcessable(os, oss);
        }

        /// <summary>
        /// オーダーが印刷処理可能な状態か
        /// </summary>
        /// <param name="in_status">オーダーのステータス</param>
        /// <param name="in_subStatus">オーダーのサブステータス</param>
        /// <returns>true:可能 false:不可能</returns>
        private static bool IsOrderProcessable(long in_status, long? in_subStatus)
        {
            // ステータスが印刷開始可能な場合にtrue
            var s1 = false;
            // Only Processing passes this check; every other status, including values outside
            // the enum, gives false.
            switch ((EOD.OrderStat) in_status)
            {
                case EOD.OrderStat.Processing:
                    s1 = true;
                    break;
            }

            // サブステータスが印刷禁止以外でtrue
            var s2 = false;
            // A null sub-status falls through to default and counts as printable; only the five
            // listed blocking sub-statuses (an error, a suspend asked for, under way or done, an
            // order held until the operator answers) stop printing.
            switch ((EOD.OrderSubStat?)in_subStatus)
            {
                case EOD.OrderSubStat.Error:
                case EOD.OrderSubStat.Suspend:
                case EOD.OrderSubStat.Suspending:
                case EOD.OrderSubStat.Suspended:
                case EOD.OrderSubStat.Information:
                    s2 = false;
                    break;

                default:
                    s2 = true;
                    break;
            }

            // Both checks must pass. For example, Processing with a null sub-status gives true,
            // Processing with Error gives false, and any other status gives false whatever the
            // sub-status.
            return (s1 && s2);
        }

        /// <summary>
        /// Orderの印刷条件取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">オーダーID</param>
        /// <returns>印刷条件情報</returns>
        public static OrderPrintSetting GetOrderPrintSetting(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // Created before the query, so a missing order still returns a non-null object.
            OrderPrintSetting printSetting = new OrderPrintSetting();
            // 印刷条件取得
            var r = in_DB.Query(PrinterInterfaceSQL.GetOrderPrintSetting.ToString(), in_keyOrderID);
            // No row for the order: the settings object is returned as constructed, without
            // reading any column.
            if (0 == r.Length) return printSetting;

            // 印刷条件を各I/Fへ転送
            printSetting.JudgementEnabled = r[0].Field<long>(Column.JudgementEnabled.ToString()) == 1;
            // Only the first row is used; any further rows for the same order are ignored. Flag
            // columns hold numbers and become true only when equal to 1, so 2 or -1 read as false.
            printSetting.PrinterType = r[0].Field<long>(Column.PrinterType.ToString());
            printSetting.PrinterModelName = r[0].Field<string>(Column.PrinterModelName.ToString());
            printSetting.PrintQuality = r[0].Field<long>(Column.PrintQuality.ToString());
            printSetting.PaperSurface = r[0].Field<long>(Column.PaperSurface.ToString());
            printSetting.BackPrintID = r[0].Field<long>(Column.BackPrintID.ToString());
            printSetting.PaperWidth = r[0].Field<long>(Column.PaperWidth.ToString());
            printSetting.PaperLength = r[0].Field<long>(Column.PaperLength.ToString());
            printSetting.PaperMarginLeft = r[0].Field<long>(Column.PaperMarginLeft.ToString());
            printSetting.PaperMarginTop = r[0].Field<long>(Column.PaperMarginTop.ToString());
            printSetting.PaperMarginRight = r[0].Field<long>(Column.PaperMarginRight.ToString());
            printSetting.PaperMarginBottom = r[0].Field<long>(Column.PaperMarginBottom.ToString());
            printSetting.DataInf = r[0].Field<string>(Column.DataInf.ToString());
            printSetting.DataInfEx = r[0].Field<string>(Column.DataInfEx.ToString());
            printSetting.OrderSheetEnabled = r[0].Field<long>(Column.OrderSheetEnabled.ToString()) == 1;
            printSetting.AutoFitPrintEnabled = r[0].Field<long>(Column.AutoFitPrintEnabled.ToString()) == 1;
            printSetting.AutoFitPrintWidth = r[0].Field<long>(Column.AutoFitPrintWidth.ToString());
            printSetting.AutoFitPrintBaseLength = r[0].Field<long>(Column.AutoFitPrintBaseLength.ToString());
            printSetting.AutoFitPrintMinLength = r[0].Field<long>(Column.AutoFitPrintMinLength.ToString());
            printSetting.AutoFitPrintMaxLength = r[0].Field<long>(Column.AutoFitPrintMaxLength.ToString());
            printSetting.PrintMarginLeft = r[0].Field<long>(Column.PrintMarginLeft.ToString());
            printSetting.PrintMarginTop = r[0].Field<long>(Column.PrintMarginTop.ToString());
            printSetting.PrintMarginRight = r[0].Field<long>(Column.PrintMarginRight.ToString());
            printSetting.PrintMarginBottom = r[0].Field<long>(Column.PrintMarginBottom.ToString());
            // The stored text is parsed by the WPF ColorConverter, which accepts forms such as
            // "#FF0000" or a named color like "Red". Text it cannot parse makes ConvertFromString
            // throw, and nothing here catches that.
            printSetting.PrintMarginColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(r[0].Field<string>(Column.PrintMarginColor.ToString()));
            printSetting.AutoRotationEnabled = r[0].Field<long>(Column.AutoRotationEnabled.ToString()) == 1;
            printSetting.IccProfileEnabled = r[0].Field<long>(Column.IccProfileEnabled.ToString()) == 1;
            printSetting.IccProfilePath = r[0].Field<string>(Column.IccProfilePath.ToString());

            return printSetting;
        }
        #endregion

        #region 画像処理

        /// <summary>
        /// 印刷可能状態の画像一覧を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象オーダー</param>
        /// <param name="in_keyPrinterID">対象プリンタ</param>
        /// <returns>印刷対象の画像の全プロパティ</returns>
        public static ImageInfo[] GetPrintableImages(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyPrinterID)
        {
            // 取得した画像を確保するための配列
            var images = new List<ImageInfo>();

            // 印刷可能な画像を取得
            var r = in_DB.Query(PrinterInterfaceSQL.GetPrintableImages.ToString(), in_keyOrderID, in_keyPrinterID);
            // OrderID comes from the argument, not the row. GetImageCount4Index runs once per row
            // inside the initializer, so each image costs an extra query, and every image gets the
            // same order total. The loop builds each ImageInfo and then stops at the first one
            // whose status is not Ready, so later Ready images are not returned. For example,
            // statuses Ready, Ready, Printing, Ready give the first two images.
            foreach (var row in r)
            {
                // 画像情報をプロパティへ格納
                var i = new ImageInfo
                {
                    OrderID = in_keyOrderID,
                    OrderName = row.Field<string>(Column.OrderName.ToString()),
                    OrderImageNum = row.Field<long>(Column.ImageNum.ToString()),
                    TotalOrderImageNum = in_DB.GetImageCount4Index(in_keyOrderID),
                    ImageNo = row.Field<long>(Column.ImageNo.ToString()),
                    PrinterID = row.Field<long>(Column.PrinterID.ToString()),
                    ImagePath = row.Field<string>(Column.ImagePath.ToString()),
                    ImageDateTime = row.Field<DateTime>(Column.ImageDateTime.ToString()),
                    ImageWidth = row.Field<long>(Column.ImageWidth.ToString()),
                    ImageHeight = row.Field<long>(Column.ImageHeight.ToString()),
                    ImageRotateAngle = row.Field<long>(Column.ImageRotateAngle.ToString()),
                    ImageStatus = row.Field<long>(Column.ImageStatus.ToString()),
                    PrintNum = row.Field<long>(Column.PrintNum.ToString()),
                    FrontPrintEnabled = row.Field<long>(Column.FrontPrintEnabled.ToString()) == 1,
                    FrontPrintFormat = row.Field<string>(Column.FrontPrintFormat.ToString()),
                    ContactNo = row.Field<long>(Column.ContactNo.ToString()),
                    PrintType = row.Field<long>(Column.PrintType.ToString()),
                    ReceptionTime = row.Field<DateTime>(Column.ReceptionTime.ToString()),
                    OffsetX = row.Field<double>(Column.OffsetX.ToString()),
                    OffsetY = row.Field<double>(Column.OffsetY.ToString()),
                    Scale = row.Field<double>(Column.Scale.ToString()),
                    Angle = row.Field<double>(Column.Angle.ToString())
                };

                // 印刷対象の画像が無くなった場合は中断
                if (i.ImageStatus != (long) EOD.ImageStat.Ready) break;

                // Reached only for Ready images. The list keeps query order.
                images.Add(i);
            }
            return images.ToArray();
        }

        /// <summary>
        /// Orderのステータス情報取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象オーダー</param>
        /// <returns>Orderのステータス情報</returns>
        public static Tuple<EOD.OrderStat, EOD.OrderSubStat?> GetOrderStatus(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // ステータス取得
            var r = in_DB.Query(PrinterInterfaceSQL.GetOrderStatus.ToString(), in_keyOrderID);
            // Unknown order: returns the zero value of OrderStat and a null sub-status. Nothing in
            // the result marks the row as missing.
            if (0 == r.Length) return Tuple.Create(default(EOD.OrderStat), (EOD.OrderSubStat?)null);

            // 取得した情報を返送
            var st = r[0].Field<long>(Column.OrderStatus.ToString());
            // Read as nullable, but a null is not passed on as null; see the conversion two steps
            // below.
            var sst = r[0].Field<long?>(Column.OrderSubStatus.ToString());
            // Enum.ToObject accepts any long, so a stored status outside the defined members still
            // converts without error and matches no named case.
            var os = (EOD.OrderStat)Enum.ToObject(typeof(EOD.OrderStat), st);
            // A stored value is converted to OrderSubStat. A null column takes the else branch,
            // which yields default(OrderSubStat), the enum's zero value, as a nullable that has a
            // value. So Item2 is non-null whenever a row exists.
            var oss = sst.HasValue ? (EOD.OrderSubStat?)Enum.ToObject(typeof(EOD.OrderSubStat), sst) : default(EOD.OrderSubStat);
            // Item1 and Item2 are the status and sub-status. IsOrderProcessable reads them both.
            return Tuple.Create(os, oss);
        }
        
        /// <summary>
        /// オーダーのサブステータス更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">更新対象の印刷オーダーID</param>
        /// <param name="in_valueSubStatus">更新対象のサブステータス</param>
        /// <returns>更新した行数</returns>
        public static int UpdateOrderSubStatus(this DBAccessAdapter in_DB, long in_keyOrderID, EOD.OrderSubStat? in_valueSubStatus)
        {
            // The values are positional: the new sub-status first, then the order key. A null
            // in_valueSubStatus is passed through as the value to write, and NonQuery's result is
            // returned unchanged.
            return in_DB.NonQuery(PrinterInterfaceSQL.UpdateOrderSubStatus.ToString(), new object[] { in_valueSubStatus, in_keyOrderID });
        }

        /// <summary>
        /// 印刷処理実行オーダー情報を設定
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyPrinterID">印刷処理に使用するプリンタID</param>
        /// <param name="in_valueOrderID">印刷処理するオーダー</param>
        /// <param name="in_valueTaskID">プリンタにとってのジョブ番号</param>
        /// <returns>0:成功 0以下:失敗</returns>
        /// <remarks>印刷開始前にDBのPrinterInfoテーブルに番号を登録することで親アプリへ一連のプリンタI/F実行中の情報を通知します。</remarks>
        public static int SetProcessingOrderInfo(this DBAccessAdapter in_DB, long in_keyPrinterID, long? in_valueOrderID, long? in_valueTaskID)
        {
            // The order and task IDs come before the printer key to match the statement's
            // placeholders. Nulls are passed as given.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.SetProcessingOrderInfo.ToString(), new object[] { in_valueOrderID, in_valueTaskID, in_keyPrinterID });
            return r;
        }
        
        /// <summary>
        /// 引数の印刷可能画像がそのまま印刷される場合にアサインするプリンターIDを更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象となるオーダーID</param>
        /// <param name="in_keyImageNo">印刷対象の印刷可能画像</param>
        /// <param name="in_valuePrinterID">対象のオーダーを本プリンターが受領したとの想定でプリンターIDを更新する</param>
        /// <returns>0:成功 0以下:失敗</returns>
        /// <remarks>引数のイメージ番号に対応する画像番号及び自身より若い番号の画像を本プリンターが受領した場合に、他のプリンターが印刷を始めないように処理する</remarks>
        public static int UpdatePrinterID(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyImageNo, long in_valuePrinterID)
        {
            // Tells the statement whether the sentinel -1 was given for the image number: -1
            // yields 1, and any other number, 0 included, yields 0.
            var flag = (in_keyImageNo == -1L) ? 1 : 0;
            // The order ID is supplied twice because the statement takes it at two positions. The
            // five values are positional, so their order must stay as it is.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.UpdatePrinterID.ToString(), new object[] { in_valuePrinterID, flag, in_keyOrderID, in_keyOrderID, in_keyImageNo });
            return r;
        }

        /// <summary>
        /// 指定オーダーのPrintされていない画像数取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象となるオーダーID</param>
        /// <param name="in_keyPrinterID">対象となるプリンターID</param>
        /// <param name="in_keyUpperLimitStatus">Printerに予約する画像ステータスの上限値</param>
        /// <returns>Printされていない画像枚数</returns>
        public static long GetImageCount4Print(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyPrinterID, EOD.ImageStat in_keyUpperLimitStatus)
        {
            // The status is sent as an upper limit on image status. -1 is the fallback given to
            // Scalar, so -1 can come back instead of a count.
            var r = in_DB.Scalar<long>(PrinterInterfaceSQL.GetImageCount4Print.ToString(), new object[] { in_keyOrderID, in_keyPrinterID, in_keyUpperLimitStatus }, -1L);
            return r;
        }

        /// <summary>
        /// 処理が必要な画像の総数を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象となるオーダーID</param>
        /// <param name="in_keyPrinterID">対象となるプリンターID</param>
        /// <param name="in_keyUpperLimitStatus">Printerに予約する画像ステータスの上限値</param>
        /// <returns>処理が必要な画像の総数</returns>
        public static long GetImageCount4Processing(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyPrinterID, EOD.ImageStat in_keyUpperLimitStatus)
        {
            // Same parameters as GetImageCount4Print but a different statement.
            // GetProcessableOrder calls it with ImageStat.Ready and accepts only a result above 0,
            // so the -1 fallback counts as no work.
            var count = in_DB.Scalar<long>(PrinterInterfaceSQL.GetImageCount4Processing.ToString(), new object[] { in_keyOrderID, in_keyPrinterID, in_keyUpperLimitStatus }, -1L);
            return count;
        }

        /// <summary>
        /// 指定オーダーのImageの総数を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象となるオーダーID</param>
        /// <returns>指定オーダーのImageの総数 -1:異常</returns>
        public static long GetImageCount4Index(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // -1 comes back through the Scalar fallback. GetPrintableImages copies this value into
            // every ImageInfo as TotalOrderImageNum without checking it.
            var r = in_DB.Scalar<long>(PrinterInterfaceSQL.GetImageCount4Index.ToString(), new object[] { in_keyOrderID }, -1L);
            return r;
        }

        /// <summary>
        /// 印刷予約状態を更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象となるオーダーID</param>
        /// <param name="in_keyImageNo">対象となるイメージ番号</param>
        /// <param name="in_valueStatus">印刷予約ステータス</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int UpdateImageStatus(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyImageNo, EOD.ImageStat in_valueStatus)
        {
            // The new status comes first, followed by the order and image keys, matching the
            // statement's placeholders.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.UpdateImageStatus.ToString(), new object[] { in_valueStatus, in_keyOrderID, in_keyImageNo });
            return r;
        }
        
        /// <summary>
        /// 指定した画像が含まれるジョブ番号、ProcID、TaskIDを取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyPrinterID">対象のプリンターID</param>
        /// <param name="in_keyTaskID">対象のタスクID</param>
        /// <param name="in_keyPageID">対象のページID</param>
        /// <returns>取得できたオーダーIDとイメージNo</returns>
        public static dynamic GetImageInfo(this DBAccessAdapter in_DB, long in_keyPrinterID, long in_keyTaskID, long in_keyPageID)
        {
            // Both results start as InvalidID and change only when a matching row is found, so
            // callers must check each field against InvalidID.
            long orderID = EOPI.Properties.Settings.Default.InvalidID;
            long imageNo = EOPI.Properties.Settings.Default.InvalidID;

            // テーブルからイメージグループを取得
            var r = in_DB.Query(PrinterInterfaceSQL.GetImageGroup.ToString(), in_keyPrinterID, in_keyTaskID);
            // An empty group leaves both IDs invalid.
            if (0 != r.Length)
            {
                // A page ID other than InvalidID selects a row by page; InvalidID means no page
                // was given.
                if (in_keyPageID != EOPI.Properties.Settings.Default.InvalidID)
                {
                    // ページIDが一致するかを確認
                    var same = Array.Find(r, row => (in_keyPageID == row.Field<long>(Column.PageID.ToString())));
                    // Array.Find returns the first row with that PageID, or null when none
                    // matches, and then both IDs stay invalid. A null PageID in any row it
                    // examines makes Field<long> throw.
                    if (same != null)
                    {
                        orderID = same.Field<long>(Column.OrderID.ToString());
                        imageNo = same.Field<long>(Column.ImageNo.ToString());
                    }
                }
                else
                {
                    // ページIDの指定がない場合はタスクIDから取得
                    var first = r[0];
                    // Without a page, only the order of the first row is taken, and ImageNo stays
                    // InvalidID. For example, rows (order 40, image 3) and (order 40, image 4)
                    // give OrderID 40 and ImageNo InvalidID.
                    orderID = first.Field<long>(Column.OrderID.ToString());
                }
            }
            // An anonymous type is returned as dynamic, so callers reach OrderID and ImageNo by
            // name only at run time. A misspelled member fails then, not at compile time.
            return new
            {
                OrderID = orderID,
                ImageNo = imageNo,
            };
        }
        
        /// <summary>
        /// 本プリンターに印刷を要求された画像IDを印刷中にする
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象となるオーダー番号</param>
        /// <param name="in_keyImageNo">対象となる画像No</param>
        /// <param name="in_valueTaskID">印刷ジョブに対して割り当てられるタスクID</param>
        /// <param name="in_valuePageID">印刷ジョブに対して割り当てられる複数画像を纏めたページID</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int UpdateToPrinting(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyImageNo, long? in_valueTaskID, long? in_valuePageID)
        {
            // The task and page IDs come first and may be null. The order and image keys follow,
            // matching the statement's placeholders.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.UpdateToPrinting.ToString(), new object[] { in_valueTaskID, in_valuePageID, in_keyOrderID, in_keyImageNo });
            return r;
        }

        /// <summary>
        /// 指定したOrderで印刷処理が必要な画像が残っていないかを確認
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象の印刷オーダーID</param>
        /// <returns>true:残りなし false:残りあり</returns>
        public static bool IsOrderCompleted(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // Counts the order's images that still need print work, with -1 as the fallback.
            var c = in_DB.Scalar<long>(PrinterInterfaceSQL.GetProcessingImageCount.ToString(), new object[] { in_keyOrderID }, -1L);
            // Only an exact 0 means completed. The -1 fallback gives false, so a failed count
            // reads as work left. For example, 2 remaining gives false and 0 gives true.
            return (c == 0);
        }        

        /// <summary>
        /// 指定Orderのステータス更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">更新するオーダーID</param>
        /// <param name="in_valueStatus">更新するステータス</param>
        /// <param name="in_valueSubStatus">更新するサブステータス</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int UpdateOrderStatus(this DBAccessAdapter in_DB, long in_keyOrderID, EOD.OrderStat in_valueStatus, EOD.OrderSubStat? in_valueSubStatus = null)
        {
            // The values go in this order: status, sub-status, then order key. When the sub-status
            // argument is omitted, null is sent in its place.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.UpdateOrderStatus.ToString(), new object[] { in_valueStatus, in_valueSubStatus, in_keyOrderID });
            return r;
        }
        
        /// <summary>
        /// 指定したオーダーの印刷を完了した画像を完了へ更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象のオーダーID</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int CompleteImages(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // Takes only the order key. The CompleteImages statement decides which images count as
            // finished.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.CompleteImages.ToString(), new object[] { in_keyOrderID });
            return r;
        }

        #endregion

        #region プリンター処理

        /// <summary>
        /// プリンターのステータスを更新
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyPrinterID">ステータスを更新するプリンターのID</param>
        /// <param name="in_valueStatus">更新するステータス情報</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int UpdatePrinterStatus(this DBAccessAdapter in_DB, long in_keyPrinterID, long in_valueStatus)
        {
            // The status is written as a raw long, and the printer key is the second parameter.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.UpdatePrinterStatus.ToString(), new object[] { in_valueStatus, in_keyPrinterID });
            return r;
        }
        #endregion

        #region アプリ共通

        /// <summary>
        /// 指定の独自信号が送られているかを確認
        /// </summary>
        /// <returns>true:送られている false:送られていない</returns>
        public static bool IsAppUtilTriggered(this DBAccessAdapter in_DB, EOD.AppTrigger in_flag)
        {
            // Both the requested trigger and Undefined are sent as longs. The statement receives
            // five values, alternating target and Undefined and starting with the target.
            var initFlag = (long) EOD.AppTrigger.Undefined;
            var targetFlag = (long)in_flag;
            // 0 is the fallback when Scalar yields nothing.
            var r = in_DB.Scalar<long>(PrinterInterfaceSQL.IsAppUtilTriggered.ToString(), new object[] { targetFlag, initFlag, targetFlag, initFlag, targetFlag }, 0L);
            // True only when the statement returns exactly the requested trigger value. The 0
            // fallback or any other value gives false.
            return r == targetFlag;
        }

        /// <summary>
        /// 印刷を停止する旨のフラグを判定する。
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <returns>0:継続する as false  1:停止する as true</returns>
        public static bool IsPrintStopped(this DBAccessAdapter in_DB)
        {
            // Reads the AppCommunication value, with 0 as the fallback, which means not stopped.
            var r = in_DB.Scalar<long>(PrinterInterfaceSQL.GetAppUtilityValue.ToString(), new object[] { EOD.AppUtilityID.AppCommunication }, 0L);
            // The value is treated as a set of bit flags, and only the RequestStop bit matters.
            // For example, if RequestStop were 2, stored values 2, 3 and 6 would mean stop, while
            // 1 and 4 would not.
            return ((((long)r) & ((long)EOD.AppCommunication.RequestStop)) != 0);
        }

        /// <summary>
        /// アプリクレードルのI/Fが受信した事を自分の行のOrderControllerCommandに書く
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int NotifyAppComReceived(this DBAccessAdapter in_DB)
        {
            // No parameters; the statement itself decides which row it writes.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.NotifyAppComReceived.ToString(), null);
            return r;
        }

        #endregion

        #region コールバック用

        /// <summary>
        /// 指定プリンタのオーダー送信完了数を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">対象の印刷オーダーID</param>
        /// <param name="in_keyPrinterID">対象の印刷プリンタID</param>
        /// <param name="in_keyExceptOrder">外部I/Fへの登録が済んだ次の未印刷オーダーを含めるか否か</param>
        /// <returns>オーダーデータ送信完了数</returns>
        public static long GetRequestedCount(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyPrinterID, bool in_keyExceptOrder)
        {
            // 対象オーダーまでのオーダーを取得する
            var allOrders = in_DB.GetReadyOrders();
            // The position of the key order in the cut ready list. IndexOf returns -1 when the
            // order is absent.
            var endIndex = Array.IndexOf(allOrders, in_keyOrderID);
            // When in_keyExceptOrder is false, the key order itself is counted too. For example,
            // with ready list [10, 20, 30] and key 20, true takes [10] and false takes [10, 20]. A
            // key not in the list gives -1 or 0, and Take of either yields no orders.
            if(!in_keyExceptOrder) endIndex++;

            // 一覧をコンマ区切りに変換してSQLへ送信
            var inOrderID = string.Join(", ", allOrders.Take(endIndex).ToArray());

            // 外部I/F記録済の総数を返却
            var r = in_DB.Scalar<long>(PrinterInterfaceSQL.GetRequestedCount.ToString(), new object[] { in_keyPrinterID }, 0L, inOrderID);
            // The joined list, such as "10, 20", goes to Scalar as an extra argument after the
            // fallback, and the printer ID is the only positional parameter. 0 is returned when
            // Scalar yields nothing.
            return r;
        }

        /// <summary>
        /// 1画像の1プリンタにおける印刷数をインクリメント
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">オーダーID</param>
        /// <param name="in_keyImageNo">画像番号</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int CountUpPrintedNum(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyImageNo)
        {
            // The keys are the order and image only; no printer ID is passed.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.CountUpPrintedNum.ToString(), new object[] { in_keyOrderID, in_keyImageNo });
            return r;
        }

        /// <summary>
        /// 印品用のバックプリント情報取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">オーダーID</param>
        /// <param name="in_keyImageNo">画像番号</param>
        /// <returns>バックプリント情報</returns>
        public static BackPrintInfo GetBackPrintInfo(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyImageNo)
        {
            // 取得結果を確保するインスタンス
            var r = new BackPrintInfo();

            // 指定したイメージIDの画像属性情報を取得
            var c = in_DB.Query(PrinterInterfaceSQL.GetBackPrintInfo.ToString(), in_keyOrderID, in_keyImageNo);
            // With no row, the BackPrintInfo is returned as constructed, without CorrectInfo,
            // ExCorrectInfo or comments set here. Only the first row is read.
            if (0 != c.Length)
            {
                // 先頭行を読み出し
                var row = c[0];

                // バックプリント文章の取得
                var apfEnabled = row.Field<long>(Column.ApfFlag.ToString());
                // The four YMCD columns map straight onto the yellow, magenta, cyan and density
                // corrections.
                r.CorrectInfo = new CorrectionInfo
                {
                    Yellow = row.Field<long>(Column.YMCD_Y.ToString()),
                    Magenta = row.Field<long>(Column.YMCD_M.ToString()),
                    Cyan = row.Field<long>(Column.YMCD_C.ToString()),
                    Density = row.Field<long>(Column.YMCD_D.ToString()),
                };
                // Magnify is fixed at 0, and neither the Magnify nor the Scale column is read. The
                // five APF-related values are read only when ApfFlag is exactly 1. Otherwise each
                // is 0 and its column is never read, so a null there causes no error.
                r.ExCorrectInfo = new ExtendedCorrectionInfo
                {
                    Rotate = row.Field<long>(Column.Rotate.ToString()),
                    Magnify = 0,
                    Sharpness = row.Field<long>(Column.Sharpness.ToString()),
                    Brightness = row.Field<long>(Column.Brightness.ToString()),
                    Contrast = row.Field<long>(Column.Contrast.ToString()),
                    Saturation = row.Field<long>(Column.Saturation.ToString()),
                    ColorMode = row.Field<long>(Column.ColorMode.ToString()),
                    Noise = row.Field<long>(Column.Noise.ToString()),
                    FleshLevel = row.Field<long>(Column.FleshLevel.ToString()),
                    ApfMode = (apfEnabled == 1) ? row.Field<long>(Column.ApfMode.ToString()) : 0,
                    ApfLevel = (apfEnabled == 1) ? row.Field<long>(Column.ApfLevel.ToString()) : 0,
                    SmallFace = (apfEnabled == 1) ? row.Field<long>(Column.SmallFace.ToString()) : 0,
                    Whitening = (apfEnabled == 1) ? row.Field<long>(Column.Whitening.ToString()) : 0,
                    Slim = (apfEnabled == 1) ? row.Field<long>(Column.Slim.ToString()) : 0,
                };
                // The comment columns are read as strings and may be null.
                r.OrderComment = row.Field<string>(Column.OrderComment.ToString());
                r.PictureComment = row.Field<string>(Column.PictureComment.ToString());
                r.DpofComment = row.Field<string>(Column.DpofComment.ToString());
            }
            return r;
        }
        #endregion
        #endregion

        #region DPControllerCallBack用

        /// <summary>
        /// 印刷処理済みのオーダー状態一覧を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <returns>印刷処理済みのオーダー状態一覧</returns>
        public static HandledOrderInfo[] GetHandledOrders(this DBAccessAdapter in_DB)
        {
            // OrderSubStatus is read as a nullable long, and a null sub-status in this result
            // becomes the default value.
            return in_DB.Query(PrinterInterfaceSQL.GetHandledOrders.ToString(), null)
                        .Select(r => new HandledOrderInfo
                        {
                            OrderID = r.Field<long>(Column.OrderID.ToString()),
                            OrderStatus = r.Field<long>(Column.OrderStatus.ToString()),
                            OrderSubStatus = r.Field<long?>(Column.OrderSubStatus.ToString()).GetValueOrDefault(),
                        })
                        .ToArray();
        }

        /// <summary>
        /// 指定オーダーの印刷中TaskID毎の画像を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">印刷オーダー番号</param>
        /// <returns>TaskID->[ImageNo]のリスト</returns>
        public static Dictionary<long, long[]> GetPrintingTasks(this DBAccessAdapter in_DB, long in_keyOrderID)
        {
            // Each row must hold a PrinterID and a comma-separated TaskID list for the order.
            var rows = in_DB.Query(PrinterInterfaceSQL.GetPrintingTasks.ToString(), in_keyOrderID);
            // The dictionary is keyed by PrinterID and maps to the parsed task IDs. For example,
            // rows (2, "5,7") and (3, "9") give {2: [5, 7], 3: [9]}. long.Parse allows spaces
            // around a number, so "5, 7" also parses. An empty entry such as "5,,7" throws
            // FormatException, a null TaskID throws, and two rows with the same PrinterID make
            // ToDictionary throw ArgumentException.
            return rows.Select(r => new
                            {
                                PrinterID = r.Field<long>(Column.PrinterID.ToString()),
                                TaskIDs = r.Field<string>(Column.TaskID.ToString()).Split(',')
                            })
                        .ToDictionary(d => d.PrinterID, d => d.TaskIDs.Select(i => long.Parse(i)).ToArray());
        }

        /// <summary>
        /// 指定オーダー、プリンターを印刷待ち(=1)へ戻す
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyOrderID">印刷オーダー</param>
        /// <param name="in_keyPrinterID">プリンターID</param>
        /// <param name="in_keyTaskID">タスクID</param>
        /// <returns>0:成功 0以下:失敗</returns>
        public static int RevertToReady(this DBAccessAdapter in_DB, long in_keyOrderID, long in_keyPrinterID, long in_keyTaskID)
        {
            // The values go in the order order, printer, task, matching the statement's
            // placeholders.
            return in_DB.NonQuery(PrinterInterfaceSQL.RevertToReady.ToString(), new object[] { in_keyOrderID, in_keyPrinterID, in_keyTaskID });
        }

        #region プリンター操作権限制御関数

        /// <summary>
        /// 接続権限を持つプリンターモデル名の一覧を取得
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <returns>プリンターモデル名の一覧</returns>
        public static IEnumerable<string> GetConnectionPermissionModels(this DBAccessAdapter in_DB)
        {
            // The rows are fetched now, but the Select below is lazy. Each enumeration by the
            // caller reads the PrinterModelName column again from these rows.
            var device = in_DB.Query(PrinterInterfaceSQL.GetConnectionPermissionModels.ToString(), null);
            // An empty result gives an empty sequence, not null.
            return device.Select(r => r.Field<string>(Column.PrinterModelName.ToString()));
        }
        #endregion

        #region Paperプリンター残量・インク状態取得処理

        /// <summary>
        /// プリンター状態を更新する
        /// </summary>
        /// <param name="in_DB">連結済みのDB情報</param>
        /// <param name="in_keyPrinterID">プリンターID</param>
        /// <param name="in_inkState">インク状態</param>
        /// <param name="in_inkRemaining">インク残量</param>
        /// <param name="in_paperSize">用紙幅</param>
        /// <param name="in_paperRemaining">用紙残量</param>
        /// <returns>更新結果</returns>
        public static int UpdatePrinterState(this DBAccessAdapter in_DB, long in_keyPrinterID,
            IEnumerable<Tuple<long, long>> in_inkState, IEnumerable<Tuple<long, long>> in_inkRemaining,
            IEnumerable<Tuple<long, System.Windows.Size>> in_paperSize, IEnumerable<Tuple<long, long>> in_paperRemaining)
        {
            // テーブル書式へ変換
            System.Func<IEnumerable<Tuple<long, long>>, string> conv = (data) =>
                                                    string.Join(",", data.Select(i => string.Join(":", i.Item1, i.Item2)).ToArray());
            // conv turns pairs into "key:value" items joined by commas: for example, (1, 80) and
            // (2, 45) become "1:80,2:45". An empty sequence gives an empty string, and a null one
            // makes Select throw ArgumentNullException.
            var inkState = conv(in_inkState);
            var inkRemaining = conv(in_inkRemaining);
            // Only the width of each size is kept, cast to long, which cuts off the fraction
            // toward zero. For example, (0, 210.7 × 297) becomes "0:210".
            var paperSize = conv(in_paperSize.Select(i => Tuple.Create(i.Item1, (long)i.Item2.Width)));
            var paperRemaining = conv(in_paperRemaining);

            // The statement receives three positional values: the ink-remaining text, the
            // paper-size text, and the printer key last.
            var r = in_DB.NonQuery(PrinterInterfaceSQL.UpdatePrinterState.ToString(), new object[] {
                inkRemaining,
                paperSize,
                in_keyPrinterID });
            return r;
        }
        #endregion
        

        #endregion
        #endregion
    }
}
