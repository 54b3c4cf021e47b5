/*
 * Defines the abstract contract that each printer back end implements, together with the value
 * types it uses to describe printers, paper, supplies, print progress and errors. Most members are
 * abstract and return int status codes that are compared against Error.NoError. Initialize
 * receives three callbacks through which an implementation reports page progress, status changes
 * and errors. Two virtual methods are built only from the abstract ones: GetConnectedPrinterModels
 * turns the connected-printer list into distinct model entries, and GetPrinterSystemInfo calls
 * five getters in a fixed order and keeps a result only if every one of them succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Printers
{
    /// <summary>
    /// プリンター抽象クラス
    /// </summary>
    internal abstract class Printer
    {
        /// <summary>プリンター種別</summary>
        public enum Type
        {
            /// <summary>不明</summary>
            Undefined = 0,
            /// <summary>ファイル保存</summary>
            FileSave,
            /// <summary>KayakB</summary>
            KayakB,
            /// <summary>ClipperB</summary>
            ClipperB,
            /// <summary>PIC</summary>
            PIC
        }
        /// <summary>プリンター接続情報構造体</summary>
        public struct ConnectionInfo
        {
            /// <summary>プリンター ID</summary>
            public long ID;
            /// <summary>プリンター名称</summary>
            public string Name;
            /// <summary>プリンター種別</summary>
            public Type Type;
        }

        /// <summary>状態</summary>
        public enum Status
        {
            /// <summary>不明</summary>
            Unknown = 0,
            /// <summary>オフライン</summary>
            OffLine,
            /// <summary>状態取得不能</summary>
            Busy,
            /// <summary>印刷待ち</summary>
            Ready,
            /// <summary>印刷中</summary>
            Printing,
            /// <summary>停止中</summary>
            EventOccurs,
            /// <summary>メンテナンス中</summary>
            Maintaining
        }

        /// <summary>機能種別</summary>
        [Flags]
        public enum Features
        {
            /// <summary>標準</summary>
            Standard = 0,
            /// <summary>用紙の有無を検出しない</summary>
            PaperUndetectable = 0x0001,
            /// <summary>ビットマップ印刷サポート</summary>
            BitmapPrint = 0x0010,
            /// <summary>ビットマップを自動拡張して印刷</summary>
            BitmapPrintAutoExpand = 0x0020,
            /// <summary>左から右に印刷可能</summary>
            PrintLeftToRight = 0x0040
        }

        /// <summary>プリンター名情報構造体</summary>
        public struct PrinterInfo
        {
            /// <summary>プリンター ID</summary>
            public long ID;
            /// <summary>プリンター名</summary>
            public string Name;
            /// <summary>モデル名</summary>
            public string ModelName;
            /// <summary>プリンター種別</summary>
            public Type Type;
            /// <summary>機能種別</summary>
            public Features Features;
            /// <summary>給紙長制限</summary>
            public Tuple<long, long> LengthRange;
        }

        /// <summary>
        /// Snapshot of one printer that GetPrinterSystemInfo fills in, one field per getter call.
        /// </summary>
        public struct PrinterSystemInfo
        {
            /// <summary>
            /// Filled by GetPrinterStatus.
            /// </summary>
            public Status Status;
            /// <summary>
            /// Filled by GetPrinterInfo.
            /// </summary>
            public PrinterInfo Printer;
            /// <summary>
            /// Filled by GetPaperInfo, with one entry per surface.
            /// </summary>
            public PaperInfo[] Paper;
            /// <summary>
            /// Filled by GetPrintInfo.
            /// </summary>
            public PrintInfo Print;
            /// <summary>
            /// Filled by GetSupportedInfo.
            /// </summary>
            public SupportedInfo[] Supported;
        }
        /// <summary>
        /// Loaded paper for one surface, identified by both an application-side ID and a
        /// system-side ID.
        /// </summary>
        public struct PaperInfo
        {
            /// <summary>
            /// アプリケーションサーフェス ID
            /// </summary>
            public long AppSurface;
            /// <summary>
            /// システムサーフェス ID
            /// </summary>
            public long SysSurface;
            /// <summary>
            /// 給紙量
            /// </summary>
            public Size Loaded;
            /// <summary>
            /// 残数
            /// </summary>
            public long Remaining;
        }
        /// <summary>
        /// Print counters reported by GetPrintInfo.
        /// </summary>
        public struct PrintInfo
        {
            /// <summary>
            /// アプリケーションが発行した印刷枚数
            /// </summary>
            public long ReceivedCount;
            /// <summary>
            /// このアプリケーションと 既に動作している他のアプリケーションが発行した印刷枚数
            /// </summary>
            public long ReceivedCountFromOtherClients;
        }
        /// <summary>
        /// Capabilities of one surface: the allowed quality flags, back printing and its display
        /// name.
        /// </summary>
        public struct SupportedInfo
        {
            /// <summary>
            /// アプリケーションサーフェス ID
            /// </summary>
            public long AppSurface;
            /// <summary>
            /// システムサーフェス ID
            /// </summary>
            public long SysSurface;
            /// <summary>
            /// 印刷品質
            /// </summary>
            public PrintQualities Qualities;
            /// <summary>
            /// 表裏印刷/割り付け
            /// </summary>
            public bool BackPrint;
            /// <summary>
            /// サーフェス名
            /// </summary>
            public string SurfaceName;
        }
        /// <summary>印刷品質</summary>
        [Flags]
        public enum PrintQualities
        {
            /// <summary>未定義</summary>
            Undefined = 0,
            /// <summary>標準</summary>
            Normal = 1,
            /// <summary>高品位</summary>
            High = 2,
            /// <summary>低品位</summary>
            Low = 4
        };

        /// <summary>
        /// Consumable state returned by GetSupplyInfo. GetPrinterSystemInfo does not collect it.
        /// </summary>
        public struct SupplyInfo
        {
            /// <summary>
            /// One entry per cartridge.
            /// </summary>
            public IEnumerable<InkCartridge> Ink;
            /// <summary>
            /// Uses the same PaperInfo shape that GetPaperInfo returns.
            /// </summary>
            public IEnumerable<PaperInfo> Paper;
        }

        /// <summary>
        /// State of a single ink cartridge.
        /// </summary>
        public struct InkCartridge
        {
            /// <summary>
            /// Undefined (0) when the colour is not set.
            /// </summary>
            public InkColor Color;
            /// <summary>
            /// Unknown (0) when the state is not set.
            /// </summary>
            public InkState State;
            /// <summary>
            /// Remaining amount, in whatever unit the implementation reports.
            /// </summary>
            public long Remaining;
        }

        /// <summary>インク色</summary>
        public enum InkColor
        {
            /// <summary>定義無し</summary>
            Undefined = 0,
            /// <summary>イエロー</summary>
            Yellow,
            /// <summary>マゼンタ</summary>
            Magenta,
            /// <summary>シアン</summary>
            Cyan,
            /// <summary>ブラック</summary>
            Black,
            /// <summary>ライトマゼンタ</summary>
            LightMagenta,
            /// <summary>ライトシアン</summary>
            LightCyan
        }

        /// <summary>インク状態</summary>
        public enum InkState
        {
            /// <summary>不明</summary>
            Unknown = 0,
            /// <summary>問題なし(100%以上)</summary>
            Normal,
            /// <summary>残量僅か(100%未満)</summary>
            Low,
            /// <summary>交換の必要あり(0%)</summary>
            End,
            /// <summary>インク無し</summary>
            NotExists
        }

        /// <summary>印刷進行度</summary>
        public enum Progress
        {
            /// <summary>不明</summary>
            Unknown = 0,
            /// <summary>プリンタードライバーへのデータ送信終了</summary>
            SentPage,
            /// <summary>
            /// Declared between SentPage and PrintedPage, so its value is 2.
            /// </summary>
            PrintedRepeatPage,
            /// <summary>印刷終了</summary>
            PrintedPage,
            /// <summary>
            /// Declared after PrintedPage, so its value is 4.
            /// </summary>
            PrintedTask,
            /// <summary>キャンセル／ページ</summary>
            CanceledPage,
            /// <summary>キャンセル／タスク</summary>
            CanceledTask,
            /// <summary>お客様の中止操作／ページ</summary>
            AbortPage,
            /// <summary>お客様の中止操作／タスク</summary>
            AbortTask,
            /// <summary>プリンター操作による中断／ページ</summary>
            SuspendedPage,
            /// <summary>プリンター操作による中断／タスク</summary>
            SuspendedTask
        };

        /// <summary>
        /// Callback passed to Initialize. Its task and page parameters match the IDs that BeginTask
        /// and Print return.
        /// </summary>
        public delegate void ProgressDelegate(long in_printerID, long in_taskID, long in_pageID, Progress in_Progress);
        /// <summary>
        /// Callback passed to Initialize that receives both the new status and the previous status.
        /// </summary>
        public delegate void StateChangeDelegate(long in_printerID, Status in_newStatus, Status in_oldStatus);
        /// <summary>
        /// Callback passed to Initialize. in_isOccurring tells the receiver whether the described
        /// error is occurring.
        /// </summary>
        public delegate void ErrorNotifyDelegate(long in_printerID, string in_printerName, ErrorInfo in_info, bool in_isOccurring);

        /// <summary>
        /// Severity of an error. The values count up from 0, so ThirdPartyInkAttention is 7.
        /// </summary>
        public enum ErrorLevel
        {
            /// <summary>
            /// Lowest severity, value 0.
            /// </summary>
            Information = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            Attention,
            /// <summary>
            /// Value 2.
            /// </summary>
            Error,
            /// <summary>
            /// Value 3. ErrorInfo.FatalErrorCode holds the codes that go with this level.
            /// </summary>
            FatalError,
            /// <summary>
            /// Value 4, the first of three third-party ink error levels.
            /// </summary>
            ThirdPartyInkError1,
            /// <summary>
            /// Value 5.
            /// </summary>
            ThirdPartyInkError2,
            /// <summary>
            /// Value 6.
            /// </summary>
            ThirdPartyInkError3,
            /// <summary>
            /// Value 7.
            /// </summary>
            ThirdPartyInkAttention,
        }

        /// <summary>
        /// Action attached to each button offered in ErrorInfo.Button.
        /// </summary>
        public enum ErrorReplyAction
        {
            /// <summary>
            /// Value 0, the default action.
            /// </summary>
            Normal = 0,
            /// <summary>
            /// Value 1.
            /// </summary>
            HoldMessage = 1,
        }

        /// <summary>
        /// Error notification passed to ErrorNotifyDelegate.
        /// </summary>
        public struct ErrorInfo
        {
            /// <summary>
            /// ErrorID, ErrorSubID and Occurred are repeated in ErrorReplyInfo, so a reply can be
            /// matched to this error.
            /// </summary>
            public long ErrorID;
            /// <summary>
            /// Secondary identifier, used together with ErrorID.
            /// </summary>
            public long ErrorSubID;
            /// <summary>
            /// Time the error occurred, carried back unchanged in ErrorReplyInfo.Occurred.
            /// </summary>
            public DateTime Occurred;
            /// <summary>
            /// Severity of the error, from ErrorLevel.
            /// </summary>
            public ErrorLevel ErrorLevel;
            /// <summary>
            /// Primary code string for the error.
            /// </summary>
            public string ErrorCode;
            /// <summary>
            /// Secondary code string for the error.
            /// </summary>
            public string ErrorSubCode;
            /// <summary>
            /// Sequence of codes that go with FatalError-level notifications.
            /// </summary>
            public IEnumerable<string> FatalErrorCode;
            /// <summary>
            /// Message text given as a sequence of strings.
            /// </summary>
            public IEnumerable<string> Message;
            /// <summary>
            /// Sequence of strings for the third-party cartridges involved.
            /// </summary>
            public IEnumerable<string> ThirdPartyCartridge;
            /// <summary>
            /// Each button is a tuple of label, action and an int value.
            /// </summary>
            public IEnumerable<Tuple<string, ErrorReplyAction, int>> Button;
            /// <summary>
            /// Int value that marks which button has focus.
            /// </summary>
            public int ButtonFocus;
            /// <summary>
            /// Free-form extra data. ErrorReplyInfo has an Option field of the same type.
            /// </summary>
            public string Option;
        }

        /// <summary>
        /// Answer to an ErrorInfo, sent back through ErrorReply.
        /// </summary>
        public struct ErrorReplyInfo
        {
            /// <summary>
            /// Copied from ErrorInfo.ErrorID of the error being answered.
            /// </summary>
            public long ErrorID;
            /// <summary>
            /// Copied from ErrorInfo.ErrorSubID.
            /// </summary>
            public long ErrorSubID;
            /// <summary>
            /// Copied from ErrorInfo.Occurred.
            /// </summary>
            public DateTime Occurred;
            /// <summary>
            /// The button the user chose.
            /// </summary>
            public int Button;
            /// <summary>
            /// Extra data that goes with the reply.
            /// </summary>
            public string Option;
        }

        /// <summary>
        /// Must hand over the three callbacks and the printers to connect. Implementations report
        /// progress, status changes and errors through these callbacks.
        /// </summary>
        public abstract int Initialize(ProgressDelegate in_Progress, StateChangeDelegate in_StateChange, ErrorNotifyDelegate in_ErrorNotify, IEnumerable<ConnectionInfo> in_connectPrinters);
        /// <summary>
        /// Abstract counterpart to Initialize. Returns a status code.
        /// </summary>
        public abstract int Finalize();
        /// <summary><para>前回 GetConnectedPrinters を呼び出した後にプリンター接続状態が変化しているかどうか調べる方法がないため、</para><para>新規に判定した情報（プリンター名のみで判定）と前回の判定情報を比較し、プリンターが増減しているかどうか調べるように</para><para>処理できる必要がある</para></summary>
        public abstract int GetConnectedPrinters(out PrinterInfo[] out_PrinterInfo, IEnumerable<string> in_connectionPermissionModels);
        /// <summary>
        /// The default implementation relies only on GetConnectedPrinters. Subclasses may override
        /// it.
        /// </summary>
        public virtual int GetConnectedPrinterModels(out IEnumerable<ConnectionInfo> out_printerModels)
        {
            // Passes null for the permission model list and uses every printer that is returned.
            var r = GetConnectedPrinters(out var p, null);
            // Copies only ModelName and Type, so ID stays 0 in every entry. Distinct then uses
            // struct equality over all fields: for example, two printers of the same model and
            // type collapse into one entry. The result is sorted by name.
            out_printerModels = p.Select(i => new ConnectionInfo { Name = i.ModelName, Type = i.Type }).Distinct().OrderBy(i => i.Name).ToArray();
            // Returns the status code from GetConnectedPrinters unchanged.
            return r;
        }
        /// <summary>
        /// Status of one printer, as a Status value.
        /// </summary>
        public abstract int GetPrinterStatus(long in_printerID, out Status out_status);
        /// <summary>
        /// Returns the PrinterInfo described above for one printer.
        /// </summary>
        public abstract int GetPrinterInfo(long in_printerID, out PrinterInfo out_PrinterInfo);
        /// <summary>
        /// Returns one PaperInfo per surface.
        /// </summary>
        public abstract int GetPaperInfo(long in_printerID, out PaperInfo[] out_PaperInfo);
        /// <summary>
        /// Returns the print counters for one printer.
        /// </summary>
        public abstract int GetPrintInfo(long in_printerID, out PrintInfo out_PrintInfo);
        /// <summary>
        /// Returns one SupportedInfo per surface.
        /// </summary>
        public abstract int GetSupportedInfo(long in_printerID, out SupportedInfo[] out_SupportedInfo);
        /// <summary>
        /// Returns ink and paper supply data.
        /// </summary>
        public abstract int GetSupplyInfo(long in_printerID, out SupplyInfo out_SupplyInfo);
        /// <summary>
        /// Gathers status, printer info, paper, print counts and supported surfaces into one
        /// struct. It stops at the first call that does not return Error.NoError.
        /// </summary>
        public virtual int GetPrinterSystemInfo(long in_printerID, out PrinterSystemInfo out_SystemInfo)
        {
            // Starts from default so that the out parameter is assigned before its fields are
            // passed as out arguments.
            out_SystemInfo = default(PrinterSystemInfo);
            // Each getter writes directly into one field of the result.
            var r = GetPrinterStatus(in_printerID, out out_SystemInfo.Status);
            // Each later call runs only if every earlier call succeeded.
            if (r == (int)Error.NoError)
            {
                r = GetPrinterInfo(in_printerID, out out_SystemInfo.Printer);
            }
            if (r == (int)Error.NoError)
            {
                r = GetPaperInfo(in_printerID, out out_SystemInfo.Paper);
            }
            if (r == (int)Error.NoError)
            {
                r = GetPrintInfo(in_printerID, out out_SystemInfo.Print);
            }
            if (r == (int)Error.NoError)
            {
                r = GetSupportedInfo(in_printerID, out out_SystemInfo.Supported);
            }
            // On any failure, the partly filled result is thrown away.
            if (r != (int)Error.NoError)
            {
                // The caller therefore gets either a complete snapshot or all default values.
                out_SystemInfo = default(PrinterSystemInfo);
            }
            // Returns the first failing code, or Error.NoError if every call succeeded.
            return r;
        }
        /// <summary>
        /// Looks up a profile path that depends on both the printer and the print parameters.
        /// </summary>
        public abstract int GetProfilePath(long in_printerID, PrintParameter in_Param, out string out_profilePath);
        /// <summary>
        /// Takes only a printer ID, with no task.
        /// </summary>
        public abstract int ClosePrinter(long in_printerID);
        /// <summary>
        /// Returns a task ID. EndTask, PrintCancel, PrintSuspend and Print all take a task ID.
        /// </summary>
        public abstract int BeginTask(long in_printerID, out long out_taskID);
        /// <summary>
        /// Counterpart to BeginTask for the same printer and task.
        /// </summary>
        public abstract int EndTask(long in_printerID, long in_taskID);
        /// <summary>印刷キャンセル</summary>
        /// <param name="in_printerID">プリンター ID</param>
        /// <param name="in_taskID">タスク ID</param>
        /// <returns>ステータス</returns>
        public abstract int PrintCancel(long in_printerID, long in_taskID);
        /// <summary>印刷中断</summary>
        /// <param name="in_printerID">プリンター ID</param>
        /// <param name="in_taskID">タスク ID</param>
        /// <returns>ステータス</returns>
        public abstract int PrintSuspend(long in_printerID, long in_taskID);
        /// <summary>
        /// Prints within a task and returns a page ID. ProgressDelegate reports progress by task ID
        /// and page ID.
        /// </summary>
        public abstract int Print(long in_printerID, long in_taskID, PrintParameter in_Param, out long out_pageID);
        /// <summary>プリンタ状態がビジー、プリンタ切/イベント発生/メンテナンス中か判定する</summary>
        /// <param name="in_printerID">プリンター ID</param>
        /// <returns>判定結果</returns>
        public abstract bool IsUnavailable(long in_printerID);
        /// <summary>
        /// Returns a bool rather than a status code.
        /// </summary>
        public abstract bool IsBusy(long in_printerID);
        /// <summary>
        /// Sends an ErrorReplyInfo that answers an earlier ErrorInfo.
        /// </summary>
        public abstract int ErrorReply(long in_printerID, ErrorReplyInfo in_info);
        /// <summary>
        /// Generic operation call. The arguments and return values are untyped objects whose
        /// meaning depends on in_operation.
        /// </summary>
        public abstract int Operate(long in_printerID, OperationType in_operation, IEnumerable<object> in_args, out IEnumerable<object> out_retValues);
    }
}
