/*
 * Copies a managed string into unmanaged memory as null-terminated UTF-16 and gives the caller the
 * pointer. This object keeps ownership of the memory until Dispose or its finalizer frees it.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class UnmanagedString : context_node_base, IDisposable {
        private IntPtr _ip;

        /// <summary>
        /// The caller's pointer stays valid only until this object is disposed. A null string
        /// yields IntPtr.Zero, so the caller receives null and nothing is freed.
        /// </summary>
        public unsafe UnmanagedString(char** _to_object, string _from_object) {
            IntPtr s = Marshal.StringToHGlobalUni(_from_object);
            _ip = s;
            *_to_object = (char*)_ip.ToPointer();
        }

        ~UnmanagedString() { Dispose(false); }

        private void Release() {
            FreeBuffer();
        }

        private void FreeBuffer() {
            // Zeroing _ip after FreeHGlobal turns any repeated call into a no-op.
            if (_ip != IntPtr.Zero) {
                Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing) {
            FreeBuffer();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
