/*
 * Creates fluent bitmaps and raw buffers of a chosen buffer type, either empty or filled from a
 * BitmapSource or another buffer. Each buffer is created through its parameterless constructor,
 * sized with Initialize, then filled row by row through SetLine, so any buffer type can be a
 * source or target. Buffer-to-buffer copies require matching width, height and pixel format, and
 * pass the source's GetLine rows to the target's SetLine.
 */
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FluentBitmap.BitmapSources
{
    public static class FluentBitmapFactory
    {
        /// <summary>
        /// 指定されたBitmapSourceの内容をT(BitmapBufferBase)にコピーして返す
        /// </summary>
        public static IFluentBitmap<T> Create<T>(BitmapSource origin) where T : BitmapBufferBase
        {
            // Requires a public parameterless constructor; Initialize must run before any copy
            // since it sets size and stride.
            T buffer = Activator.CreateInstance<T>();
            buffer.Initialize(origin.PixelWidth, origin.PixelHeight, origin.Format);
            CopyBuffer((BitmapBufferBase)buffer, origin);
            return new FluentBitmap<T>(buffer);
        }

        /// <summary>
        /// 指定されたBitmapBufferBaseの内容をT(BitmapBufferBase)にコピーして返す
        /// </summary>
        public static IFluentBitmap<T> Create<T>(BitmapBufferBase buffer) where T : BitmapBufferBase
        {
            T newBuffer = Activator.CreateInstance<T>();
            newBuffer.Initialize(buffer.PixelWidth, buffer.PixelHeight, buffer.Format);
            CopyBuffer(buffer, (BitmapBufferBase)newBuffer);
            return new FluentBitmap<T>(newBuffer);
        }

        /// <summary>
        /// 指定された情報のT(BitmapBufferBase)を作成して返す
        /// </summary>
        public static IFluentBitmap<T> Create<T>(int pixelWidth, int pixelHeight, PixelFormat format) where T : BitmapBufferBase
        {
            T buf = Activator.CreateInstance<T>();
            buf.Initialize(pixelWidth, pixelHeight, format);
            return new FluentBitmap<T>(buf);
        }

        private unsafe static void CopyBuffer(BitmapBufferBase buffer, BitmapSource origin)
        {
            var data = IntPtr.Zero;
            try
            {
                // One block holds the whole image at the buffer's stride: 50 rows at stride 400
                // take 20000 bytes.
                data = Marshal.AllocHGlobal(buffer.PixelHeight * buffer.Stride);

                // Int32Rect.Empty copies the whole source, laid out with the target buffer's
                // stride so rows line up for SetLine.
                origin.CopyPixels(Int32Rect.Empty, data, buffer.PixelHeight * buffer.Stride, buffer.Stride);

                var ptr = (byte*)data;
                for (int i = 0; i < buffer.PixelHeight; i++)
                {
                    buffer.SetLine((IntPtr)ptr, i);
                    // Rows in the temporary block are Stride apart, matching the layout CopyPixels
                    // wrote.
                    ptr += buffer.Stride; 
                }
            }
            finally
            {
                // FreeHGlobal ignores IntPtr.Zero, so this is harmless if the allocation itself
                // failed.
                Marshal.FreeHGlobal(data);
            }
        }

        private static void CopyBuffer(BitmapBufferBase src, BitmapBufferBase dst)
        {
            // Each row is handed over as a pointer, and the target's SetLine decides how many
            // bytes it reads from it.
            if (src.PixelWidth != dst.PixelWidth || src.PixelHeight != dst.PixelHeight || src.Format != dst.Format)
            {
                throw new ArgumentException();
            }
            for (int i = 0; i < src.PixelHeight; i++)
            {
                var line = src.GetLine(i);
                dst.SetLine(line, i);
            }
        }

        public static IFluentBitmap<U> Convert<T, U>(IFluentBitmap<T> src) where T : BitmapBufferBase where U : BitmapBufferBase
        {
            // The source fluent bitmap's current buffer is copied into a newly initialized U.
            var origin = src.GetBuffer();

            var dst = Create<U>(origin);
            return dst;
        }

        public static U Convert<T, U>(this T src) where T : BitmapBufferBase where U : BitmapBufferBase
        {

            var dst = CreateBuffer<T, U>(src);
            return dst;
        }

        public static T CreateBuffer<T>(this BitmapSource origin) where T : BitmapBufferBase
        {
            T buffer = Activator.CreateInstance<T>();
            buffer.Initialize(origin.PixelWidth, origin.PixelHeight, origin.Format);
            CopyBuffer((BitmapBufferBase)buffer, origin);
            return buffer;
        }

        public static T CreateBuffer<T>(int pixelWidth, int pixelHeight, PixelFormat format) where T : BitmapBufferBase
        {
            T buf = Activator.CreateInstance<T>();
            buf.Initialize(pixelWidth, pixelHeight, format);
            return buf;
        }

        public static U CreateBuffer<T, U>(T origin) where T : BitmapBufferBase where U : BitmapBufferBase
        {
            U newBuf = Activator.CreateInstance<U>();
            newBuf.Initialize(origin.PixelWidth, origin.PixelHeight, origin.Format);
            CopyBuffer((BitmapBufferBase)origin, (BitmapBufferBase)newBuf);
            return newBuf;
        }
    }
}
