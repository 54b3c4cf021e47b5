/*
 * Receives an auto nozzle check result from a native block owned by a MaintenanceAutoNozzleHandle.
 * Head has a private setter, so outside code learns the result only by calling Synchronize, which
 * reads the block's first Int32 into Head. Ptr returns the block address, but first writes Head
 * back into it.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    public class MaintenanceReturnAutoNozzleCheck : IUnManagedSynchronizable, IDisposable
    {
        #region Property

        public NozzleCheckResult Head
        {
            get
            {
                return __Head;
            }
            private set
            {
                __Head = value;
            }
        }
        private NozzleCheckResult __Head;

        #endregion

        #region IUnManagedAccessable メンバ

        /// <summary>
        /// This write happens on every read, so reading Ptr after native code has filled the block,
        /// but before Synchronize, replaces the result with the old Head.
        /// </summary>
        public unsafe virtual void* Ptr
        {
            get
            {
                *(Int32*)_inst.Ptr = (Int32)__Head;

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
            PSM_MAINTENANCE_RETURN_AUTONOZZLECHECK* __pData = _inst.Ptr;

            // The result is the Int32 at the block's start, cast to NozzleCheckResult.
            __Head = (NozzleCheckResult)(*(Int32*)(__pData + 0));
        }

        #endregion

        #region publicメソッド

        public void ReleaseAutoNozzleState()
        {

        }

        #endregion

        #region Dispose周り

        private readonly MaintenanceAutoNozzleHandle _inst;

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
