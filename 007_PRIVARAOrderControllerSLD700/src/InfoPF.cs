/*
 * Packs paper settings into a native block held by a PfInfoHandle. All three properties are
 * settable. Reading Ptr writes them at fixed byte offsets and returns the block address, and no
 * method here copies values back. Dispose frees the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    public class InfoPF : IUnManagedAccessable, IDisposable
    {
        #region Property

        public Int32 nPaperType
        {
            get
            {
                return __nPaperType;
            }
            set
            {
                __nPaperType = value;
            }
        }
        private Int32 __nPaperType;

        public PaperWidthID ePaperWidth
        {
            get
            {
                return __ePaperWidth;
            }
            set
            {
                __ePaperWidth = value;
            }
        }
        private PaperWidthID __ePaperWidth;

        public PFValue PfValue
        {
            get
            {
                return __ePf;
            }
            set
            {
                __ePf = value;
            }
        }
        private PFValue __ePf;

        #endregion

        #region IUnManagedAccessable メンバ

        /// <summary>
        /// The layout is three consecutive 4-byte Int32 slots: paper type at byte 0, paper width at
        /// 4 and PF value at 8, so the block must be at least 12 bytes. The enums are written as
        /// their Int32 values.
        /// </summary>
        public unsafe virtual void* Ptr
        {
            get
            {
                *(Int32*)((byte*)_inst.Ptr + 0) = __nPaperType;
                *(Int32*)((byte*)_inst.Ptr + 4) = (Int32)__ePaperWidth;
                *(Int32*)((byte*)_inst.Ptr + 8) = (Int32)__ePf;

                return (void*)_inst.Ptr;
            }
        }

        #endregion

        #region publicメソッド

        public void ReleasePaperState()
        {

        }

        #endregion

        #region Dispose周り

        /// <summary>
        /// Owns the native block; disposing this object disposes it.
        /// </summary>
        private readonly PfInfoHandle _inst;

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
        /// Frees the native block, then tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);

        }

        #endregion


    }
}
