using System;
using System.Runtime.InteropServices;

using PRIVARA.OrderController.PrinterInterface.Utilities;

// 出力値が通常と逆になるためVisual Studioの説明文をもとに符号付き/符号無し記号を変更。
namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    /// <summary>
    /// Groups the native definitions into three nested classes: Define holds sizes, Struct holds
    /// marshalled layouts and Enum holds value sets. Inside Header the nested Enum class hides
    /// System.Enum, so calls to its static helpers need the System qualifier here. Every struct
    /// uses Sequential layout with default packing. Field order, field widths and the Define sizes
    /// therefore fix the byte image the native side reads. Reordering a field, or widening an sbyte
    /// to int, moves every later offset.
    /// </summary>
    internal class Header
    {
        /// <summary>
        /// Headerファイルに依存した定義
        /// </summary>
        public class Define
        {
            /// <summary>
            /// Character count for ByValTStr fields, including the terminating null. With
            /// CharSet.Unicode a field of 16 takes 32 bytes and holds at most 15 characters. Longer
            /// strings are truncated when marshalled.
            /// </summary>
            public const int PRIVARAStr15 = 16;
            /// <summary>
            /// 64 characters, so 128 bytes and 63 usable characters per field. It sizes
            /// strUsbPortName, strProductID, strPrintedImageName, strName, strModelName and
            /// strDriverName. Changing it shifts every field after them.
            /// </summary>
            public const int PRIVARAStr63 = 64;
            /// <summary>
            /// Byte length of SEMLMacAddr.btAddr, laid inline in SEMLControlPCInfo.
            /// </summary>
            public const int PRIVARA_MACADDER_LEN = 6;
            /// <summary>
            /// Length of SEMLControlPCInfo.nPrinterID: 8 uint values, 32 bytes.
            /// </summary>
            public const int PRINTER_CONNECT_MAX = 8;
            /// <summary>
            /// SEMLStatusInfo always carries exactly 32 SEMLEventInfo slots, whatever number is in
            /// use. nEventCount says how many are filled, so read only that many, and never index
            /// past 32 even if the count is larger. The Event tag's Preset uses the same count.
            /// </summary>
            public const int PRINTER_EVENT_MAX = 32;
            /// <summary>
            /// Two paper sources, matching the upper and lower roll values 0 and 1 of
            /// PRIVARAPaperSourceNo. It is also multiplied by PRIVARA_PANEL_LED_MAX to size the
            /// LED arrays: 2 × 4 = 8 entries.
            /// </summary>
            public const int PRINTER_PAPERSOURCE_MAX = 2;
            /// <summary>
            /// stInk holds 6 SEMLInkInfo entries. Each entry is 12 bytes: 4 + 4 + three one-byte
            /// fields, rounded up to a multiple of 4. That makes 72 bytes.
            /// </summary>
            public const int INK_CARTRIDGE_MAX = 6;
            /// <summary>
            /// stInkReserve adds 4 more entries, 48 bytes, placed directly after stInk. Both counts
            /// are part of the SEMLPrinterOperationInfo layout.
            /// </summary>
            public const int INK_CARTRIDGE_RESERVE = 4;
            /// <summary>
            /// Element count given to the Preset of the MagazineInfo tag: 32 SEMLMagazineInfo
            /// records of 48 bytes each.
            /// </summary>
            public const int MAGAZINE_INFO_MAX = 32;
            /// <summary>
            /// Four int parameters per event, 16 bytes inside SEMLEventInfo.
            /// </summary>
            public const int EVENT_MESSAGE_PARAM_MAX = 4;
            /// <summary>
            /// Multiplied by PRINTER_PAPERSOURCE_MAX to size both eLedPaperKind and
            /// stMediaProperty, so changing either constant resizes both arrays.
            /// </summary>
            public const int PRIVARA_PANEL_LED_MAX = 4;
            /// <summary>
            /// Four raw bytes per event, copied as a byte array in the order the native side wrote
            /// them.
            /// </summary>
            public const int FATAL_ERROR_BYTE_NUM = 4;

            #region 単位換算用定数
            /// <summary>
            /// ミリメートル単位への変換定数
            /// </summary>
            public static readonly decimal MM_UNIT = 0.1m;
            #endregion
        }

        /// <summary>
        /// Headerファイルに依存した構造体，列挙体
        /// </summary>
        public class Struct
        {
            #region 構造体定義
            /// <summary>
            /// PC情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLControlPCInfo
            {
                /// <summary>
                /// IPアドレス
                /// </summary>
                public uint nIP;
                /// <summary>
                /// MACアドレス
                /// </summary>
                public SEMLMacAddr nMACAddress;
                /// <summary>
                /// PCの接続有無
                /// </summary>
                public byte bHasControlPC;
                /// <summary>
                /// USBコネクタパス名
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strUsbPortName;
                /// <summary>
                /// プリンタID
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.PRINTER_CONNECT_MAX)]
                public uint[] nPrinterID;
            }

            /// <summary>
            /// イベント情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLEventInfo
            {
                /// <summary>
                /// イベントID
                /// </summary>
                public int eID;
                /// <summary>
                /// イベント種別
                /// </summary>
                public uint eType;
                /// <summary>
                /// 重故障エラー詳細コード
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.FATAL_ERROR_BYTE_NUM)]
                public byte[] nFatalErrorCode;
                /// <summary>
                /// 発生日時
                /// </summary>
                public long stHappenDate;
                /// <summary>
                /// メッセージ識別パラメータ
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.EVENT_MESSAGE_PARAM_MAX)]
                public int[] nMessageParam;
                /// <summary>
                /// 通知先クライアントのIPアドレス
                /// </summary>
                public uint nClientIP;
            }

            /// <summary>
            /// インク状態 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLInkInfo
            {
                /// <summary>
                /// インクID
                /// </summary>
                public int nID;
                /// <summary>
                /// Inkの状態
                /// </summary>
                public uint eInkStatus;
                /// <summary>
                /// インク色
                /// </summary>
                public sbyte eColor;
                /// <summary>
                /// 残量(%)
                /// </summary>
                public sbyte nRemain;
                /// <summary>
                /// インクカートリッジ種別 要素番号0はレギュラーを0，特殊を8としている
                /// </summary>
                public sbyte eInkCartridgeType;
            }

            /// <summary>
            /// LED対象メディア情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLLEDMediaProperty
            {
                /// <summary>
                /// LED対象ロール
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.PRINTER_PAPERSOURCE_MAX * Define.PRIVARA_PANEL_LED_MAX)]
                public SEMLMediaProperty[] stMediaProperty;
                /// <summary>
                /// 予約
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
                public byte[] reserve;
            }

            /// <summary>
            /// Mac Address
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLMacAddr
            {
                /// <summary>
                /// Reading from native memory yields exactly 6 bytes. Writing back needs a managed
                /// array of at least 6, because a shorter one makes marshalling throw.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.PRIVARA_MACADDER_LEN)]
                public byte[] btAddr;
            }

            /// <summary>
            /// マガジン情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLMagazineInfo
            {
                /// <summary>
                /// This uint takes offsets 0–3, eID 4–5 and the two sbytes 6–7, so nPaperType
                /// starts at 8 with no padding. The struct is 8 plus 10 ints, 48 bytes. Inserting
                /// or resizing a field before nPaperType brings in padding and moves every later
                /// field.
                /// </summary>
                public uint nStructureVersion;
                /// <summary>
                /// 装着ロールNo(16bit)
                /// (プリンタ機種によって定義が異なる)
                /// ユニット番号（8bit）
                /// マガジン番号
                /// </summary>
                public short eID;
                /// <summary>
                /// ロールNo
                /// </summary>
                public sbyte ePaperSourceNo;
                /// <summary>
                /// メディアの種類
                /// </summary>
                public sbyte ePaperKind;

                /// <summary>
                /// メディアの種類
                /// </summary>
                public int nPaperType;
                /// <summary>
                /// 装着されているメディアの幅[μm]
                /// </summary>
                public int nPaperWidth;
                /// <summary>
                /// 用紙残量
                /// </summary>
                public int nPaperRemain;
                /// <summary>
                /// 使用済みペーパー長[μm]
                /// </summary>
                public int nUsedPaperLength;
                /// <summary>
                /// ペーパーエンド発生時のカウンタ。(Processedの場合、印刷済み連数)
                /// </summary>
                public int nPaperEndCount;
                /// <summary>
                /// PaperRemainの初期値（用紙設定時のPaperRemainの値）
                /// </summary>
                public int nInitialPaperRemain;
                /// <summary>
                /// 装着マガジンの用紙幅最小値[μm]
                /// </summary>
                public int nPaperMinWidth;
                /// <summary>
                /// 装着マガジンの用紙幅最大値[μm]
                /// </summary>
                public int nPaperMaxWidth;
                /// <summary>
                /// 装着マガジンの用紙長最小値[μm]
                /// </summary>
                public int nPaperMinLength;
                /// <summary>
                /// 装着マガジンの用紙長最大値[μm]
                /// </summary>
                public int nPaperMaxLength;
            }

            /// <summary>
            /// 対象メディア情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLMediaProperty
            {
                /// <summary>
                /// 構造体バージョン
                /// </summary>
                public uint nStructureVersion;
                /// <summary>
                /// 用紙種別
                /// </summary>
                public sbyte ePaperKind;
                /// <summary>
                /// ローカライズ情報
                /// </summary>
                public int eLocalizeInfo;
                /// <summary>
                /// サポート情報
                /// </summary>
                public long eSupprotInfo;
                /// <summary>
                /// 予約
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
                public byte[] reserve;
            }

            /// <summary>
            /// ペーパーソース情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPaperSourceInfo
            {
                /// <summary>
                /// プリンタに装着されているロール番号
                /// </summary>
                public sbyte ePaperSourceNo;
                /// <summary>
                /// Unitの状態
                /// </summary>
                public sbyte eUnitStatus;
                /// <summary>
                /// 設定メディア情報
                /// </summary>
                public SEMLMagazineInfo stSetMagazine;
            }

            /// <summary>
            /// 印刷進捗情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPrintProgressInfo
            {
                /// <summary>
                /// 印刷ジョブID
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strProductID;
                /// <summary>
                /// 印刷中画像のファイル名
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strPrintedImageName;
                /// <summary>
                /// 受信済み画像数
                /// </summary>
                public int nReceivedImageCount;
                /// <summary>
                /// 送信済み画像数
                /// </summary>
                public int nSentImageCount;
                /// <summary>
                /// 印刷済み印刷枚数
                /// </summary>
                public int nPrintedPage;
                /// <summary>
                /// ジョブがキャンセルされたかどうかＴＲＵＥ：ジョブ実行中にキャンセルが起きた
                /// </summary>
                public byte bCanceled;
                /// <summary>
                /// ジョブが異常終了したかどうかＴＲＵＥ：ジョブ実行中に異常終了が起きた
                /// </summary>
                public byte bAbend;
                /// <summary>
                /// 部数ソートの適用枚数
                /// </summary>
                public SEMLRational stPrintCount;
                /// <summary>
                /// ペーパーソース情報
                /// </summary>
                public SEMLPaperSourceInfo stPaperSourceInfo;
            }

            /// <summary>
            /// プリンタ情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPrinterInfo
            {
                /// <summary>
                /// プリンタID
                /// </summary>
                public uint nPrinterID;
                /// <summary>
                /// プリンタの機番
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr15)]
                public string strPrinterSerial;
                /// <summary>
                /// プリンタ名(ユーザー変更可能)
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strName;
                /// <summary>
                /// 機種名
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strModelName;
                /// <summary>
                /// ドライバ名
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strDriverName;
                /// <summary>
                /// USBコネクタパス名
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Define.PRIVARAStr63)]
                public string strUsbPortName;
                /// <summary>
                /// 印刷原点＋印刷範囲
                /// </summary>
                public SEMLRect stOffsetRect;
                /// <summary>
                /// プリンタに装着可能なロール幅の最小値[μm]
                /// </summary>
                public int nPaperMinWidth;
                /// <summary>
                /// プリンタに装着可能なロール幅の最大値[μm]
                /// </summary>
                public int nPaperMaxWidth;
                /// <summary>
                /// カットシート装着可能な長さの最小値[μm]
                /// </summary>
                public int nPaperMinLength;
                /// <summary>
                /// カットシート装着可能な長さの最大値[μm]
                /// </summary>
                public int nPaperMaxLength;
                /// <summary>
                /// IPアドレス
                /// </summary>
                public uint nIP;
                /// <summary>
                /// プリンタの設置日時
                /// </summary>
                public long stInstalledDate;
                /// <summary>
                /// 予約
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
                public byte[] byReserve;
            }

            /// <summary>
            /// プリンタ固有の初期設定 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPrinterInitialSettingInfo
            {
                /// <summary>
                /// LED用媒体種リスト
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.PRINTER_PAPERSOURCE_MAX * Define.PRIVARA_PANEL_LED_MAX)]
                public int[] eLedPaperKind;
                /// <summary>
                /// 予約
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
                public byte[] reserve;
            }

            /// <summary>
            /// プリンタ動作情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPrinterOperationInfo
            {
                /// <summary>
                /// Offsets: this field takes 0–3, stInk 4–75 (6 × 12), stInkReserve 76–123 (4 ×
                /// 12), the five uint fields 124–143, the three sbytes 144–146 and byReserve
                /// 147–163, giving 164 bytes in all.
                /// </summary>
                public uint nStructureVersion;
                /// <summary>
                /// インク情報
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.INK_CARTRIDGE_MAX)]
                public SEMLInkInfo[] stInk;
                /// <summary>
                /// インク情報
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.INK_CARTRIDGE_RESERVE)]
                public SEMLInkInfo[] stInkReserve;
                /// <summary>
                /// The accumulated counters are unsigned 32-bit values. Casting one to int for
                /// arithmetic goes negative above 2147483647, so widen to long instead.
                /// </summary>
                public uint nCleaningAccumCount;
                public uint nPrintAccumCount;
                /// <summary>
                /// One used-length counter per roll, upper first, the same order as paper-source
                /// numbers 0 and 1.
                /// </summary>
                public uint nUpperRollUsedPaperLength;
                public uint nLowerRollUsedPaperLength;
                public uint eMaintenanceTankStatus;
                /// <summary>
                /// These three fields are signed bytes, ranging from -128 to 127. A native byte
                /// above 127 reads back negative.
                /// </summary>
                public sbyte nTrashBox;
                public sbyte nWasteInkTank;
                public sbyte eHeaterStatus;
                /// <summary>
                /// The three one-byte fields and these 17 bytes make 20, so the struct ends on a
                /// 4-byte boundary at 164 bytes with no tail padding. When adding a one-byte field
                /// above, shrink this array by one so the total and all offsets stay the same.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
                public byte[] byReserve;
            }

            /// <summary>
            /// プリンタオプション情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPrinterOptionInfo
            {
                /// <summary>
                /// These one-byte fields take offsets 0–4. The flags are declared as byte rather
                /// than bool because a bool field marshals as a 4-byte BOOL by default, which would
                /// shift every later offset.
                /// </summary>
                public byte eSorterType;
                public byte bUseSorter;
                public byte bHasBackPrintUnit;
                public byte bUseBackPrintUnit;
                public byte bHasMoistureControlUnit;
                /// <summary>
                /// Signed, so it can hold -1, the value PRIVARAFrontRoll_Unknown has. It sits at
                /// offset 5, and the marshaller inserts two padding bytes so that nBorderWidth
                /// starts 4-byte aligned at 8.
                /// </summary>
                public sbyte eFrontRollType;
                /// <summary>
                /// nBorderWidth takes offsets 8–11 and nBorderHeight 12–15.
                /// </summary>
                public int nBorderWidth;
                public int nBorderHeight;
                /// <summary>
                /// These 11 bytes sit at offsets 16–26. Default packing rounds the struct up to a
                /// multiple of 4, 28 bytes, so one unnamed padding byte follows.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
                public byte[] byReserve;
            }

            /// <summary>
            /// プリンタ制御情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLPrinterSettingInfo
            {
                /// <summary>
                /// Four signed one-byte fields at offsets 0–3 followed by two shorts at 4–7, giving
                /// 8 bytes with no padding. The PRIVARAQualityType values 0 to 2 fit in eQuality's
                /// sbyte.
                /// </summary>
                public sbyte eQuality;
                public sbyte eAIDMode;
                public sbyte eBuzzerMode;
                public sbyte eDoorOpenMode;
                /// <summary>
                /// Each short ranges from -32768 to 32767. Widening it to int would grow the struct
                /// to 12 bytes.
                /// </summary>
                public short nEcoSetting;
                public short nSettingMode;
            }

            /// <summary>
            /// 有理数 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLRational
            {
                /// <summary>
                /// The value is nNumerator / nDenominator; for example, 3 and 4 give 0.75.
                /// </summary>
                public int nNumerator;
                /// <summary>
                /// Nothing in this type excludes zero. Check it before dividing, because integer
                /// division by zero throws DivideByZeroException.
                /// </summary>
                public int nDenominator;
            }

            /// <summary>
            /// 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLRect
            {
                /// <summary>
                /// 左辺位置
                /// </summary>
                public int nLeft;
                /// <summary>
                /// 上辺位置
                /// </summary>
                public int nTop;
                /// <summary>
                /// 右辺位置
                /// </summary>
                public int nRight;
                /// <summary>
                /// 下辺位置
                /// </summary>
                public int nBottom;
            }

            /// <summary>
            /// レスポンス情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLReplyInfo
            {
                /// <summary>
                /// イベントID
                /// </summary>
                public int eEventID;
                /// <summary>
                /// リプレイボタンのID
                /// </summary>
                public int eReplyButtonID;
                /// <summary>
                /// 発生日時
                /// </summary>
                public long stHappenDate;
            }

            /// <summary>
            /// サイズ 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLSize
            {
                /// <summary>
                /// 横幅
                /// </summary>
                public int nWidth;
                /// <summary>
                /// 高さ
                /// </summary>
                public int nHeight;
            }

            /// <summary>
            /// ステータス情報 構造体
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            public struct SEMLStatusInfo
            {
                /// <summary>
                /// 構造体のバージョン
                /// </summary>
                public uint nStructureVersion;
                /// <summary>
                /// タイムスタンプ
                /// </summary>
                public long stTimeStamp;
                /// <summary>
                /// プリンタの状態
                /// </summary>
                public uint ePrinterStatus;
                /// <summary>
                /// 通信先クライアントのIPアドレス
                /// </summary>
                public uint nClientIP;
                /// <summary>
                /// 有効イベント数
                /// </summary>
                public uint nEventCount;
                /// <summary>
                /// イベント情報
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.PRINTER_EVENT_MAX)]
                public SEMLEventInfo[] stEvent;
                /// <summary>
                /// 印刷進捗情報
                /// </summary>
                public SEMLPrintProgressInfo stPrintProgress;
                /// <summary>
                /// PC情報
                /// </summary>
                public SEMLControlPCInfo stControlPC;
                /// <summary>
                /// プリンタ情報
                /// </summary>
                public SEMLPrinterInfo stPrinter;
                /// <summary>
                /// プリンタオプション情報
                /// </summary>
                public SEMLPrinterOptionInfo stPrinterOption;
                /// <summary>
                /// ペーパーソース情報
                /// </summary>
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = Define.PRINTER_PAPERSOURCE_MAX)]
                public SEMLPaperSourceInfo[] stPaperSource;
                /// <summary>
                /// プリンタ制御情報
                /// </summary>
                public SEMLPrinterSettingInfo stPrinterSetting;
                /// <summary>
                /// プリンタ動作情報
                /// </summary>
                public SEMLPrinterOperationInfo stPrinterOperation;
                /// <summary>
                /// 内部プリンタステータス情報
                /// </summary>
                public uint ePrinterInnerStatus;
            }
            #endregion
        }

        /// <summary>
        /// Headerファイルに依存した構造体・列挙体
        /// </summary>
        public class Enum
        {
            #region 構造体定義
            /// <summary>
            /// 完了通知イベント種別
            /// </summary>
            public enum EMLCCompleteEventType
            {
                /// <summary>
                /// Sendコマンド送信完了
                /// </summary>
                EMLCCompleteEventType_Send,
                /// <summary>
                /// 一枚印刷
                /// </summary>
                EMLCCompleteEventType_PrintedPage,
                /// <summary>
                /// 印刷ジョブ完了
                /// </summary>
                EMLCCompleteEventType_PrintedProduct,
                /// <summary>
                /// 印刷ジョブ実行完了
                /// </summary>
                EMLCCompleteEventType_PrintedTask,

                /// <summary>
                /// 一枚キャンセル
                /// </summary>
                EMLCCompleteEventType_CanceledPage,
                /// <summary>
                /// 印刷ジョブキャンセル
                /// </summary>
                EMLCCompleteEventType_CanceledProduct,
                /// <summary>
                /// 印刷ジョブ実行キャンセル
                /// </summary>
                EMLCCompleteEventType_CanceledTask,

                /// <summary>
                /// 一枚異常終了
                /// </summary>
                EMLCCompleteEventType_AbnormalTerminatedPage,
                /// <summary>
                /// 印刷ジョブ異常終了
                /// </summary>
                EMLCCompleteEventType_AbnormalTerminatedProduct,
                /// <summary>
                /// 印刷ジョブ実行異常終了
                /// </summary>
                EMLCCompleteEventType_AbnormalTerminatedTask,

                /// <summary>
                /// ソーター排紙キャンセル
                /// </summary>
                EMLCCompleteEventType_CanceledSorter
            }

            /// <summary>
            /// EMLデータ属性タグ
            /// </summary>
            public enum PRIVARADataAccessTag
            {
                /// <summary>
                /// 不明
                /// </summary>
                PRIVARATag_Unknown = 0,
                /// <summary>
                /// プリンタステータス情報
                /// </summary>
                [Preset(typeof(Struct.SEMLStatusInfo), 1, "")]
                PRIVARATag_PrinterStatus_ALL = 1000,
                /// <summary>
                /// 構造体バージョン
                /// </summary>
                [Preset(typeof(uint), 1L, "")]
                PRIVARATag_PrinterStatus_StructureVersion,
                /// <summary>
                /// タイムスタンプ
                /// </summary>
                [Preset(typeof(long), 1L, "")]
                PRIVARATag_PrinterStatus_TimeStamp,
                /// <summary>
                /// プリンタの状態
                /// </summary>
                [Preset(typeof(uint), 1L, "")]
                PRIVARATag_PrinterStatus_PrinterState,
                /// <summary>
                /// IPアドレス
                /// </summary>
                [Preset(typeof(uint), 1L, "")]
                PRIVARATag_PrinterStatus_ClientIP,
                /// <summary>
                /// 有効イベント数
                /// </summary>
                [Preset(typeof(uint), 1L, "")]
                PRIVARATag_PrinterStatus_EventCount,
                /// <summary>
                /// イベント情報
                /// </summary>
                [Preset(typeof(Struct.SEMLEventInfo), Define.PRINTER_EVENT_MAX, "")]
                PRIVARATag_PrinterStatus_Event,
                /// <summary>
                /// 印刷進捗情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPrintProgressInfo), 1, "")]
                PRIVARATag_PrinterStatus_PrintProgress,
                /// <summary>
                /// PC情報
                /// </summary>
                [Preset(typeof(Struct.SEMLControlPCInfo), 1, "")]
                PRIVARATag_PrinterStatus_ControlPC,
                /// <summary>
                /// プリンタ情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPrinterInfo), 1, "")]
                PRIVARATag_PrinterStatus_PrinterInfo,
                /// <summary>
                /// プリンタオプション情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPrinterOptionInfo), 1, "")]
                PRIVARATag_PrinterStatus_PrinterOption,
                /// <summary>
                /// ペーパーソース情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPaperSourceInfo), Define.PRINTER_PAPERSOURCE_MAX, "")]
                PRIVARATag_PrinterStatus_PaperSource,
                /// <summary>
                /// プリンタ制御情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPrinterSettingInfo), 1, "")]
                PRIVARATag_PrinterStatus_PrinterSetting,
                /// <summary>
                /// プリンタ動作情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPrinterOperationInfo), 1, "")]
                PRIVARATag_PrinterStatus_PrinterOperation,
                /// <summary>
                /// プリンタ固有の初期設定情報
                /// </summary>
                [Preset(typeof(Struct.SEMLPrinterInitialSettingInfo), 1, "")]
                PRIVARATag_PrinterStatus_PrinterInitialSetting = 1100,
                /// <summary>
                /// LED対象媒体情報
                /// </summary>
                [Preset(typeof(Struct.SEMLLEDMediaProperty), 1, "")]
                PRIVARATag_PrinterStatus_LEDMediaProperty,
                /// <summary>
                /// マガジン数
                /// </summary>
                [Preset(typeof(uint), 1, "")]
                PRIVARATag_Magazine_Count = 2000,
                /// <summary>
                /// マガジン情報
                /// </summary>
                [Preset(typeof(Struct.SEMLMagazineInfo), Define.MAGAZINE_INFO_MAX, "")]
                PRIVARATag_Magazine_MagazineInfo
            }

            /// <summary>
            /// イベントID
            /// </summary>
            public enum PRIVARAEventID
            {
                /// <summary>
                /// Only these two IDs are named. Other IDs arrive in SEMLEventInfo.eID as plain
                /// ints, and casting them here gives valid enum values that have no name.
                /// </summary>
                PRIVARAEventID_Ink_IrregularCartridge_Error = 2350,
                /// <summary>
                /// Implicitly 2351. Inserting a member above it renumbers it.
                /// </summary>
                PRIVARAEventID_UrgeReplace_RegularCartridge,
            }

            /// <summary>
            /// イベント種別
            /// </summary>
            [Flags]
            public enum PRIVARAEventType
            {
                /// <summary>
                /// 重故障
                /// </summary>
                PRIVARAEventType_FatalError = 1,
                /// <summary>
                /// 自動復帰エラー
                /// </summary>
                PRIVARAEventType_AutoRecoveryError = 2,
                /// <summary>
                /// 応答要求エラー
                /// </summary>
                PRIVARAEventType_NeedResponceError = 4,
                /// <summary>
                /// 警告
                /// </summary>
                PRIVARAEventType_Warning = 8,
                /// <summary>
                /// ソーター上部排紙中
                /// </summary>
                PRIVARAEventType_SorterUp = 16,
                /// <summary>
                /// ステータス更新通知
                /// </summary>
                PRIVARAEventType_NotifyToRequester = 32
            }

            /// <summary>
            /// フィッティング有無
            /// </summary>
            public enum PRIVARAFittingType
            {
                /// <summary>
                /// フィッティングする必要がない場合（既存）
                /// </summary>
                PRIVARAFitting_None = 0,
                /// <summary>
                /// フィッティングする場合(Within)
                /// </summary>
                PRIVARAFitting_Within,
                /// <summary>
                /// フィッティングする場合(Outside)
                /// </summary>
                PRIVARAFitting_Outside
            }


            /// <summary>
            /// 前ロール給紙
            /// </summary>
            public enum PRIVARAFrontRollType
            {
                /// <summary>
                /// With Unknown at -1, NonActive and Active take 0 and 1 by implicit increment, so
                /// keep this order.
                /// </summary>
                PRIVARAFrontRoll_Unknown = -1,
                /// <summary>
                /// 使用しない
                /// </summary>
                PRIVARAFrontRoll_NonActive,
                /// <summary>
                /// 使用する
                /// </summary>
                PRIVARAFrontRoll_Active
            }

            /// <summary>
            /// 記録対象イメージデータタイプ
            /// </summary>
            public enum PRIVARAImageDataType
            {
                /// <summary>
                /// ファイルパスが入る
                /// </summary>
                PRIVARAImageDataType_File,
                /// <summary>
                /// 共有メモリーの名前が入る
                /// </summary>
                PRIVARAImageDataType_SharedMemory,
                /// <summary>
                /// メモリ上のアドレスが入る
                /// </summary>
                PRIVARAImageDataType_AllocMemory
            }

            /// <summary>
            /// インク色
            /// </summary>
            public enum PRIVARAInkColorID
            {
                /// <summary>
                /// シアン
                /// </summary>
                PRIVARAInkColorID_Cyan = 0,
                /// <summary>
                /// マゼンタ
                /// </summary>
                PRIVARAInkColorID_Magenta,
                /// <summary>
                /// イエロー
                /// </summary>
                PRIVARAInkColorID_Yellow,
                /// <summary>
                /// ブラック
                /// </summary>
                PRIVARAInkColorID_Black,
                /// <summary>
                /// ライトブルー
                /// </summary>
                PRIVARAInkColorID_LightBlue,
                /// <summary>
                /// ライトシアン
                /// </summary>
                PRIVARAInkColorID_LightCyan,
                /// <summary>
                /// ライトマゼンタ
                /// </summary>
                PRIVARAInkColorID_LightMagenta,
            }

            /// <summary>
            /// インクの状態
            /// </summary>
            public enum PRIVARAInkState
            {
                /// <summary>
                /// 正常
                /// </summary>
                PRIVARAInkState_Normal = 0,
                /// <summary>
                /// インクエンド(警告)
                /// </summary>
                PRIVARAInkState_InkLow,
                /// <summary>
                /// インクエンド(停止)
                /// </summary>
                PRIVARAInkState_InkEnd,
                /// <summary>
                /// 未装着
                /// </summary>
                PRIVARAInkState_NotExists
            }

            /// <summary>
            /// 不純正カートリッジを装着したインク色
            /// </summary>
            [Flags]
            public enum PRIVARAIrregularInkColor
            {
                /// <summary>
                /// なし
                /// </summary>
                PRIVARAIrregularInkColor_None = 0,
                /// <summary>
                /// シアン
                /// </summary>
                PRIVARAIrregularInkColor_Cyan = 1,
                /// <summary>
                /// マゼンタ
                /// </summary>
                PRIVARAIrregularInkColor_Magenta = 2,
                /// <summary>
                /// イエロー
                /// </summary>
                PRIVARAIrregularInkColor_Yellow = 4,
                /// <summary>
                /// ブラック
                /// </summary>
                PRIVARAIrregularInkColor_Black = 8,
                /// <summary>
                /// ライトシアン
                /// </summary>
                PRIVARAIrregularInkColor_LightCyan = 16,
                /// <summary>
                /// ライトマゼンタ
                /// </summary>
                PRIVARAIrregularInkColor_LightMagenta = 32
            }

            /// <summary>
            /// マガジンID
            /// </summary>
            public enum PRIVARAMagazineID
            {
                /// <summary>
                /// 不明
                /// </summary>
                PRIVARAMagazine_Unknown = -1,
                /// <summary>
                /// 自動選択
                /// </summary>
                PRIVARAMagazine_Auto = 0
            }

            /// <summary>
            /// サポートしている媒体
            /// </summary>
            [Flags]
            public enum PRIVARAMediaSupport : long
            {
                /// <summary>
                /// 通常品質
                /// </summary>
                PRIVARAMediaSupport_NormalQuality = 0x00000001,
                /// <summary>
                /// 高品質
                /// </summary>
                PRIVARAMediaSupport_HighQuality = 0x00000002,
                /// <summary>
                /// 高速印刷
                /// </summary>
                PRIVARAMediaSupport_NEXT_QUALITY = 0x00000004,
                // 新規項目を追加する場合は、値が重複しないよう、1,2,4,8,16,32,64,...と
                // 2のべき乗で増やしていくこと
                /// <summary>
                /// 裏印刷
                /// </summary>
                PRIVARAMediaSupport_BackPrint = 0x100000000,
            }

            /// <summary>
            /// 用紙種別
            /// </summary>
            public enum PRIVARAPaperKind
            {
                /// <summary>
                /// 不明
                /// </summary>
                PRIVARAPaperKind_Unknown = -2
            }

            /// <summary>
            /// ペーパーソース番号
            /// </summary>
            public enum PRIVARAPaperSourceNo
            {
                /// <summary>
                /// 上ロール
                /// </summary>
                PRIVARAPaperSource_UpperRoll = 0,
                /// <summary>
                /// 下ロール
                /// </summary>
                PRIVARAPaperSource_LowerRoll = 1,
                /// <summary>
                /// 指定しない
                /// </summary>
                PRIVARAPaperSource_Auto = 127
            }

            /// <summary>
            /// サポートしている用紙種別
            /// </summary>
            [Flags]
            public enum PRIVARAPaperType
            {
                /// <summary>
                /// FF対応インクジェット
                /// </summary>
                PRIVARAPaperType_FFInkjet = 0x0000
            }

            /// <summary>
            /// プリンタ状態
            /// </summary>
            [Flags]
            public enum PRIVARAPrinterState : uint
            {
                /// <summary>
                /// オフライン
                /// </summary>
                PRIVARAPrinterState_OffLine = 0,
                /// <summary>
                /// プリンタ開始/終了コマンド完了待ち
                /// </summary>
                PRIVARAPrinterState_WaitingStartWork = 1,
                /// <summary>
                /// プリンタ開始中
                /// </summary>
                PRIVARAPrinterState_StartingWork = 2,
                /// <summary>
                /// プリンタ終了中
                /// </summary>
                PRIVARAPrinterState_ClosingWork = 4,
                /// <summary>
                /// 印刷可能
                /// </summary>
                PRIVARAPrinterState_Printable = 16,
                /// <summary>
                /// 通信中
                /// </summary>
                PRIVARAPrinterState_ReceivingData = 32,
                /// <summary>
                /// プリンタ処理中
                /// </summary>
                PRIVARAPrinterState_Printing = 64,
                /// <summary>
                /// 緊急排紙中
                /// </summary>
                PRIVARAPrinterState_ForcePrinting = 128,
                /// <summary>
                /// PCからの停止要求
                /// 次の紙搬送を一時停止
                /// 手差しの場合は用紙の先端を正確に読み込めない可能性があるので次回印刷開始時はQC調整からになる
                /// </summary>
                PRIVARAPrinterState_Pausing = 256,

                /// <summary>
                /// メンテナンスの処理中
                /// </summary>
                PRIVARAPrinterState_Maintaining = 1073741824,

                /// <summary>
                /// イベント発生中
                /// </summary>
                PRIVARAPrinterState_EventOccurs = 2147483648
            }

            /// <summary>
            /// Plain values 0, 1 and 2, not bits. A zero-initialised field reads as ServerSetting.
            /// PRIVARAMediaSupport uses 1 and 2 as bit flags for normal and high quality, so the
            /// two enums cannot be cast into each other.
            /// </summary>
            public enum PRIVARAQualityType
            {
                /// <summary>
                /// サーバ側設定
                /// </summary>
                PRIVARAQuality_ServerSetting = 0,
                /// <summary>
                /// 通常
                /// </summary>
                PRIVARAQuality_Normal = 1,
                /// <summary>
                /// 高品質
                /// </summary>
                PRIVARAQuality_HighQuality = 2
            }

            /// <summary>
            /// 回転方向
            /// </summary>
            public enum PRIVARARotateType
            {
                /// <summary>
                /// 自動
                /// </summary>
                PRIVARARotate_Auto = -1,
                /// <summary>
                /// 回転しない
                /// </summary>
                PRIVARARotate_0degree = 0,
                /// <summary>
                /// 90度回転
                /// </summary>
                PRIVARARotate_90degrees = 90
            }

            /// <summary>
            /// ストレージマネージャから返される結果
            /// </summary>
            public enum PRIVARA_ERROR
            {
                /// <summary>
                /// default(PRIVARA_ERROR) is EMLERROR_NO_ERROR, so an unassigned result variable
                /// reads as success.
                /// </summary>
                EMLERROR_NO_ERROR = 0,
                /// <summary>
                /// An enum accepts any int, so a native result other than these two converts
                /// without error and matches neither name. Handle unnamed values explicitly.
                /// </summary>
                EMLERROR_CPS_REQUEST_INCOMPLETE = -2003
            }
            #endregion
        }
    }
}
