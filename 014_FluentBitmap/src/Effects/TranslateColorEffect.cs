/*
 * Converts a raw bitmap buffer into a caller-chosen pixel format through ImageCorrection, using a
 * single call over the whole image. GetResultFormat keeps the source width and height but takes
 * the format given to the constructor, so the destination is laid out for that format. EffectCore
 * then hands both buffers' memory and strides to TranslateColor. Cancellation is checked once
 * before the conversion starts and is then forwarded to the converter by setting its Cancel flag.
 */
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading;
using System.Diagnostics;
using FluentBitmap.BitmapBuffers;
using PRIVARA.OrderController.Imaging;

namespace FluentBitmap.Effects
{
    /// <summary>
    /// エフェクトを作成するには、FluentBitmapEffectBase<T>から継承してください。
    /// また、処理したバッファフォーマットのオーバーライドをしてください。
    /// 
    /// 私たちは、ICM のためのエフェクトを作成するために必要なデータを実装します。
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TranslateColorEffect<T> : FluentBitmapEffectBase<T>
        where T : RawBitmapBufferBase
    {
        ImageCorrection _imageCorrection; 
        /// <summary>
        /// Target pixel format, used both to size the destination and in the conversion call.
        /// </summary>
        private PixelFormat dstFormat;
        public TranslateColorEffect(PixelFormat format)
        {
            _imageCorrection = new ImageCorrection();
            this.dstFormat = format;
        }

        /// <summary>
        /// どのくらいのフォーマットが、このエフェクトの効力においてサポートされますか
        /// </summary>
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
        /// Only the format changes: a 640×480 Bgr24 source with dstFormat Bgra32 gives a 640×480
        /// Bgra32 destination.
        /// </summary>
        protected override BufferFormat GetResultFormat(T src)
        {
            return new BufferFormat()
            {
                PixelWidth = src.PixelWidth,
                PixelHeight = src.PixelHeight,
                Format = dstFormat
            };
        }

        /// <summary>
        /// EffectCore()放射は、再定義することによります。 上記の作られたソース(src)の効力においてあなたはeffect処理を要求します。
        /// </summary>
        protected override bool EffectCore(T src, T dst, CancellationToken token)
        {
            //キャンセル判定
            if(token.IsCancellationRequested)
            {
                Trace.WriteLine("★★★ICM前のキャンセル");
                // When cancellation is already requested, false is returned and dst is left
                // untouched.
                return false;
            }
            int width = src.PixelWidth;
            int height = src.PixelHeight;
            int srcStride = src.Stride;
            int dstStride = dst.Stride;
            PixelFormat pixelFormat = src.Format;
            var srcData = src.GetRowData();
            var dstData = dst.GetRowData();
            int pixelSize = pixelFormat.BitsPerPixel / 8;
          
            // TranslateColor runs as one call with no row loop here. From this point on,
            // cancelling sets the converter's Cancel flag instead of the code checking the token.
            token.Register(() =>
            {
                _imageCorrection.Cancel = true;
                Trace.WriteLine("★★★ICMのキャンセル");
            });
            // Source and destination strides are passed separately because the two formats can
            // differ in bytes per pixel.
            _imageCorrection.TranslateColor(srcData, width, height, srcStride, dstData, dstStride, dstFormat);
            return true;
        }
    }
}
