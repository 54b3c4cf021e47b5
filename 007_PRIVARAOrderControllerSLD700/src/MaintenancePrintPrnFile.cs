/*
 * Packs a print file path and a job name into a native block owned by a PrintPrnFileHandle. Both
 * are settable strings. Reading Ptr writes them into fixed-size character areas with
 * Module1.WriteString and returns the block address. Dispose frees the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.SLD700
{
    public class MaintenancePrintPrnFile : IUnManagedAccessable, IDisposable
    {
        #region Property

        public string szFilePath
        {
            get
            {
                return __szFilePath;
            }
            set
            {
                __szFilePath = value;
            }
        }
        private string __szFilePath;

        public string szJobName
        {
            get
            {
                return __szJobName;
            }
            set
            {
                __szJobName = value;
            }
        }
        private string __szJobName;

        #endregion

        #region IUnManagedAccessable メンバ

        public unsafe virtual void* Ptr
        {
            get
            {
                // The path area starts at byte 0. The job name starts at byte 520, which is 260
                // two-byte chars later, so the count of 259 stays within the path area.
                Module1.WriteString((Char*)(_inst.Ptr + 0), 259, __szFilePath);
                // The job name is given 32 chars starting at byte 520, so the block must reach at
                // least byte 584 (520 + 32 × 2).
                Module1.WriteString((Char*)((byte*)_inst.Ptr + 520), 32, __szJobName);

                return (void*)_inst.Ptr;
            }
        }

        #endregion

        #region publicメソッド

        public void ReleasePrnFileState()
        {

        }

        #endregion

        #region Dispose周り

        private readonly PrintPrnFileHandle _inst;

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
