/*
 * Copies fixed-layout native structures into managed objects by reading through raw pointers:
 * coordinate pairs, rectangles, a version string, registered-printer strings and a printer status
 * code. Each class reads its fields at fixed byte offsets from the pointer it is given. It does
 * this either in an internal constructor or in Set, so one managed object can be refilled from a
 * later native result. The four integer classes also carry op_Implicit, which passes a native
 * pointer to Get and returns that pointer. The string fields are read with the string(char*)
 * constructor, so each one ends at its first null UTF-16 character.
 */
using System;

//SLD700SDK

// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace
namespace PRIVARA.OrderController.SLD700
// ReSharper restore CheckNamespace
{
    public partial class Int32Rational {
        private Int32 __nNumerator = new Int32();
        private Int32 __nDenominator = new Int32();
        public Int32 nNumerator {
            get { return __nNumerator; }
            set { __nNumerator = value; }
        }
        public Int32 nDenominator {
            get { return __nDenominator; }
            set { __nDenominator = value; }
        }

        /// <summary>
        /// Reads two consecutive Int32 values: the numerator at byte offset 0 and the denominator
        /// at byte offset 4 (1 * sizeof(Int32)).
        /// </summary>
        internal unsafe Int32Rational(_PSMRational* in_obj) {
            __nNumerator = *(Int32*)in_obj;
            __nDenominator = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
        }

        /// <summary>
        /// Passes s to Get and returns the same pointer, so the call can sit inline wherever a
        /// native pointer argument is expected.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal unsafe _PSMRational* op_Implicit(_PSMRational* s) {
            Get(s);
            return s;
        }

        /// <summary>
        /// Refills an existing instance with the same offsets the constructor uses, so one managed
        /// object can be reused across several native calls.
        /// </summary>
        internal unsafe void Set(_PSMRational* in_obj) {
            __nNumerator = *(Int32*)in_obj;
            __nDenominator = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
        }
    }

    public partial class Int32Point {
        private Int32 __nX = new Int32();
        private Int32 __nY = new Int32();
        public Int32 nX {
            get { return __nX; }
            set { __nX = value; }
        }
        public Int32 nY {
            get { return __nY; }
            set { __nY = value; }
        }

        /// <summary>
        /// X comes from byte offset 0 and Y from byte offset 4 of the native point.
        /// </summary>
        internal unsafe Int32Point(_PSMPoint* in_obj) {
            __nX = *(Int32*)in_obj;
            __nY = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal unsafe _PSMPoint* op_Implicit(_PSMPoint* s) {
            Get(s);
            return s;
        }

        internal unsafe void Set(_PSMPoint* in_obj) {
            __nX = *(Int32*)in_obj;
            __nY = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
        }
    }

    public partial class Int32Size {
        private Int32 __nWidth = new Int32();
        private Int32 __nHeight = new Int32();
        public Int32 nWidth {
            get { return __nWidth; }
            set { __nWidth = value; }
        }
        public Int32 nHeight {
            get { return __nHeight; }
            set { __nHeight = value; }
        }

        /// <summary>
        /// Width comes from byte offset 0 and height from byte offset 4 of the native size.
        /// </summary>
        internal unsafe Int32Size(_PSMSize* in_obj) {
            __nWidth = *(Int32*)in_obj;
            __nHeight = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal unsafe _PSMSize* op_Implicit(_PSMSize* s) {
            Get(s);
            return s;
        }

        internal unsafe void Set(_PSMSize* in_obj) {
            __nWidth = *(Int32*)in_obj;
            __nHeight = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
        }
    }

    public partial class Int32Thickness {
        private Int32 __nLeft = new Int32();
        private Int32 __nTop = new Int32();
        private Int32 __nRight = new Int32();
        private Int32 __nBottom = new Int32();
        public Int32 nLeft {
            get { return __nLeft; }
            set { __nLeft = value; }
        }
        public Int32 nTop {
            get { return __nTop; }
            set { __nTop = value; }
        }
        public Int32 nRight {
            get { return __nRight; }
            set { __nRight = value; }
        }
        public Int32 nBottom {
            get { return __nBottom; }
            set { __nBottom = value; }
        }

        /// <summary>
        /// Delegates to Set, so the four-field layout is written out in one place only.
        /// </summary>
        internal unsafe Int32Thickness(_PSMRect* in_obj) { Set(in_obj); }

        [System.Runtime.CompilerServices.SpecialName]
        internal unsafe _PSMRect* op_Implicit(_PSMRect* s) {
            Get(s);
            return s;
        }

        /// <summary>
        /// Reads four consecutive Int32 values from the rectangle struct in the order left, top,
        /// right, bottom, at byte offsets 0, 4, 8 and 12.
        /// </summary>
        internal unsafe void Set(_PSMRect* in_obj) {
            __nLeft = *(Int32*)in_obj;
            __nTop = *(Int32*)((IntPtr)in_obj + 1*sizeof(Int32));
            __nRight = *(Int32*)((IntPtr)in_obj + 2*sizeof(Int32));
            __nBottom = *(Int32*)((IntPtr)in_obj + 3*sizeof(Int32));
        }
    }

    public class SdkVersionInfo {
        private String __SDKVersionInfo;
        public String SDKVersionInfo {
            get { return __SDKVersionInfo; }
            private set { __SDKVersionInfo = value; }
        }

        /// <summary>
        /// Treats the whole struct as one null-terminated UTF-16 string that starts at its first
        /// byte.
        /// </summary>
        internal unsafe SdkVersionInfo(PSM_SDKVERSIONINFO* in_obj) {
            __SDKVersionInfo = new string((char*)in_obj);
        }

        internal unsafe void Set(PSM_SDKVERSIONINFO* in_obj) {
            __SDKVersionInfo = new string((char*)in_obj);
        }
    }

    public class RegisteredPrinter {
        private String __szPrinterName;
        private String __szModelName;
        private String __szSerialNo;
        private String __szUSBID;
        public String szPrinterName {
            get { return __szPrinterName; }
            private set { __szPrinterName = value; }
        }
        public String szModelName {
            get { return __szModelName; }
            private set { __szModelName = value; }
        }
        public String szSerialNo {
            get { return __szSerialNo; }
            private set { __szSerialNo = value; }
        }
        public String szUSBID {
            get { return __szUSBID; }
            private set { __szUSBID = value; }
        }

        internal unsafe RegisteredPrinter(PSM_REGISTEREDPRINTER* in_obj) { Set(in_obj); }

        /// <summary>
        /// The struct holds four fixed-size UTF-16 character arrays back to back, and the offsets
        /// are in bytes, two per character. For example, the printer name fills 256 chars (bytes 0
        /// to 511). The model name starts at byte 512, the serial number at 512 + 64 = 576 and the
        /// USB ID at 576 + 64 = 640.
        /// </summary>
        internal unsafe void Set(PSM_REGISTEREDPRINTER* in_obj) {
            __szPrinterName = new string((char*)in_obj);
            __szModelName = new string((char*)((IntPtr)in_obj + 256*2));
            __szSerialNo = new string((char*)((IntPtr)in_obj + 256*2 + 32*2));
            __szUSBID = new string((char*)((IntPtr)in_obj + 256*2 + 32*2 + 32*2));
        }
    }

    public class PrinterStatusInfo {
        private PrinterStatus __Status;
        public PrinterStatus Status {
            get { return __Status; }
            private set { __Status = value; }
        }

        /// <summary>
        /// Casts the first Int32 of the struct straight to PrinterStatus. An enum cast does no
        /// range check, so a code with no matching member is kept as its number.
        /// </summary>
        internal unsafe PrinterStatusInfo(PSM_PRINTERSTATUS* in_obj) {
            __Status = (PrinterStatus)(*(Int32*)in_obj);
        }

        /// <summary>
        /// Gives the object a defined status before any native data has been read into it.
        /// </summary>
        public PrinterStatusInfo() {
            __Status = PrinterStatus.Standby;
        }

        internal unsafe void Set(PSM_PRINTERSTATUS* in_obj) {
            __Status = (PrinterStatus)(*(Int32*)in_obj);
        }
    }
}
