/*
 * Writes one STM value into a native block that its constructor allocates through an
 * InfoStmHandle. Reading Ptr copies StmState into the block's first Int32 and returns the address;
 * no method here reads the block back. Dispose frees the block.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    public class InfoSTM : IUnManagedAccessable, IDisposable
    {
        /// <summary>
        /// Each instance allocates its own block, so each must be disposed to free it.
        /// </summary>
        public InfoSTM()
        {
            _inst = new InfoStmHandle();
        }

        #region Property

        public STM StmState
        {
            get
            {
                return __eSTM;
            }
            set
            {
                __eSTM = value;
            }
        }
        private STM __eSTM;

        #endregion

        #region IUnManagedAccessable メンバ

        /// <summary>
        /// Read Ptr only before Dispose: afterwards the handle's pointer is null, and the write
        /// here would go through it.
        /// </summary>
        public unsafe virtual void* Ptr
        {
            get
            {
                *(Int32*)_inst.Ptr = (Int32)__eSTM;

                return (void*)_inst.Ptr;
            }
        }

        #endregion

        #region publicメソッド

        public void ReleaseStmState()
        {

        }

        #endregion

        #region Dispose周り

        private readonly InfoStmHandle _inst;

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
