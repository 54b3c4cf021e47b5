/*
 * Applies an ApfEffect built from an ImageCorrection and CorrectionParam to the buffer of a source
 * fluent bitmap, optionally writing into a separate destination bitmap. Before applying, GetBuffer
 * checks whether the parameters ask for sampling that the correction has not done yet. If so, it
 * loads a sampling image from the path given at construction, falling back to the source image
 * when the file cannot be read. That image is reduced so its shorter side is 240 pixels and
 * converted to Bgr24.
 */
using PRIVARA.OrderController.Imaging;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;
using FluentBitmap.Effects;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace FluentBitmap.BitmapSources
{
    public class FluentApfEffectedBitmap<T, U> : FluentEffectBitmap<T, U> where T : U where U : RawBitmapBufferBase
    {
        ImageCorrection _imageCorrection;
        CorrectionParam param;
        string samplingPath;

        /// <summary>
        /// Read from the Apf section of the parameters on every call.
        /// </summary>
        public bool NeedsSampling { get { return param.Apf.NeedsSampling; } }

        public bool IsSampled
        {
            get { return _imageCorrection.Sampled; }
        }

        public FluentApfEffectedBitmap(IFluentBitmap<T> origin, ImageCorrection correction, CorrectionParam parameter, string samplingFilePath) :
            base(origin, new ApfEffect<U>(correction, parameter))
        {
            this._imageCorrection = correction;
            this.param = parameter;
            this.samplingPath = samplingFilePath;

            ThrowIfNotSupportFormat(effect.GetSupportFormats());
        }

        public FluentApfEffectedBitmap(IFluentBitmap<T> origin, IFluentBitmap<T> dst, ImageCorrection correction, CorrectionParam parameter, string samplingFilePath) :
            base(origin,dst, new ApfEffect<U>(correction, parameter))
        {
            this._imageCorrection = correction;
            this.param = parameter;
            this.samplingPath = samplingFilePath;

            ThrowIfNotSupportFormat(effect.GetSupportFormats());
        }

        /// <summary>
        /// このインスタンスから指定されたピクセルフォーマットに対応したバッファを取得する
        /// </summary>
        public override T GetBuffer(CancellationToken token)
        {
            if (NeedsSampling && !IsSampled)
            {
                Trace.WriteLine("Load Sampling Image");

                var sampling = LoadSamplingImage();
                if (sampling != null)
                {
                    Trace.WriteLine("Do Sampling");
                }
            }

            // Without a destination, the effect reads and writes the same source buffer, so the
            // source's pixels are changed in place.
            var src = this.source.GetBuffer();

            if (this.destination != null)
            {
                var dot = this.destination.GetBuffer();
                effect.Effect(src, dot, token);
                return dot;
            }
            effect.Effect(src, src, token);
            return src;
        }

        /// <summary>
        /// サンプリング画像を読み込む
        /// </summary>
        protected WriteableBitmap LoadSamplingImage()
        {
            BitmapSource src;
            try
            {
                using (var fs = new FileStream(samplingPath, FileMode.Open, FileAccess.Read))
                {
                    // OnLoad decodes the whole frame before the stream is closed, and Freeze lets
                    // the result be used after it.
                    src = BitmapFrame.Create(fs, BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.OnLoad);
                    src.Freeze();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                // Any failure to open or decode the file falls back to the source's own image.
                src = source.ToBitmapSource();
            }

            var ratioW = 240d / src.PixelWidth;
            var ratioH = 240d / src.PixelHeight;
            // The larger ratio scales the shorter side to 240: 1200 x 800 gives 0.2 and 0.3, so
            // 0.3 and 360 x 240. If the shorter side is under 240, the ratio is above 1 and null
            // is returned.
            var ratio = Math.Max(ratioW,ratioH);
            WriteableBitmap dst = null;
            if (ratio <= 1)
            {
                src = src
                    .ToTransformedBitmap(new ScaleTransform(ratio, ratio))
                    .ToFormatConvertedBitmap(PixelFormats.Bgr24, null, 0);
                src.Freeze();
                dst = new WriteableBitmap(src);
                // The returned bitmap is left locked.
                dst.Lock();
            }

            return dst;
        }
    }
}
