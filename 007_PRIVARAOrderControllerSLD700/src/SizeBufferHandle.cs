/*
 * Owns one native size struct slot that PrintSettingEx passes by pointer for the optional paper
 * size, and releases it once through Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    internal class SizeBufferHandle : IDisposable
    {
        /// <summary>
        /// Null once freed; the null check in Dispose stops a second free.
        /// </summary>
        private unsafe _PSMSize* _pInst;

        internal unsafe _PSMSize* Ptr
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
