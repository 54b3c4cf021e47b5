/*
 * Wraps native info structures in managed objects that keep a copy of each field and move it to
 * and from a native buffer. Each internal handle class owns one native pointer and hands it to
 * Module1.delete, either from Dispose or from its finalizer. The public Info classes read and
 * write their handle's buffer at fixed byte offsets. Reading Ptr first writes the managed fields
 * into the buffer and then returns it, so callers set properties before passing Ptr to native
 * code. After native code fills a buffer, Synchronize copies it back into the fields. InfoPack1
 * splits one combined buffer across its Paper, InkCartridge and MaintenanceTank children, and
 * InfoGap has only the writing direction.
 */
using System;
using System.Runtime.InteropServices;

//SLD700SDK

// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace
namespace PRIVARA.OrderController.SLD700
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Owns one native printer-info pointer for an InfoPrinter. The matching Info class reaches the
    /// buffer only through Ptr and never frees it itself.
    /// </summary>
    internal class PrinterInfoHandle : IDisposable {
            private unsafe PSM_INFO_PRINTER* _pInst;
            internal unsafe PSM_INFO_PRINTER* Ptr { get { return _pInst; }}
            /// <summary>
            /// Runs the disposing = false path, so a handle that was never disposed still passes
            /// its pointer to Module1.delete when it is collected.
            /// </summary>
            ~PrinterInfoHandle() {Dispose(false);}
            /// <summary>
            /// Release and ReleaseOnFinalize both pass the pointer to Module1.delete. Dispose uses
            /// ReleaseOnFinalize on the finalizer path and calls Module1.delete directly on the
            /// explicit path.
            /// </summary>
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                // Every release path below sets _pInst to null, so this early return makes a
                // repeated Dispose call do nothing.
                if (_pInst == null) return;
                // The finalizer path touches only the native pointer. No other managed object is
                // used from there.
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    _pInst = null;
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                // Once the buffer has been released, this keeps the finalizer from running
                // Dispose(false) for the same handle.
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// Mirrors the printer info struct: a 32-character UTF-16 model name followed by a 32-character
    /// UTF-16 serial number.
    /// </summary>
    public class InfoPrinter : IUnManagedSynchronizable, IDisposable {
        private string __ModelName;
        private string __SerialNumber;
        /// <summary>
        /// Readonly reference to the handle that owns the native buffer; Ptr, SynchronizeCore and
        /// Dispose all work on it.
        /// </summary>
        private readonly PrinterInfoHandle _inst;
        public String ModelName {
            get { return __ModelName; }
            private set { __ModelName = value; }
        }
        public String SerialNumber {
            get { return __SerialNumber; }
            private set { __SerialNumber = value; }
        }
        public virtual unsafe void* Ptr {
            get {
                // Pushes the managed strings into the buffer before returning it, with 32 passed
                // as the field length in characters. The serial number starts at byte 64 (32 chars
                // * 2 bytes).
                Module1.WriteString((char*)_inst.Ptr, 32, __ModelName);
                Module1.WriteString((char*)((IntPtr) _inst.Ptr + 32*2), 32, __SerialNumber);
                return _inst.Ptr;
            }
        }
        /// <summary>
        /// The IUnManagedSynchronizable entry point. Call it after a native call has written into
        /// the buffer obtained from Ptr.
        /// </summary>
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        // Each string ends at its first null character within the native field.
	        __ModelName = new string((char*)_inst.Ptr);
	        __SerialNumber = new string((char*)((IntPtr)_inst.Ptr+32*2));
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        /// <summary>
        /// Only the explicit Dispose path releases the handle. With disposing false it returns at
        /// once, because the handle has its own finalizer. The release runs in a finally block
        /// after an empty try, so a thread abort cannot interrupt it midway.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Same ownership pattern as PrinterInfoHandle, for the firmware-version struct. After an
    /// explicit Dispose the pointer is set to null.
    /// </summary>
    internal class FirmwareVersionHandle : IDisposable {
            private unsafe PSM_INFO_FIRMWAREVERSION* _pInst;
            internal unsafe PSM_INFO_FIRMWAREVERSION* Ptr { get { return _pInst; }}
            ~FirmwareVersionHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// The layout is a 32-character UTF-16 version string in bytes 0 to 63, followed by an Int32
    /// FirmwareVersionMatching code at byte 64.
    /// </summary>
    public class InfoFirmwareVersion : IUnManagedSynchronizable, IDisposable {
        private string __FirmwareVersion;
        private FirmwareVersionMatching __VersionStatus;
        private readonly FirmwareVersionHandle _inst;
        public String FirmwareVersion {
            get { return __FirmwareVersion; }
            private set { __FirmwareVersion = value; }
        }
        public FirmwareVersionMatching VersionStatus {
            get { return __VersionStatus; }
            private set { __VersionStatus = value; }
        }
        public virtual unsafe void* Ptr {
            get {
                // Writes the version string, then stores the enum as its Int32 value at byte 64,
                // before handing the buffer out.
                Module1.WriteString((char*)_inst.Ptr, 32, __FirmwareVersion);
                *(Int32*)((IntPtr) _inst.Ptr + 32*2) = (Int32)__VersionStatus;
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        __FirmwareVersion = new string((char*)_inst.Ptr);
	        // Casts the Int32 at byte 64 back to FirmwareVersionMatching. The cast does no range
	        // check, so an unknown code stays as a numeric enum value.
	        __VersionStatus = (FirmwareVersionMatching)(*(Int32*)((IntPtr)_inst.Ptr+32*2));
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    internal class PaperHandle : IDisposable {
            private unsafe PSM_INFO_PAPER* _pInst;
            internal unsafe PSM_INFO_PAPER* Ptr { get { return _pInst; }}
            /// <summary>
            /// Allocates sizeof(PSM_INFO_PAPER) bytes through Module1.@new at construction, so an
            /// InfoPaper has a buffer from the moment it exists. Dispose later passes that pointer
            /// to Module1.delete.
            /// </summary>
            internal unsafe PaperHandle() { _pInst = (PSM_INFO_PAPER*)Module1.@new((uint)sizeof(PSM_INFO_PAPER)); }
            ~PaperHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// Three Int32 fields lie back to back: paper type at byte 0, remaining amount at byte 4 and
    /// width at byte 8, 12 bytes in all. InfoPack1 relies on this size when it copies the first 12
    /// bytes of its pack into this buffer.
    /// </summary>
    public class InfoPaper : IUnManagedSynchronizable, IDisposable {
        private Int32 __PaperType = new Int32();
        private Int32 __PaperRemaining = new Int32();
        private Int32 __PaperWidth = new Int32();
        private readonly PaperHandle _inst;
        /// <summary>
        /// Creating the handle here gives Ptr and Synchronize a buffer to use straight away.
        /// </summary>
        public InfoPaper() { _inst = new PaperHandle(); }
        public Int32 PaperType {
            get { return __PaperType; }
            set { __PaperType = value; }
        }
        public Int32 PaperRemaining {
            get { return __PaperRemaining; }
            set { __PaperRemaining = value; }
        }
        public Int32 PaperWidth {
            get { return __PaperWidth; }
            set { __PaperWidth = value; }
        }
        /// <summary>
        /// Writes all three settable properties at the same offsets SynchronizeCore reads, then
        /// returns the buffer. Native code therefore sees whatever values were last assigned.
        /// </summary>
        public virtual unsafe void* Ptr {
            get {
                *(Int32*)_inst.Ptr = __PaperType;
                *(Int32*)((IntPtr) _inst.Ptr + 1*sizeof(Int32)) = __PaperRemaining;
                *(Int32*)((IntPtr) _inst.Ptr + 2*sizeof(Int32)) = __PaperWidth;
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        // Reads the three fields back from byte offsets 0, 4 and 8, overwriting any values
	        // assigned since the last Ptr read.
	        __PaperType = *(Int32*)_inst.Ptr;
	        __PaperRemaining = *(Int32*)((IntPtr)_inst.Ptr+1*sizeof(Int32));
	        __PaperWidth = *(Int32*)((IntPtr)_inst.Ptr+2*sizeof(Int32));
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    internal class InkCartridgeHandle : IDisposable {
            private unsafe PSM_INFO_INKCARTRIDGE* _pInst;
            internal unsafe PSM_INFO_INKCARTRIDGE* Ptr { get { return _pInst; }}
            /// <summary>
            /// Allocates the ink struct at construction in the same way PaperHandle does, so
            /// InfoInkCartridge always has a buffer.
            /// </summary>
            internal unsafe InkCartridgeHandle() { _pInst = (PSM_INFO_INKCARTRIDGE*)Module1.@new((uint)sizeof(PSM_INFO_INKCARTRIDGE)); }
            ~InkCartridgeHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// Keeps the ink amounts as eight Int32 values, 32 bytes in the native buffer. The array field
    /// stays null until SynchronizeCore assigns it.
    /// </summary>
    public class InfoInkCartridge : IUnManagedSynchronizable, IDisposable {
        private Int32[] __InkRemainingAmount;
        private readonly InkCartridgeHandle _inst;
        public InfoInkCartridge() { _inst = new InkCartridgeHandle(); }
        public Int32[] InkRemainingAmount {
            get { return __InkRemainingAmount; }
            private set { __InkRemainingAmount = value; }
        }
        public virtual unsafe void* Ptr {
            get {
                // Passes the current array to Module1.WriteInt32Array with a count of 8 before
                // returning the buffer.
                Module1.WriteInt32Array((Int32*)_inst.Ptr, 8, __InkRemainingAmount);
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        // Replaces the array property with eight Int32 values read from the start of the
	        // buffer.
	        __InkRemainingAmount = Module1.ReadInt32Array((Int32*)_inst.Ptr, 8);
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Same ownership pattern as the other handles, for the one-field maintenance-tank struct.
    /// </summary>
    internal class MaintenanceTankHandle : IDisposable {
            private unsafe PSM_INFO_MAINTENANCETANK* _pInst;
            internal unsafe PSM_INFO_MAINTENANCETANK* Ptr { get { return _pInst; }}
            ~MaintenanceTankHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// A single Int32 at byte 0 of its buffer, 4 bytes long. InfoPack1 fills it from the last field
    /// of the pack.
    /// </summary>
    public class InfoMaintenanceTank : IUnManagedSynchronizable, IDisposable {
        private Int32 __MaintenanceTank = new Int32();
        private readonly MaintenanceTankHandle _inst;
        public Int32 MaintenanceTank {
            get { return __MaintenanceTank; }
            private set { __MaintenanceTank = value; }
        }
        public virtual unsafe void* Ptr {
            get {
                *(Int32*)_inst.Ptr = __MaintenanceTank;
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        __MaintenanceTank = *(Int32*)_inst.Ptr;
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Owns the combined pack buffer. InfoPack1 uses it only as the source when splitting data into
    /// its three children.
    /// </summary>
    internal class Pack1Handle : IDisposable {
            private unsafe PSM_INFO_PACK1* _pInst;
            internal unsafe PSM_INFO_PACK1* Ptr { get { return _pInst; }}
            ~Pack1Handle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    public partial class InfoPack1 : IUnManagedSynchronizable, IDisposable {
        /// <summary>
        /// Each child owns a separate native buffer, and Synchronize copies a slice of the pack's
        /// buffer into each of them.
        /// </summary>
        private InfoPaper __Paper;
        private InfoInkCartridge __InkCartridge;
        private InfoMaintenanceTank __MaintenanceTank;
        private readonly Pack1Handle _inst;
        public InfoPaper Paper {
            get { return __Paper; }
            private set { __Paper = value; }
        }
        public InfoInkCartridge InkCartridge {
            get { return __InkCartridge; }
            private set { __InkCartridge = value; }
        }
        public InfoMaintenanceTank MaintenanceTank {
            get { return __MaintenanceTank; }
            private set { __MaintenanceTank = value; }
        }
        /// <summary>
        /// Splits the combined pack into its children in layout order, so the pack spans 12 Int32
        /// values. Each child's buffer comes from its Ptr getter, which first writes the child's
        /// current fields into it. The copy then replaces those bytes with the pack's bytes, and
        /// the child's Synchronize reads them into its properties. Each copy has to come before
        /// that child's Synchronize, or the child would read back its own earlier values.
        /// </summary>
        public virtual unsafe void Synchronize() {
	        // Paper takes the first 3 * 4 = 12 bytes of the pack: bytes 0 to 11.
	        Module1.memcpy_s(__Paper.Ptr, 3*sizeof(Int32), _inst.Ptr, 3*sizeof(Int32));
	        __Paper.Synchronize();
	        // The ink slice starts after the paper fields at byte 12 and runs for 8 * 4 = 32
	        // bytes, to byte 43.
	        Module1.memcpy_s(__InkCartridge.Ptr, 8*sizeof(Int32), (byte*)_inst.Ptr + 3*sizeof(Int32), 8*sizeof(Int32));
	        __InkCartridge.Synchronize();
	        // The tank value is the single Int32 at byte 12 + 32 = 44.
	        Module1.memcpy_s(__MaintenanceTank.Ptr, 1*sizeof(Int32), (byte*)_inst.Ptr + 3*sizeof(Int32) + 8*sizeof(Int32), 1*sizeof(Int32));
	        __MaintenanceTank.Synchronize();
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Same ownership pattern as the other handles, for the buzzer struct.
    /// </summary>
    internal class BuzzerHandle : IDisposable {
            private unsafe PSM_INFO_BUZZER* _pInst;
            internal unsafe PSM_INFO_BUZZER* Ptr { get { return _pInst; }}
            ~BuzzerHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// Holds one Int32 carrying a BuzzerState. The property is settable, so the object can send a
    /// new state to native code through Ptr and also report the current state after Synchronize.
    /// </summary>
    public class InfoBuzzer : IUnManagedSynchronizable, IDisposable {
        private BuzzerState __Buzzer;
        private readonly BuzzerHandle _inst;
        public BuzzerState Buzzer {
            get { return __Buzzer; }
            set { __Buzzer = value; }
        }
        /// <summary>
        /// Stores the enum as its Int32 value at byte 0 before returning the buffer.
        /// </summary>
        public virtual unsafe void* Ptr {
            get {
                *(Int32*)_inst.Ptr = (Int32)__Buzzer;
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        __Buzzer = (BuzzerState)(*(Int32*)_inst.Ptr);
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Same ownership pattern as the other handles, for the energy-saving struct.
    /// </summary>
    internal class EnergySavingHandle : IDisposable {
            private unsafe PSM_INFO_ENERGYSAVING* _pInst;
            internal unsafe PSM_INFO_ENERGYSAVING* Ptr { get { return _pInst; }}
            ~EnergySavingHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }
    /// <summary>
    /// Uses the same single-Int32 layout as InfoBuzzer, holding an EnergySavingTime value that can
    /// travel in either direction.
    /// </summary>
    public class InfoEnergySaving : IUnManagedSynchronizable, IDisposable {
        private EnergySavingTime __EnergySaving;
        private readonly EnergySavingHandle _inst;
        public EnergySavingTime EnergySaving {
            get { return __EnergySaving; }
            set { __EnergySaving = value; }
        }
        /// <summary>
        /// Stores the enum as its Int32 value at byte 0 before handing the buffer to native code.
        /// </summary>
        public virtual unsafe void* Ptr {
            get {
                *(Int32*)_inst.Ptr = (Int32)__EnergySaving;
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        __EnergySaving = (EnergySavingTime)(*(Int32*)_inst.Ptr);
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Same ownership pattern as the other handles, for the print-count struct.
    /// </summary>
    internal class TotalNumberPrintHandle : IDisposable {
            private unsafe PSM_INFO_TOTALNUMBERPRINT* _pInst;
            internal unsafe PSM_INFO_TOTALNUMBERPRINT* Ptr { get { return _pInst; }}
            ~TotalNumberPrintHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// A count that callers only read, because the setter is private. Values arrive through
    /// Synchronize, and Ptr writes back the last value read.
    /// </summary>
    public class InfoTotalNumberPrint : IUnManagedSynchronizable, IDisposable {
        private Int32 __TotalNumberPrint = new Int32();
        private readonly TotalNumberPrintHandle _inst;
        public Int32 TotalNumberPrint {
            get { return __TotalNumberPrint; }
            private set { __TotalNumberPrint = value; }
        }
        /// <summary>
        /// Pushes the current count into byte 0 before returning the buffer.
        /// </summary>
        public virtual unsafe void* Ptr {
            get {
                *(Int32*)_inst.Ptr = __TotalNumberPrint;
                return _inst.Ptr;
            }
        }
        public virtual void Synchronize() { SynchronizeCore(); }
        private unsafe void SynchronizeCore() {
	        __TotalNumberPrint = *(Int32*)_inst.Ptr;
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Same ownership pattern as the other handles, for the gap struct.
    /// </summary>
    internal class GapHandle : IDisposable {
            private unsafe PSM_INFO_GAP* _pInst;
            internal unsafe PSM_INFO_GAP* Ptr { get { return _pInst; }}
            ~GapHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }

    /// <summary>
    /// Implements IUnManagedAccessable and has no Synchronize, so data only flows from the three
    /// properties into the buffer. The layout is paper type at byte 0, QualityType at byte 4 and
    /// GapValue at byte 8, with both enums stored as Int32.
    /// </summary>
    public class InfoGap : IUnManagedAccessable, IDisposable {
        private Int32 __PaperType = new Int32();
        private QualityType __Quality;
        private GapValue __Gap;
        private readonly GapHandle _inst;
        public Int32 PaperType {
            get { return __PaperType; }
            set { __PaperType = value; }
        }
        public QualityType Quality {
            get { return __Quality; }
            set { __Quality = value; }
        }
        public GapValue Gap {
            get { return __Gap; }
            set { __Gap = value; }
        }
        /// <summary>
        /// Writes the three fields before returning the buffer, so all properties must be set
        /// before Ptr is read.
        /// </summary>
        public virtual unsafe void* Ptr {
            get {
                *(Int32*)_inst.Ptr = __PaperType;
                *(Int32*)((IntPtr) _inst.Ptr + 1*sizeof(Int32)) = (Int32)__Quality;
                *(Int32*)((IntPtr) _inst.Ptr + 2*sizeof(Int32)) = (Int32)__Gap;
                return _inst.Ptr;
            }
        }

        #region IDisposable 実装
        public void Placeholder() { }
        #endregion IDisposable 実装
        #region Dispose 実装
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
            if (!inb_disposing) {
                return;
            }
            try {
            } finally {
                _inst.Dispose();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Dispose 実装
    }

    /// <summary>
    /// Owns the PF info struct pointer with the same release pattern as the other handles.
    /// </summary>
    internal class PfInfoHandle : IDisposable {
            private unsafe PSM_INFO_PF* _pInst;
            internal unsafe PSM_INFO_PF* Ptr { get { return _pInst; }}
            ~PfInfoHandle() {Dispose(false);}
            private unsafe void Release() {          //通常routine
                Module1.delete(_pInst);
            }
            private unsafe void ReleaseOnFinalize() {          //Finalizer用
                Module1.delete(_pInst);
            }
            //Disposeメソッドの実装
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing){
                if (!inb_disposing) {
                    ReleaseOnFinalize();
                    return;
                }
                Module1.delete(_pInst);
                _pInst = null;
            }
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
    }
}
