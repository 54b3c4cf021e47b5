/*
 * Holds the raw pointer to the native print file request block used by MaintenancePrintPrnFile,
 * and releases it through Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    /// <summary>
    /// Owns one native print file request block and frees it with Module1.delete; a repeated
    /// Dispose does nothing.
    /// </summary>
    internal class PrintPrnFileHandle : IDisposable
    {
        /// <summary>
        /// Null after freeing; the null check in Dispose relies on this.
        /// </summary>
        private unsafe PSM_MAINTENANCE_PRINTPRNFILE* _pInst;

        internal unsafe PSM_MAINTENANCE_PRINTPRNFILE* Ptr
        {
            get
            {
                return _pInst;
            }
        }

        private unsafe void FreeNative()
        {
            Module1.delete((void*)_pInst);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (_pInst == null)
            {
                return;
            }
            // The flag only picks the path; both branches free the same pointer.
            if (disposing)
            {
                Module1.delete((void*)_pInst);
            }
            else
            {
                FreeNative();
            }
            _pInst = null;
        }

        /// <summary>
        /// Frees the block, then tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
