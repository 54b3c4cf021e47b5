/*
 * Wraps a single native bool slot used to pass optional boolean settings by pointer, hands out its
 * raw address, and releases it once through Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    internal class BoolBufferHandle : IDisposable
    {
        /// <summary>
        /// Null once freed; Dispose checks this, so the block is released at most once.
        /// </summary>
        private unsafe bool* _pInst;

        internal unsafe bool* Ptr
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
            // Both branches free the same pointer; a repeated Dispose finds it cleared.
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
