/*
 * Declares the shared value types of the order controller: enums for information, ink, maintenance
 * and status identifiers, lock states, and paper and print settings, plus two interfaces for
 * objects backed by unmanaged memory. Many enums also define upper-case alias members that reuse
 * an existing value. Those aliases compare equal to the member they copy, and for such shared
 * values ToString may return either name.
 */
using System;

namespace PRIVARA.OrderController.SLD700
{
    public enum FirmwareVersionMatching
    {
        //  同一
        Same = 0,
        //  古い
        Old = 1,
        //  新しい
        New = 2
    }

    public enum GapValue
    {
        /// <summary>
        /// Each value is the signed offset itself, in steps of two. Casting an odd int such as 3
        /// gives an unnamed GapValue.
        /// </summary>
        Minus6 = -6,
        Minus4 = -4,
        Minus2 = -2,
        Zero = 0,
        Plus2 = 2,
        Plus4 = 4,
        Plus6 = 6
    }

    /// <summary>
    /// ON is implicitly 0, so default(Heater) is ON, not OFF.
    /// </summary>
    public enum Heater { ON, OFF }

    public interface IUnManagedAccessable
    {
        /// <summary>
        /// Reading this needs an unsafe context, and the caller receives a raw pointer with no
        /// bounds.
        /// </summary>
        unsafe void* Ptr { get; }
    }

    public interface IUnManagedSynchronizable : IUnManagedAccessable
    {
        void Synchronize();
    }


    public enum InfoID
    {
        //  プリンタ情報
        Printer = 0,

        //  ファームウェアバージョン情報
        FirmwareVersion = 1,

        //  用紙情報
        Paper = 2,
        PAPER = Paper,

        //  インクカートリッジ情報
        InkCartridge = 3,
        INK = InkCartridge,

        //  メンテナンスタンク情報
        MaintenanceTank = 4,

        //  ブザー情報
        Buzzer = 5,

        //  節電設定情報
        EnergySaving = 6,

        //  総印刷枚数
        TotalNumberPrint = 7,

        //  ギャップ情報
        Gap = 8,

        //  パック情報1
        Pack1 = 9,

        //  PF値情報
        PF = 10,

        /// <summary>
        /// Values from 100 up form a separate range from the 0 to 10 block, so range checks must
        /// treat them apart.
        /// </summary>
        PeriodNozzleCheck = 100, 

        MediaTable = 101,

        Heater = 102,

        PfEx = 103,

        GapEx = 104,

        PaperEx = 105,

        STM = 106
    }

    public enum InkID
    {
        Yellow = 0,
        LightCyan = 1,
        Cyan = 2,
        LightMagenta = 3,
        Black = 4,
        Magenta = 5,
        Reserved1 = 6,
        Reserved2 = 7,

        INK_YELLOW = Yellow,
        INK_LIGHTCYAN = LightCyan,
        INK_CYAN = Cyan,
        INK_LIGHTMAGENTA = LightMagenta,
        INK_BLACK = Black,
        INK_MAGENTA = Magenta,
        /// <summary>
        /// INK_WHITE reuses slot 6, so it is the same value as Reserved1.
        /// </summary>
        INK_WHITE = Reserved1
    }


    public enum LockState
    {
        //  ロックされていない。
        UnLocked = 0,

        //  ロックされている（自分が）。
        OwnsLocked = 1,

        //  ロックされている（自分以外から）。
        SomeoneLocked = 2,

        /// <summary>
        /// LOCKED and PROCESSING both equal SomeoneLocked (2), so a comparison cannot tell them
        /// apart.
        /// </summary>
        UNLOCKED = UnLocked,
        LOCKED = SomeoneLocked,
        PROCESSING = SomeoneLocked
    }



    /// <summary>
    /// Members are distinct bits, so they combine. For example, MaintenanceTool | Printing is 5,
    /// and None is the empty set.
    /// </summary>
    [Flags]
    public enum LockTargets
    {
        None = 0,
        MaintenanceTool = 1 << 0,
        PerformMaintenance = 1 << 1,
        Printing = 1 << 2,
        Initialize = 1 << 3,

