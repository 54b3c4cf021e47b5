/*
 * Sends a cleaning type to native code through a block owned by a MaintenanceCleaningHandle.
 * Reading Ptr stores Type as an Int32 at the block's start and returns its address. Values only
 * flow out; no method here reads the block back.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    public class MaintenanceCleaning : IUnManagedAccessable, IDisposable
    {
        #region Property

        public CleaningType Type
        {
            get
            {
                return __Type;
            }
            set
            {
                __Type = value;
            }
        }
        private CleaningType __Type;

        #endregion

        #region IUnManagedAccessable メンバ

        /// <summary>
        /// Every read rewrites the block, so setting Type and then reading Ptr is enough to update
        /// it.
        /// </summary>
        public unsafe virtual void* Ptr
        {
            get
            {
                *(Int32*)_inst.Ptr = (Int32)__Type;

                return (void*)_inst.Ptr;
            }
        }

        #endregion

        #region publicメソッド

        public void ReleaseCleaningState()
        {

        }

        #endregion

        #region Dispose周り

        private readonly MaintenanceCleaningHandle _inst;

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

        /// <summary>
        /// Frees the block, then tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);

        }

        #endregion


    }
}
