/*
 * Wraps a WPF WriteableBitmap so its back buffer can be read and written as raw rows. The bitmap
 * is locked on creation or initialization, and the back buffer pointer is held and handed out only
 * while locked. Unlock marks the whole image dirty, releases the lock and clears the pointer. Line
 * access is pointer arithmetic over Stride-sized rows, and the copy constructor shares the bitmap
 * and pointer with its origin rather than copying pixels.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FluentBitmap.BitmapBuffers
{
    public class WriteableBitmapBuffer : RawBitmapBufferBase
    {
        private WriteableBitmap wb;
        private IntPtr ptr;

        public bool IsLocked { get; private set; }

        /// <summary>
        /// Parameterless form used by FluentBitmapFactory, which creates buffers with
        /// Activator.CreateInstance and then calls Initialize.
        /// </summary>
        public WriteableBitmapBuffer()
        {

        }

        public WriteableBitmapBuffer(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
        {
            this.Initialize(pixelWidth, pixelHeight, pixelFormat);
        }

        public WriteableBitmapBuffer(WriteableBitmap source)
        {
            this.wb = source;
            this.PixelWidth = source.PixelWidth;
            this.PixelHeight = source.PixelHeight;
            this.Format = source.Format;
            // The bitmap's own BackBufferStride is taken rather than computed, so whatever row
            // padding WPF uses is respected.
            this.Stride = source.BackBufferStride;

            this.Lock();
        }

        public WriteableBitmapBuffer(WriteableBitmapBuffer origin)
        {
            // Both instances refer to the same WriteableBitmap and back buffer, so Clone returns a
            // second view of the same pixels.
            this.wb = origin.wb;
            this.IsLocked = origin.IsLocked;
            this.ptr = origin.ptr;
            this.PixelWidth = origin.PixelWidth;
            this.PixelHeight = origin.PixelHeight;
            this.Format = origin.Format;
            this.Stride = origin.Stride;
        }

        public override object Clone()
        {
            return new WriteableBitmapBuffer(this);
        }

        public void Lock()
        {
            if (IsLocked == false)
            {
                this.IsLocked = true;
                // WriteableBitmap.Lock gives exclusive access to the back buffer; the pointer is
                // read only after it.
                wb.Lock();

                ptr = wb.BackBuffer;
            }
        }

        public void Unlock()
        {
            if (IsLocked)
            {
                // The whole image is marked dirty so WPF shows every change made through the
                // pointer.
                wb.AddDirtyRect(new System.Windows.Int32Rect(0, 0, PixelWidth, PixelHeight));
                wb.Unlock();
                IsLocked = false;
                ptr = IntPtr.Zero;
            }
        }

        protected void ThrowIfUnlocked()
        {
            if(IsLocked == false)
            {
                throw new InvalidOperationException();
            }
        }

        public override IntPtr GetData()
        {
            ThrowIfDisposed();
            ThrowIfUnlocked();

            return ptr;
        }

        public override IntPtr GetRowData()
        {
            ThrowIfDisposed();
            ThrowIfUnlocked();

            // Same pointer as GetData.
            return ptr;
        }

        public unsafe override IntPtr GetLine(int offset)
        {
            ThrowIfDisposed();
            ThrowIfUnlocked();

            // Example: with Stride 12, row 2 starts 24 bytes after the back buffer start.
            var backBufferNextLinePtr = (byte*)ptr + (offset * Stride);

            return (IntPtr)backBufferNextLinePtr;
        }

        public unsafe override void SetLine(IntPtr ptr, int offset)
        {
            ThrowIfUnlocked();

            var bufPtr = GetLine(offset);
            var stride = Stride;
            // The source stream is readable for Stride bytes; the destination starts at length 0
            // with capacity Stride and read-write access, so CopyTo can write one full row into
            // the back buffer.
            using (var src = new System.IO.UnmanagedMemoryStream((byte*)ptr.ToPointer(), stride))
            using (var dst = new System.IO.UnmanagedMemoryStream((byte*)bufPtr.ToPointer(), 0, stride, System.IO.FileAccess.ReadWrite))
            {
                src.CopyTo(dst);
            }
        }

        public override void Initialize(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
        {
            var width = pixelWidth;
            var height = pixelHeight;
            var pixelBitSize = width * pixelFormat.BitsPerPixel;
            var strideWithoutPadding = (pixelBitSize + 7) / 8;
            // Rows are rounded up to a multiple of 4 bytes: 3 pixels of Bgr24 give 72 bits, (72 +
            // 7) / 8 = 9 bytes, padded to 12.
            var stride = 4 * ((strideWithoutPadding + 3) / 4);
            this.PixelWidth = pixelWidth;
            this.PixelHeight = pixelHeight;
            this.Format = pixelFormat;
            this.Stride = stride;
            wb = new WriteableBitmap(pixelWidth, pixelHeight, 96, 96, pixelFormat, null);
            this.Lock();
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
                    // Unlock flushes the dirty rectangle before the bitmap reference is dropped;
                    // the bitmap itself stays usable by whoever else holds it.
                    Unlock();
                    wb = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
