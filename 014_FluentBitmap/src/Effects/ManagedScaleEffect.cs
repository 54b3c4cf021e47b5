/*
 * Scales a raw bitmap buffer by a single factor on both axes using WPF's TransformedBitmap.
 * GetResultFormat sizes the destination from the source size and the factor. EffectCore wraps the
 * source pixels in a BitmapSource, scales it, and copies the scaled pixels straight into the
 * destination buffer's memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows;

namespace FluentBitmap.Effects
{
    /// <summary>
    /// エフェクトを作成するには、FluentBitmapEffect<T>から継承してください。
    /// また、処理したバッファフォーマットのオーバーライドをしてください。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ManagedScaleEffect<T> : FluentBitmapEffectBase<T>
        where T : FluentBitmap.BitmapBuffers.RawBitmapBufferBase
    {
        /// <summary>
        /// スケール
        /// </summary>
        public double Scale { get; set; }
        public ManagedScaleEffect(double scale)
        {
            this.Scale = scale;
        }

        public override IEnumerable<PixelFormat> GetSupportFormats()
        {
            var result = new List<PixelFormat>();
            result.Add(PixelFormats.Bgr24);
            result.Add(PixelFormats.Bgr32);
            result.Add(PixelFormats.Pbgra32);
            result.Add(PixelFormats.Bgra32);
            return result;
        }

        /// <summary>
        /// Sizes round to the nearest pixel and never drop below 1. A 101-pixel width at scale 0.5
        /// gives (int)(50.5 + 0.5) = 51, and 100 pixels at scale 0.001 gives 1.
        /// </summary>
        protected override BufferFormat GetResultFormat(T src)
        {
            return new BufferFormat()
            {
                PixelWidth = Math.Max(1, (int)(src.PixelWidth * this.Scale + 0.5)),
                PixelHeight = Math.Max(1, (int)(src.PixelHeight * this.Scale + 0.5)),
                Format = src.Format
            };
        }

        protected override bool EffectCore(T src, T dst, CancellationToken token)
        {
            // At 96 dpi the BitmapSource's size matches the buffer's pixel size. GetData supplies
            // PixelHeight × Stride bytes of source pixels.
            var srcSource = BitmapSource.Create(
                src.PixelWidth, src.PixelHeight,
                96d, 96d, src.Format,
                null,
                 src.GetData(),
                src.PixelHeight * src.Stride,
                src.Stride);
            var transformed = new System.Windows.Media.Imaging.TransformedBitmap(srcSource,
                new ScaleTransform(this.Scale, this.Scale));
            // The part of the scaled image that fits dst is copied into dst, and dst's size and stride
            // come from GetResultFormat.
            var copyRect = new Int32Rect(0, 0,
                Math.Min(transformed.PixelWidth, dst.PixelWidth),
                Math.Min(transformed.PixelHeight, dst.PixelHeight));
            // Pixels are written directly into dst's memory at dst's stride, bounded by dst's
            // PixelHeight × Stride bytes.
            transformed.CopyPixels(copyRect, dst.GetRowData(), dst.PixelHeight*dst.Stride, dst.Stride);
            return true;
        }

    }
}
