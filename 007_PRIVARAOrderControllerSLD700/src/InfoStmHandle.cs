/*
 * Allocates one native STM block on construction and frees it on Dispose, handing out the raw
 * pointer in between.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    /// <summary>
    /// Owns one native block for the STM value and frees it with Module1.delete; a repeated Dispose
    /// does nothing.
    /// </summary>
    internal class InfoStmHandle : IDisposable
    {
        private unsafe PSM_INFO_STM* _pInst;

        internal unsafe InfoStmHandle()
        {
            // Requests exactly sizeof(PSM_INFO_STM) bytes, so the block holds one struct; InfoSTM
            // writes its Int32 at the start.
            _pInst = (PSM_INFO_STM*)Module1.@new((uint)sizeof(PSM_INFO_STM));
        }

        internal unsafe PSM_INFO_STM* Ptr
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
            // Both branches free the block the same way; disposing only selects the path.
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
        /// Releases the block, then tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
