/*
 * Owns a native color transform pointer passed to the constructor and deletes it with
 * Module1.DeleteColorTransform on Dispose or, failing that, in the finalizer. GetPointer exposes
 * the raw pointer for native calls, so callers must not delete it themselves.
 */
using System;

using CalleRix;

namespace PRIVARA.OrderController.Imaging
{
    public class IcmTransform : IDisposable
    {
        private unsafe void* _nativeTransform;

        public unsafe IcmTransform(void* transform)
        {
            _nativeTransform = transform;
        }

        unsafe ~IcmTransform()
        {
            Module1.DeleteColorTransform(_nativeTransform);
        }

        public unsafe void* GetPointer()
        {
            return _nativeTransform;
        }

        protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (_nativeTransform == null)
            {
                return;
            }
            if (disposing)
            {
                Module1.DeleteColorTransform(_nativeTransform);
            }
            else
            {
                Module1.DeleteColorTransform(_nativeTransform);
            }
            // Clearing the pointer makes a repeat Dispose return early, and GetPointer returns
            // null afterwards.
            _nativeTransform = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
