using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    /// <summary>
    /// Owns one native heater info block and frees it with Module1.delete; a repeated Dispose
    /// finds the pointer cleared and frees nothing more.
    /// </summary>
    internal class InfoHeaterHandle : IDisposable
    {
        private unsafe PSM_INFO_HEATER* _pInst;

        internal unsafe PSM_INFO_HEATER* Ptr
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
            // Both branches free the same pointer.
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

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
