/*
 * Two disposable holders for native arrays that are released through Module1.FreeSdkMemory.
 * InkCartridgeInfos owns an array of PICEX_PRINTERPARAM_ICINFOW together with each element's name
 * and manufacturer strings. TankInfos owns an array of PICEX_PRINTERPARAM_TANKINFOW. In both
 * classes, Count and Ptr can be set only from inside the class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// プリンタパラメータのインク情報構造体へのラッパ
    /// </summary>
    internal class InkCartridgeInfos : IDisposable 
    {
        private int __Count;
        private unsafe PICEX_PRINTERPARAM_ICINFOW* __Ptr;

        #pragma warning disable 0067

        public int Count
        {
            get{return __Count;}
            private set{__Count = value;}
        }

        public unsafe PICEX_PRINTERPARAM_ICINFOW* Ptr
        {
            get{return __Ptr;}
            private set{__Ptr = value;}
        }

        #pragma warning restore 0067

        private unsafe void Release()
        {
            // Each element's two strings are freed before the array itself, because reading
            // __Ptr[index] after the array is gone would touch released memory. Count must match
            // the array length: with Count 3, six strings are freed and then the block.
            for (int index = 0; index < __Count; index++)
            {
                Module1.FreeSdkMemory((void*)__Ptr[index].pszName);
                Module1.FreeSdkMemory((void*)__Ptr[index].pszManufacture);
            }
            Module1.FreeSdkMemory((void*)__Ptr);
            // Clearing the pointer and the count makes the loop run zero times on a repeated
            // Release.
            __Ptr = null;
            __Count = 0;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored; both paths release the same way.
            Release();
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// プリンタパラメータのタンク情報構造体へのラッパ
    /// </summary>
    internal class TankInfos : IDisposable 
    {
        private int __Count;
        private unsafe PICEX_PRINTERPARAM_TANKINFOW* __Ptr;

        #pragma warning disable 0067

        public int Count
        {
            get { return __Count; }
            private set { __Count = value; }
        }

        public unsafe PICEX_PRINTERPARAM_TANKINFOW* Ptr
        {
            get { return __Ptr; }
            private set { __Ptr = value; }
        }

        #pragma warning restore 0067

        unsafe private void Release()
        {
            // Frees only the array block, with no per-element release of the kind
            // InkCartridgeInfos performs.
            Module1.FreeSdkMemory((void*)Ptr);
        }

        [HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches free the same pointer; it is cleared, so a second Dispose frees nothing.
            if (disposing)
            {
                Module1.FreeSdkMemory((void*)Ptr);
                Ptr = null;
            }
            else
            {
                Release();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
