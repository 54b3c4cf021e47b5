/*
 * Renders a WPF Visual into a newly created buffer of the given pixel size and format, and returns
 * the render target as the fluent bitmap.
 */
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;
using System.Windows.Media;

namespace FluentBitmap
{
    public static class VisualExtensions
    {
        /// <summary>
        /// VisualからFluentBitmapを作成します
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="pixelWidth"></param>
        /// <param name="pixelHeight"></param>
        /// <param name="dpiX"></param>
        /// <param name="dpiY"></param>
        /// <param name="pixelFormat"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> ToFluentBitmapSource<T>(this Visual self, int pixelWidth, int pixelHeight, double dpiX, double dpiY, PixelFormat pixelFormat)
            where T : RawBitmapBufferBase
        {
            // The buffer is created first so that the render target wraps a buffer with the
            // requested size and format.
            var dst = FluentBitmapFactory.CreateBuffer<T>(pixelWidth, pixelHeight, pixelFormat);
            var renderTargetBitmap = new FluentRenderTargetBitmap<T>(dst, dpiX, dpiY);
            // The visual is drawn into that buffer at the given dpi values before the bitmap is
            // returned.
            renderTargetBitmap.Render(self);
            return renderTargetBitmap;
        }
    }
}
