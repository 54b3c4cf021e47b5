/*
 * Holds only nested enums: print priority, print settings, printer and order statuses, and
 * inter-application requests. DBValue itself has no fields or methods. Unless a value is given
 * explicitly, members number from 0 in declaration order, so inserting or reordering a member
 * shifts the numbers of every member after it.
 */
namespace PRIVARA.OrderController.DB {
    using System;

    public class DBValue {

        /// <summary> 印刷優先度属性クラス </summary>
        public enum Priority {
            /// <summary>
            /// None is 0, so it is the default of any Priority field.
            /// </summary>
            None,
            Priority,
            Interrupt,
        }

        /// <summary> プリント設定で決まる裏面印刷設定属性クラス </summary>
        public enum BackPrint {
            /// <summary>
            /// Undefined (0) is kept apart from None (1).
            /// </summary>
            Undefined,
            None,
            OrderID,
            ID_Idx,
            ID_File_Idx,
            ID_Idx_Color,
            All
        }

        /// <summary> プリント設定で決まる印刷ステータスの列挙クラス </summary>
        public enum PrintMethod {
            /// <summary>
            /// Auto is 0 and therefore the default.
            /// </summary>
            Auto,
            PJP,
        }

        public enum Border {
            Undefined,
            None,
            Small,
            Middle,
            Large,
            Fitin
        }

        /// <summary> プリント設定で決まるインクセーブ属性クラス </summary>
        public enum PrintQuality {
            Undefined,
            Standard,
            Quality,
            Fast
        }

        /// <summary> プリント設定で決まる印刷サービスタイプ属性クラス </summary>
        public enum TrimmingLayout {
            WholeImage,
            Fill,
            ActualSize,
        }

        /// <summary> プリント設定で決まる画像印刷方法属性クラス </summary>
        public enum ImagePrintType {
            /// <summary>
            /// Disabled is set to -1 so that Image stays 0 and Index stays 1, which makes
            /// default(ImagePrintType) Image, not Disabled.
            /// </summary>
            Disabled = -1,
            Image = 0,
            Index = 1,
        }

        /// <summary> プリント設定で決まるメニア記録方法属性クラス </summary>
        public enum MediaSaveType {
            Undefined,
            Original,
            JudgeAndOriginal
        }

        /// <summary> プリント設定で決まるインク残量判定方法属性クラス </summary>
        public enum Ink {
            /// <summary>
            /// Undefined takes 0, so the ink colours number from 1.
            /// </summary>
            Undefined,
            Yellow,
            Magenta,
            Cyan,
            Black,
            LightMagenta,
            LightCyan,
        }

        public enum MediaWritingStatus {
            Disabled,
            Before,
            Writing,
            After
        }

        /// <summary> プリンターステータス属性クラス </summary>
        public enum PrinterStat {
            Undefined,
            OffLine,
            Busy,
            Ready,
            Printing,
            EventOccurs,
            Maintaining,
        }

        /// <summary> プリンター種別属性クラス </summary>
        public enum PrinterType {
            Undefined,
            FileSave,
            KayakB,
            ClipperB,
            PIC,
        }

        /// <summary> 特殊プリンターID属性クラス </summary>
        public enum SpecialPrinterID : long {
            /// <summary> プリンターが未定の場合 </summary>
            Auto = -1,

            /// <summary> プリンターが不特定である場合 </summary>
            Indefiniteness = 0,

            /// <summary> プリンターがファイルに記録する場合 </summary>
            File = 1,
        }

        /// <summary> プリント順序決定属性クラス </summary>
        public enum PresetOrderType {
            /// <summary>
            /// Invalid is 0 and therefore the default.
            /// </summary>
            Invalid,
            Current,
            Division,
        }

        /// <summary> ステータス属性クラス </summary>
        public enum ImageStat {
            Waiting,
            Ready,
            Printing,
            Printed,
            Error,
        }

        /// <summary> 注文オーダテーブル用ステータス属性クラス </summary>
        public enum OrderStat {
            None,
            Registration,
            Hold,
            Processing,
            Printed,
            Canceled,
            Error,
        }

        /// <summary> 注文オーダサブテーブル用ステータス属性クラス </summary>
        public enum OrderSubStat {
            /// <summary>
            /// WaitingPrinter is 0 and therefore the default.
            /// </summary>
            WaitingPrinter,
            Spooling,
            Printing,
            Error,
            Suspend,
            Suspending,
            Suspended,
            Resume,
            Information,
        }

        /// <summary> アプリケーション間通信用ユーティリティID列挙クラス </summary>
        public enum AppUtilityID {
            Undefined,
            AppCommunication,
            AppTrigger,
        }

        /// <summary> アプリケーション間通信列挙クラス </summary>
        [Flags]
        public enum AppCommunication {
            /// <summary>
            /// Undefined is 0, meaning no bits are set; HasFlag(Undefined) is true for every value.
            /// </summary>
            Undefined = 0,
            RequestStart = 0x1,
            RequestStop = 0x2,
            RequestPrinting = 0x4,
            /// <summary>
            /// Accepted sits apart from the request bits, so it can be combined with them and
            /// tested on its own: RequestStart | Accepted gives 0x8001.
            /// </summary>
            Accepted = 0x8000
        }

        /// <summary> アプリケーションCUI起動設定列挙クラス </summary>
        [Flags]
        public enum AppTrigger {
            Undefined = 0,
            /// <summary>
            /// The only request bit is 0x1; another request needs the next power of two, 0x2, to
            /// stay combinable.
            /// </summary>
            RequestUpdatePrinterState = 0x1,
        }
    }
}
