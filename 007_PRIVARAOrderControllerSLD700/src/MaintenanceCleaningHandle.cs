/*
 * Gives MaintenanceCleaning the raw pointer to its native cleaning block and frees that block when
 * disposed.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    /// <summary>
    /// Owns one native cleaning block and frees it with Module1.delete. Calling Dispose again
    /// after the block is freed does nothing.
    /// </summary>
    internal class MaintenanceCleaningHandle : IDisposable
    {
        /// <summary>
        /// Set to null once freed; Ptr then yields null, so callers must stop writing through it.
        /// </summary>
        private unsafe PSM_MAINTENANCE_CLEANING* _pInst;

        internal unsafe PSM_MAINTENANCE_CLEANING* Ptr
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
            // Both branches free the block the same way; the flag only picks which path is taken.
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
