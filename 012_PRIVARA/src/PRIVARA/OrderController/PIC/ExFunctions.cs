/*
 * Reports which optional driver functions a printer offers. ExFunctionTable copies the driver's
 * PIC_EXFUNCPTR_PRINTERSPECIFIESW table into memory from Module1.@new and frees it with
 * Module1.delete on Dispose. ExFunctions holds one such table and exposes an Is…Supported property
 * for each of a set of its function-pointer entries; each property is true only when the table
 * exists and that entry is nonzero. The properties only test pointers and never call through them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// PIC_EXFUNCPTR_PRINTERSPECIFIESW構造体へのラッパー
    /// </summary>
    internal class ExFunctionTable : IDisposable 
    {
        /// <summary>
        /// Owned copy of the table; null when no table was given or after Dispose(true).
        /// </summary>
        private unsafe PIC_EXFUNCPTR_PRINTERSPECIFIESW* _pInst;

        /// <summary>
        /// Keeps its own copy of the driver's table at in_pTable; no table gives a null Ptr.
        /// </summary>
        internal unsafe ExFunctionTable(nint in_pTable)
        {
            // When the address is zero the field stays null, and every support check in
            // ExFunctions then returns false.
            if (in_pTable != 0)
            {
                // Allocates exactly one struct's worth of bytes and copies the whole struct by
                // value. The function-pointer entries are copied but not the functions they point
                // to, and later changes to the driver's table are not seen here.
                _pInst = (PIC_EXFUNCPTR_PRINTERSPECIFIESW*)Module1.@new((uint)sizeof(PIC_EXFUNCPTR_PRINTERSPECIFIESW));
                *_pInst = *(PIC_EXFUNCPTR_PRINTERSPECIFIESW*)in_pTable;
            }
        }

        #pragma warning disable 0169

        /// <summary>
        /// Callers get the owned copy itself, not a further copy, so a pointer read from here must
        /// not be used after Dispose.
        /// </summary>
        internal unsafe PIC_EXFUNCPTR_PRINTERSPECIFIESW* Ptr
        {
            get { return _pInst; }
        }

        #pragma warning restore 0169

        unsafe private void Release()
        {
            // Released with delete rather than FreeSdkMemory, so the allocation must come from the
            // matching allocator.
            Module1.delete((void*)_pInst);
        }

        [HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing true the block is freed and the field cleared, so Ptr reads null
            // afterwards. The false branch goes through Release, which frees the block but leaves
            // the field set.
            if (disposing)
            {
                Module1.delete((void*)_pInst);
                _pInst = null;
            }
            else
            {
                Release();
            }    
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since the native block has
            // already been freed.
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// PIC_EXFUNCPTR_PRINTERSPECIFIESW構造体へのラッパー
    /// </summary>
    public partial class ExFunctions : IDisposable
    {
        /// <summary>
        /// Readonly, so the wrapper keeps the same table object for its whole life; disposing
        /// clears the table's pointer but not this reference.
        /// </summary>
        private readonly ExFunctionTable _inst;

        /// <summary>
        /// Every Is…Supported property follows the same rule: false when there is no table (Ptr
        /// null) or when its entry is 0, otherwise true. For example, a table whose pfGetString
        /// holds a nonzero address makes this property return true.
        /// </summary>
        public unsafe bool IsGetStringSupported
        {
            // || binds tighter than ?:, so the combined null-or-zero test selects false. The
            // short-circuit keeps Ptr from being dereferenced when it is null.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetString == 0 ? false : true; }
        }
        
        public unsafe bool IsGetStringListSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetStringList == 0 ? false : true; }
        }

        public unsafe bool IsPrintDialogWinSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfPrintDialogWin == 0 ? false : true; }
        }
        
        public unsafe bool IsGetUserDefinedPresetRangeSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetUserDefinedPresetRange == 0 ? false : true; }
        }
        
        public unsafe bool IsGetUserDefinedPresetInfoSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetUserDefinedPresetInfo == 0 ? false : true; }
        }

         public unsafe bool IsSetUserDefinedPresetSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfSetUserDefinedPreset == 0 ? false : true; }
        }
        
        public unsafe bool IsRegisterUserDefinedPaperSizeSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfRegisterUserDefinedPaperSize == 0 ? false : true; }
        }
        
        public unsafe bool IsRemoveUserDefinedPaperSizeSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfRemoveUserDefinedPaperSize == 0 ? false : true; }
        }
        
        public unsafe bool IsSetDataSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfSetData == 0 ? false : true; }
        }
        
        public unsafe bool IsSetDataOfExtendedItemSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfSetDataOfExtendedItem == 0 ? false : true; }
        }
        
        public unsafe bool IsGetDataOfExtendedItemSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetDataOfExtendedItem == 0 ? false : true; }
        }
        
        public unsafe bool IsGetRangeOfExtendedItemSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetRangeOfExtendedItem == 0 ? false : true; }
        }
        
        public unsafe bool IsImportUserDefinedPresetListSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfImportUserDefinedPresetList == 0 ? false : true; }
        }
        
        public unsafe bool IsImportUserDefinedPresetSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfImportUserDefinedPreset == 0 ? false : true; }
        }
        
        public unsafe bool IsExportUserDefinedPresetSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfExportUserDefinedPreset == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterSpecSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterSpec == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterStringSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterString == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterInkSpecSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterInkSpec == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterMonitorTimerSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterMonitorTimer == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterByStatusSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterByStatus == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterByCommandSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterByCommand == 0 ? false : true; }
        }
        
        public unsafe bool IsGetPrinterParameterDataSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetPrinterParameterData == 0 ? false : true; }
        }
        
        public unsafe bool IsCallSpecifiedFunctionSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfCallSpecifiedFunction == 0 ? false : true; }
        }
        
        public unsafe bool IsGetCustomMediaRangeSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetCustomMediaRange == 0 ? false : true; }
        }
        
        public unsafe bool IsGetCustomMediaInfoSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfGetCustomMediaInfo == 0 ? false : true; }
        }

        
        public unsafe bool IsSetCustomMediaSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfSetCustomMedia == 0 ? false : true; }
        }
        
        public unsafe bool IsRegisterCustomMediaSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfRegisterCustomMedia == 0 ? false : true; }
        }
        
        public unsafe bool IsRemoveCustomMediaSupported
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _inst.Ptr == null || _inst.Ptr->pfRemoveCustomMedia == 0 ? false : true; }
        }   

        public void CallDummy()
        {
            // Dummy...
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path releases the table; with disposing false nothing is freed
            // here.
            if (disposing)
            {
                // Frees the copied table and nulls its pointer, after which each Is…Supported
                // property returns false.
                _inst.Dispose();
            }            
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }        
    }
}
