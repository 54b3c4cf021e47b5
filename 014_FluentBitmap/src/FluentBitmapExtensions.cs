/*
 * Fluent extension methods on IFluentBitmap. Some export pixels to a BitmapSource, a
 * WriteableBitmap or raw memory. Others chain an effect by wrapping the bitmap, together with a
 * newly built effect object, in a FluentEffectBitmap or FluentApfEffectedBitmap and returning that
 * wrapper. Lock and Unlock pass through to a WriteableBitmapBuffer. The export methods read the
 * current buffer through GetBuffer and size every copy as PixelHeight × Stride bytes; for example,
 * 100 rows at stride 400 give 40000 bytes.
 */
using PRIVARA.OrderController.Imaging;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;
using FluentBitmap.Effects;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FluentBitmap
{
    public static class FluentBitmapExtensions
    {
        /// <summary>
        ///  ビットマップビットマップリソースを作成します。
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static BitmapSource ToBitmapSource(this IFluentBitmap<RawBitmapBufferBase> self)
        {
            // At 96 dpi the BitmapSource's device-independent size equals its pixel size.
            return BitmapSource.Create(self.PixelWidth, self.PixelHeight, 96d, 96d, self.Format,
                null, self.GetBuffer().GetData(), self.PixelHeight * self.Stride, self.Stride);
        }

        /// <summary>
        /// BitmapSourceをWriteableBitmapにコピーします。
        /// </summary>
        /// <param name="self"></param>
        /// <param name="target"></param>
        public static void CopyToWriteableBitmap(this
            IFluentBitmap<RawBitmapBufferBase> self,
            WriteableBitmap target)
        {
            //  プリチェック
            {
                // A null target is rejected before any size check.
                if (target == null)
                {
                    throw new ArgumentNullException();
                }
                // Width, height and format must all match, because the copy below uses the source
                // stride and byte count as they are.
                if (self.PixelWidth != target.PixelWidth
                    || self.PixelHeight != target.PixelHeight
                    || self.Format != target.Format)
                {
                    throw new ArgumentException("Target WriteableBitmap is not compatible with source");
                }
            }

            var rect = new Int32Rect(0, 0, self.PixelWidth, self.PixelHeight);
            // The whole image is written from the buffer's memory at the source stride.
            target.WritePixels(rect, self.GetBuffer().GetRowData(), self.PixelHeight * self.Stride, self.Stride);
        }

        /// <summary>
        /// ポインタの指すメモリにコピーします。
        /// </summary>
        /// <param name="self"></param>
        /// <param name="target"></param>
        public static void CopyToIntPtr(this
            IFluentBitmap<RawBitmapBufferBase> self,
            IntPtr target)
        {
            // Runs the same copy with a token that is never cancelled.
            self.CopyToIntPtr(target, CancellationToken.None);
        }

        /// <summary>
        /// Copies PixelHeight × Stride bytes from the buffer's memory to target, so target must
        /// point to at least that many writable bytes.
        /// </summary>
        public unsafe static void CopyToIntPtr(this
            IFluentBitmap<RawBitmapBufferBase> self,
            IntPtr target, CancellationToken token)
        {
            try
            {
                var buffer = self.GetBuffer();
                IntPtr sourData = buffer.GetRowData();
                // This is the total byte count of the image: stride 1200 and 800 rows give 960000
                // bytes.
                int stride = buffer.Stride * buffer.PixelHeight;


                // The source stream exposes exactly the byte count. The destination starts at
                // length 0 with a capacity of the same count, so CopyTo can write up to that many
                // bytes.
                using (var src = new UnmanagedMemoryStream((byte*)sourData, stride))
                using (var dst = new UnmanagedMemoryStream((byte*)target, 0, stride, FileAccess.ReadWrite))
                    src.CopyTo(dst);
            }
            catch (Exception)
            {
                // Any exception raised during the copy is caught here and only traced, so the
                // method returns normally.
                System.Diagnostics.Trace.WriteLine("Operation Cancelled");
            }
        }

        /// <summary>
        /// 補正をかける
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> ApfEffect<T>(this
            IFluentBitmap<T> self, CorrectionParam param)
            where T : RawBitmapBufferBase
        {
            // Each call creates its own ImageCorrection and passes an empty string as the last
            // argument.
            var correction = new ImageCorrection();
            return new FluentApfEffectedBitmap<T, T>(self, correction, param, String.Empty);

        }
        /// <summary>
        /// Same as the overload above, but it also hands dst to the wrapper.
        /// </summary>
        public static IFluentBitmap<T> ApfEffect<T>(this
            IFluentBitmap<T> self,IFluentBitmap<T> dst, CorrectionParam param)
            where T : RawBitmapBufferBase
        {
            var correction = new ImageCorrection();
            return new FluentApfEffectedBitmap<T, T>(self,dst, correction, param, String.Empty);

        }

        /// <summary>
        ///  色変換効果を適用します
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="dst"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> TranslateColorEffect<T>(this
            IFluentBitmap<T> self,IFluentBitmap<T> dst, PixelFormat format)
            where T : RawBitmapBufferBase
        {
            // The format is stored in the effect and decides the layout of the resulting buffer.
            return new FluentEffectBitmap<T, T>(
                self,dst, new TranslateColorEffect<T>(format));
        }

        /// <summary>
        /// スリープするだけのダミーのエフェクト
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="param">エフェクト時間[ms]</param>
        /// <returns></returns>
        public static IFluentBitmap<T> DummyLongEffect<T>(this
            IFluentBitmap<T> self, int param)
            where T : RawBitmapBufferBase
        {
            // param is the per-row sleep in milliseconds.
            return new FluentEffectBitmap<T, T>(
                self, new DummyLongEffect<T>(param));
        }

        /// <summary>
        /// 回転
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> UtilRotateEffect<T>(this
            IFluentBitmap<T> self, double angle)
            where T : UtilContainerBuffer
        {
            // The angle is passed through unchanged, and bilinear interpolation is always used.
            return new FluentEffectBitmap<T, T>(
                self, new UtilRotateEffect<T>(angle, InterpolationTypes.Bilinear));
        }

        /// <summary>
        /// サイズを変える
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> UtilResizeEffect<T>(this
            IFluentBitmap<T> self, int newWidth, int newHeight)
            where T : UtilContainerBuffer
        {
            // Unlike the rotate method, the wrapper's result buffer type is UtilContainerBuffer
            // rather than T.
            return new FluentEffectBitmap<T, UtilContainerBuffer>(
                self, new UtilResizeEffect(newWidth, newHeight));
        }

        /// <summary>
        /// クロップ
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> UtilCropEffect<T>(this
            IFluentBitmap<T> self, Int32Rect rect)
            where T : UtilContainerBuffer
        {
            // The rectangle is handed to the crop effect unchanged, and the result buffer type is
            // UtilContainerBuffer.
            return new FluentEffectBitmap<T, UtilContainerBuffer>(
                self, new UtilCropEffect(rect));
        }

        /// <summary>
        ///  移動,回転,拡大縮小を同時に行います
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> UtilSimpleAffineEffect<T>(this
            IFluentBitmap<T> self,Size size, Point offset, double scale, double angle)
            where T : UtilContainerBuffer
        {
            // When no margin is given, an all-zero rectangle is passed.
            return new FluentEffectBitmap<T, UtilContainerBuffer>(
                self, new UtilSimpleAffineEffect(size, offset, scale, angle,new Int32Rect(0,0,0,0)));
        }

        /// <summary>
        ///  移動,回転,拡大縮小を同時に行います
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> UtilSimpleAffineEffect<T>(this
            IFluentBitmap<T> self, Size size, Point offset, double scale, double angle,Int32Rect margin)
            where T : UtilContainerBuffer
        {
            // Same as the overload above, but with a margin supplied by the caller.
            return new FluentEffectBitmap<T, UtilContainerBuffer>(
                self, new UtilSimpleAffineEffect(size, offset, scale, angle, margin));
        }


        /// <summary>
        /// Writeable系のバッファを参照している場合にロックします
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> Lock<T>(this IFluentBitmap<T> self) where T : WriteableBitmapBuffer
        {
            var buffer = self.GetBuffer();
            // Locks the underlying buffer and returns the same bitmap so calls can be chained;
            // pair it with Unlock.
            buffer.Lock();
            return self;
        }

        /// <summary>
        ///  Writeable系のバッファを参照している場合にロックを解除します
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> Unlock<T>(this IFluentBitmap<T> self) where T : WriteableBitmapBuffer
        {
            var buffer = self.GetBuffer();
            // Counterpart of Lock: it calls Unlock on the same buffer and returns self for
            // chaining.
            buffer.Unlock();
            return self;
        }

        /// <summary>
        /// ICMを実行します
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="sourceColorPath"></param>
        /// <param name="destinationColorPath"></param>
        /// <returns></returns>
        public static IFluentBitmap<T> ColorConvertEffect<T>(this IFluentBitmap<T> self,
            string sourceColorPath, string destinationColorPath)
          where T : BitmapBufferBase

        {
            // The source format is handed to the effect constructor, and both input and output
            // keep buffer type T.
            return new FluentEffectBitmap<T, T>(self, new ColorConvertEffect<T>(sourceColorPath, destinationColorPath,self.Format));
        }
    }
}
