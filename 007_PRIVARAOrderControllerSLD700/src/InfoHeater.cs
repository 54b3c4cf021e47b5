/*
 * Mirrors one heater value in a native block owned by an InfoHeaterHandle. Reading Ptr writes the
 * managed value into the block and returns its address. Synchronize goes the other way and copies
 * the block's first Int32 back into eHeater. Dispose releases the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    public class InfoHeater : IUnManagedSynchronizable, IDisposable
    {
        #region Property

        public Heater eHeater
        {
            get
            {
                return __eHeater;
            }
            private set
            {
                __eHeater = value;
            }
        }
        private Heater __eHeater;

        #endregion

        #region IUnManagedAccessable メンバ

        /// <summary>
        /// Each read overwrites the block with __eHeater, so a value native code stored there is
        /// lost if Ptr is read again before Synchronize.
        /// </summary>
        public unsafe virtual void* Ptr
        {
            get
            {
                *(Int32*)_inst.Ptr = (Int32)__eHeater;

                return (void*)_inst.Ptr;
            }
        }

        #endregion

        #region Synchronizer 同期先ポインタからの値コピー

        public virtual void Synchronize()
        {
            SynchronizeCore();
        }
        private unsafe void SynchronizeCore()
        {
            PSM_INFO_HEATER* __pData = _inst.Ptr;

            // The enum is stored as a 4-byte Int32 at the block's start; __pData + 0 is that
            // start.
            __eHeater = (Heater)(*(Int32*)(__pData + 0));
        }

        #endregion

        #region publicメソッド

        public void ReleaseHeaterState()
        {

        }

        #endregion

        #region Dispose周り

        private readonly InfoHeaterHandle _inst;

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _inst.Dispose();
                }
                finally
                {

                }


            }
        }
        #endregion


        #region IDisposable メンバ

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);

        }

        #endregion


    }
}
