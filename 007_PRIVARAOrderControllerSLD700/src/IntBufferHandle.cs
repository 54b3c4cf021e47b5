/*
 * Owns a single native int slot through which optional integer settings are passed by pointer, and
 * releases it once through Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    internal class IntBufferHandle : IDisposable
    {
        /// <summary>
        /// Null after Dispose; Ptr then returns null.
        /// </summary>
        private unsafe int* _pInst;

        /// <summary>
        /// Callers write through this pointer, so they must not use it after Dispose.
        /// </summary>
        internal unsafe int* Ptr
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
            // Both branches free the same pointer; it is cleared afterwards so a second Dispose does nothing.
            if (_pInst == null)
            {
                return;
            }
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
        /// Frees the slot, then tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
