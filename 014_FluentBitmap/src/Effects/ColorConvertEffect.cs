/*
 * Converts a bitmap buffer between two color profiles, given as file paths, one row at a time, and
 * copies it unchanged when no transform can be made. The constructor stores the two paths and
 * creates one ImageCorrection. EffectCore builds a transform from the paths. For each row it reads
 * the source line, translates it into the destination line and writes that line back. Cancellation
 * reaches the converter in two ways: the token callback sets the ImageCorrection Cancel flag, and
 * the row loop checks the token before each row.
 */
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Media;
using System.Threading;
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
    public class ColorConvertEffect<T> : FluentBitmapEffectBase<T>
        where T : BitmapBufferBase
    {
        /// <summary>
        /// One converter per effect instance: EffectCore both builds transforms with it and sets
        /// its Cancel flag from the token.
        /// </summary>
        ImageCorrection _imageCorrection;
        public string SourceColorContextPath { get; set; }
        public string DestinationColorContextPath { get; set; }
        public ColorConvertEffect(string sourcePath, string destinationPath,PixelFormat format)
        {
            _imageCorrection = new ImageCorrection();
            SourceColorContextPath = sourcePath;
            DestinationColorContextPath = destinationPath;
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

            token.Register(() =>
            {
                _imageCorrection.Cancel = true;
            });

            // The transform is disposed when the using block ends, after every row has been
            // converted or the loop has thrown.
            using (var transform = _imageCorrection.CreateTransform(SourceColorContextPath,DestinationColorContextPath))
            {
                // When no transform can be built, the pixels are copied unchanged and false is
                // returned instead of true.
                if (transform == null)
                {
                    CopyBuffer(src, dst, token);
                    return false;
                }

                for (int y = 0; y < height; y++)
                {
                    token.ThrowIfCancellationRequested();
                    var srcRowData = src.GetLine(y);
                    var dstRowData = dst.GetLine(y);
                    // Each row is converted on its own, with the source pixel width and source
                    // format passed along.
                    _imageCorrection.TranslateColorGeneral(transform,srcRowData, src.PixelWidth, dstRowData, pixelFormat);
                    dst.SetLine(dstRowData, y);
                }
            }
            return true;
        }

        /// <summary>
        /// 変換せずにバッファをコピーします
        /// </summary>
        private void CopyBuffer(T src, T dst, CancellationToken token)
        {
            // This is a reference comparison: when src and dst are the same buffer the pixels are
            // already in place, so nothing is copied.
            if ((object)src == (object)dst)
            {
                return;
            }
            // Rows are counted by dst's height and read from src by the same index, so src needs
            // at least as many rows as dst.
            for (int y = 0; y < dst.PixelHeight; y++)
            {
                token.ThrowIfCancellationRequested();
                var srcRowData = src.GetLine(y);
                dst.GetLine(y);
                dst.SetLine(srcRowData, y);
            }
        }
    }
}
