/*
 * Exposes buffer-type conversion as an extension method that forwards to
 * FluentBitmapFactory.Convert, with BitmapBufferBase as the source type.
 */
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;

namespace FluentBitmap
{
    public static class FluentBitmapConvertExtension
    {
        /// <summary>
        /// バッファタイプを変更します
        /// </summary>
        public static IFluentBitmap<U> Convert<U>(this IFluentBitmap<BitmapBufferBase> src)
           where U : BitmapBufferBase
        {
            return FluentBitmapFactory.Convert<BitmapBufferBase, U>(src);
        }
    }
}
