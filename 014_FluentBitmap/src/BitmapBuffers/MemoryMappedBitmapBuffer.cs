/*
 * Keeps a bitmap's pixels in an unnamed memory-mapped section and exposes them through one raw
 * pointer obtained when the buffer is initialized. Initialize sizes the section as rows times
 * stride, acquires the view pointer and stores it. Every accessor, line copy and clone then works
 * from that pointer with the msvcrt memcpy. Re-initializing or disposing releases the pointer
 * before the view and section are disposed, so the acquire and release calls stay paired.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace FluentBitmap.BitmapBuffers
{
    public class MemoryMappedBitmapBuffer :BitmapBufferBase
    {
        private MemoryMappedFile mmf;
        private MemoryMappedViewAccessor accessor;
        /// <summary>
        /// Start of the mapped view, valid from Initialize until the pointer is released in a later
        /// Initialize or in Dispose.
        /// </summary>
        private IntPtr aquirePtr;

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static extern IntPtr memcpy(IntPtr dest, IntPtr src, int count);

        public MemoryMappedBitmapBuffer(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
        {
            Initialize(pixelWidth, pixelHeight, pixelFormat);
        }

        public MemoryMappedBitmapBuffer(MemoryMappedBitmapBuffer origin)
        {
            this.Initialize(origin.PixelWidth, origin.PixelHeight, origin.Format);
            // Copies PixelHeight * Stride bytes, the whole section, so the clone's pixels live in
            // its own section apart from the origin's.
            memcpy(aquirePtr, origin.aquirePtr, this.PixelHeight * Stride);
        }

        public override object Clone()
        {
            return new MemoryMappedBitmapBuffer(this);
        }

        public override IntPtr GetData()
        {
            ThrowIfDisposed();

            return aquirePtr;
        }

        public unsafe override IntPtr GetLine(int offset)
        {
            ThrowIfDisposed();

            var first = (byte*)aquirePtr;

            // Rows are packed back to back, so row n starts n * Stride bytes in; no range check is
            // made on offset.
            return (IntPtr)(first + offset * Stride);
        }

        public override void SetLine(IntPtr ptr, int offset)
        {
            var bufPtr = GetLine(offset);
            // Copies exactly Stride bytes from ptr, so the caller's row must be at least that
            // long.
            memcpy(bufPtr, ptr, Stride);
        }

        public unsafe override void Initialize(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
        {
            // Stride is whole bytes per pixel times width, with no padding; for example 100 pixels
            // of a 32-bit format give 4 * 100 = 400 bytes.
            var stride = pixelWidth * (pixelFormat.BitsPerPixel / 8);
            this.PixelWidth = pixelWidth;
            this.PixelHeight = pixelHeight;
            this.Format = pixelFormat;
            this.Stride = stride;
            if (accessor != null) { accessor.SafeMemoryMappedViewHandle.ReleasePointer(); accessor.Dispose(); }
            if (mmf != null) { mmf.Dispose(); }
            
            // A null name creates a mapping that is not backed by a file; 50 rows at stride 400
            // give a capacity of 20000 bytes.
            mmf = MemoryMappedFile.CreateNew(null, pixelHeight * stride);
            accessor = mmf.CreateViewAccessor();

            byte* ptr = null;
            // AcquirePointer adds a reference to the view handle, which must be balanced by
            // ReleasePointer before the accessor is disposed.
            accessor.SafeMemoryMappedViewHandle.AcquirePointer(ref ptr);
            aquirePtr = (IntPtr)ptr;
        }

        protected override void Dispose(bool disposing)
        {
            if(IsDisposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    accessor.SafeMemoryMappedViewHandle.ReleasePointer();
                    accessor.Dispose();
                    mmf.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
