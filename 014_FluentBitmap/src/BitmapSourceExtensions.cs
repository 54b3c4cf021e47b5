/*
 * Extension methods that wrap a BitmapSource in WPF's derived bitmap classes, so crops, scalings,
 * format and color conversions and caching can be chained, and that turn a BitmapSource into a
 * fluent bitmap. ToFluentBitmap copies the pixels into a newly created buffer of type T through
 * FluentBitmapFactory, while ToFluentWriteableBitmap wraps the given WriteableBitmap itself.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FluentBitmap
{
    using BitmapBuffers;
    using BitmapSources;

    public static class BitmapSourceExtensions
    {
        public static CachedBitmap ToCachedBitmap(this BitmapSource self, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            return new CachedBitmap(self, createOptions, cacheOption);
        }    

        public static ColorConvertedBitmap ToColorConvertedBitmap(this BitmapSource self, ColorContext sourceColorContext, ColorContext destinationColorContext, PixelFormat format)
        {
            return new ColorConvertedBitmap(self, sourceColorContext, destinationColorContext, format);
        }    

        public static CroppedBitmap ToCroppedBitmap(this BitmapSource self, Int32Rect sourceRect)
        {
            return new CroppedBitmap(self, sourceRect);
        }    

        public static FormatConvertedBitmap ToFormatConvertedBitmap(this BitmapSource self, PixelFormat destinationFormat, BitmapPalette destinationPalette, double alphaThreshold)
        {
            return new FormatConvertedBitmap(self, destinationFormat, destinationPalette, alphaThreshold);
        }    

        public static TransformedBitmap ToTransformedBitmap(this BitmapSource self, Transform newTransform)
        {
            return new TransformedBitmap(self, newTransform);
        }
        
        public static IFluentBitmap<T> ToFluentBitmap<T>(this BitmapSource self) where T : BitmapBufferBase
        {
            return FluentBitmapFactory.Create<T>(self);
        }

        /// <summary>
        /// The WriteableBitmapBuffer constructor locks the bitmap, so writes through the fluent
        /// bitmap go straight to its back buffer until the buffer is unlocked or disposed.
        /// </summary>
        public static IFluentBitmap<WriteableBitmapBuffer> ToFluentWriteableBitmap(this WriteableBitmap self)
        {
            var buf = new WriteableBitmapBuffer(self);
            return new FluentBitmap<WriteableBitmapBuffer>(buf);
        }
    }
}
