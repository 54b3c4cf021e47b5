/*
 * Simulates a slow effect: EffectCore sleeps for a fixed number of milliseconds once per row and
 * leaves the pixels untouched. It checks the token before each row, so cancellation can be
 * exercised. The total run time is about height times the delay: for example, 100 rows at 20 ms
 * take roughly 2 seconds.
 */
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading;
using FluentBitmap.BitmapBuffers;

namespace FluentBitmap.Effects
{
    /// <summary>
    /// エフェクトを作成するには、FluentBitmapEffectBase<T>から継承してください。
    /// また、処理したバッファフォーマットのオーバーライドをしてください。
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DummyLongEffect<T> : FluentBitmapEffectBase<T>
        where T : RawBitmapBufferBase
    {
        /// <summary>
        /// Delay per row in milliseconds, handed to Thread.Sleep.
        /// </summary>
        int processTime;
        public DummyLongEffect(int time)
        {
            processTime = time;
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
        /// EffectCore()放射は、再定義することによります。 上記の作られたソース(src)の効力においてあなたはeffect処理を要求します。
        /// </summary>
        protected override bool EffectCore(T src, T dst, CancellationToken token)
        {

            int width = src.PixelWidth;
            int height = src.PixelHeight;
            int srcStride = src.Stride;
            PixelFormat pixelFormat = src.Format;
            int pixelSize = pixelFormat.BitsPerPixel / 8;
            for (int y = 0; y < height; y++)
            {
                // Cancellation is only noticed between rows, so a cancel that arrives during a
                // sleep waits up to one delay before it throws.
                token.ThrowIfCancellationRequested();
                Thread.Sleep(processTime);
                for (int x = 0; x < width; x++)
                {
                }
            }
            return true;
        }
    }
}
