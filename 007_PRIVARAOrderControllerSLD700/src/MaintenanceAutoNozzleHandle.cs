/*
 * Holds the raw pointer to the native auto nozzle check result block used by
 * MaintenanceReturnAutoNozzleCheck, and releases it through Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    /// <summary>
    /// Owns one native auto nozzle check result block and frees it with Module1.delete; a second
    /// Dispose does nothing.
    /// </summary>
    internal class MaintenanceAutoNozzleHandle : IDisposable
    {
        /// <summary>
        /// Cleared to null after freeing, which is what the null check in Dispose tests.
        /// </summary>
        private unsafe PSM_MAINTENANCE_RETURN_AUTONOZZLECHECK* _pInst;

        internal unsafe PSM_MAINTENANCE_RETURN_AUTONOZZLECHECK* Ptr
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
            // The disposing flag only picks the path; both paths pass the same pointer to
            // Module1.delete.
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