        PRINTER_LOCK = MaintenanceTool,
        CLEANING = PerformMaintenance
    }

    public enum MaintenanceID
    {
        //  標準クリーニング
        Cleaning = 0,

        //  標準ノズルチェック
        NozzleCheck = 1,

        //  オートクリーニング
        AutoCleaning = 2,

        //  オートノズルチェック
        AutoNozzleCheck = 3,

        //  ギャップチャート
        GapPrint = 4,

        //  ファームウェアアップデート
        FirmwareUpdate = 5,

        //  ファンクションパターン
        PFPrint = 6,

        //  ファームウェアアップデート(インストーラ用)
        FirmwareUpdateForInstall = 100,

        PrintPrnFile = 101
    }

    public enum NozzleCheckResult
    {
        //  OK
        OK = 0,

        //  NG
        NG = 1,

        //  不明
        Unknown = 2
    }

    public enum OpenPrinterExFlag
    {
        /// <summary>
        /// The binary literal is 3, which sets the two low bits.
        /// </summary>
        EpsonApp = 0b_011
    }

    public enum PaperProduct
    {
        /// <summary>
        /// Negative values act as sentinels alongside real, non-negative product numbers.
        /// </summary>
        Unknown = -1,
        Current = -2
    }


    public enum PaperWidth
    {
        Empty = 0,
        /// <summary>
        /// These values are not the PaperWidthID ordinals. PaperWidth.Inch4 is 102, while
        /// PaperWidthID.Inch4 is 1, so a direct cast between the two enums picks the wrong member.
        /// </summary>
        Inch4 = 102,
        Inch5 = 127,
        Inch6 = 152,
        Inch8 = 203,
        A4 = 210
    }

    public enum PaperWidthID
    {
        /// <summary>
        /// Members are numbered implicitly from 0 to 6, so inserting one shifts every later value.
        /// Current is pinned at 255.
        /// </summary>
        Inch3Half = 0,
        Inch4,
        Inch5,
        Inch6,
        Inch8,
        A4,
        Inch8Half,
        Current = 255
    }

    public enum PeriodNozzleCheck { ON, OFF }

    public enum PrintImageSource
    {
        File = 0,
        Stream = 1,
        ChartFile = 100,

        BSTR = File
    }

    public enum PrintSettingType
    {
        EPSON = 0
    }

    public enum PrinterStatus
    {
        //  待機
        Standby = 0,

        //  印刷
        Printing = 1,

        //  エラー
        Error = 2,

        //  動作中
        Operating = 3,

        //  スリープ中
        Sleep = 4,

        //  オフライン
        Offline = 5,

        //  ビジィ
        Busy = 6,

        //  プリンタファームウェアアップデート中
        FirmUpdate = 100,

        READY = Standby,
        PRINTING = Printing,
        EVENTING = Error,
        STARTUP = Operating,
        COOLURACTIVE = Sleep,
        SLD_OFFLINE = Offline,
        /// <summary>
        /// VDEVICE_DISABLED and SLD_OFFLINE both equal Offline (5).
        /// </summary>
        VDEVICE_DISABLED = Offline,
        ACTBUSY = Busy
    }

    public enum QualityType
    {
        Draft = 1,
        Normal = 2,
        High = 3
    }

    public enum ReplyButton
    {
        /// <summary>
        /// Numbering starts at 1, so default(ReplyButton) is 0, which is not a named button.
        /// </summary>
        Button1 = 1,
        Button2 = 2,
        Button3 = 3,
        Button4 = 4,

        EVENTING_OK = Button1,
        EVENTING_YES = Button2,
        EVENTING_NO = Button3,
        EVENTING_OTHER = Button4
    }

    /// <summary>
    /// _YES and _NO alias ON (0) and OFF (1).
    /// </summary>
    public enum STM { ON, OFF, _YES = ON, _NO = OFF }

    public enum StateChangeObject
    {
        //  プリンターステータス
        PrinterStatus = 0,
        _PRINTER_STATE_INFO = PrinterStatus
    }


}
