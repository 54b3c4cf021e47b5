/*
 * Wraps an ImageCorrection object as a bitmap effect. EffectCore passes raw source and destination
 * pixel pointers to ImageCorrection.DoCorrection with Param. Before that, when the parameters ask
 * for sampling and none is held, it samples a downscaled copy of the image read from SamplingPath.
 * LoadIntermediateImage reads that file and falls back once to OriginalPath, and both sampling and
 * red-eye detection depend on it. The ImageCorrection instance is the shared state: it holds
 * sampling results, ClearSampling replaces it, CopyCorrection shares another effect's instance,
 * and Dispose releases it.
 */
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.Logging;
using FluentBitmap.BitmapBuffers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FluentBitmap.Effects
{
    /// <summary>
    /// T supplies the width, height, stride, format and row pointers that EffectCore hands to the
    /// correction.
    /// </summary>
    public class ApfEffect<T> : FluentBitmapEffectBase<T>, IDisposable where T : RawBitmapBufferBase
    {

        /// <summary>
        /// FluentBitmap用の補正をまとめたクラス
        /// </summary>
        private ImageCorrection _imageCorrection;

        /// <summary>
        /// 補正でつかう設定
        /// </summary>
        public CorrectionParam Param { get; set; }

        /// <summary>
        /// 画像のパス
        /// </summary>
        public string OriginalPath { get; set; }

        /// <summary>
        /// サンプリングつかう画像のパス
        /// </summary>
        public string SamplingPath { get; set; }

        /// <summary>
        /// サンプリングをするか
        /// </summary>
        public bool NeedsSampling
        {
            // Reads straight through Param, which is not null-checked, so Param must be set before
            // this is used.
            get { return Param.Apf.NeedsSampling; }
        }

        /// <summary>
        /// サンプリング済かどうか
        /// </summary>
        public bool IsSampled
        {
            get { return _imageCorrection.Sampled; }
        }

        /// <summary>
        /// 顔検出されたかどうか
        /// </summary>
        public bool IsFaceDetected
        {
            // Reads FaceInfo from whichever ImageCorrection is current, so it follows any
            // replacement made by ClearSampling or CopyCorrection.
            get { return _imageCorrection.FaceInfo.FaceNum != 0; }
        }

        /// <summary>
        /// 赤目補正処理をスキップするか。
        /// 画像調整でしか使っていない
        /// </summary>
        public bool SkipRedeyeRemove { get; set; }


        /// <summary>
        /// ApfEffectのコンストラクタ
        /// </summary>
        /// <param name="correction">画像に対して実行する補正の情報</param>
        /// <param name="parameter">画像に対して実行する補正のパラメーター</param>
        public ApfEffect(ImageCorrection correction, CorrectionParam parameter)
            : this(correction, parameter, String.Empty) { }

        /// <summary>
        /// ApfEffectのコンストラクタ
        /// </summary>
        /// <param name="correction">画像に対して実行する補正の情報</param>
        /// <param name="parameter">画像に対して実行する補正のパラメーター</param>
        /// <param name="samplingFilePath">サンプリング用の画像のパス</param>
        public ApfEffect(ImageCorrection correction, CorrectionParam parameter, string samplingFilePath)
        {
            this._imageCorrection = correction;
            this.Param = parameter;
            // The two-argument constructor passes an empty string here, and EffectCore skips
            // automatic sampling when SamplingPath is empty.
            this.SamplingPath = samplingFilePath;
        }

        /// <summary>
        /// 画像のサンプリングを行う。
        /// 補正実行時に必要な場合のみ自動で実行する。
        /// UIスレッドにもっていくということは推奨しない。
        /// </summary>
        /// <param name="samplingImage">サンプリング用の画像</param>
        public virtual void Sampling(BitmapSource samplingImage)
        {
            // LoadIntermediateImage returns null when both reads fail, and sampling is then
            // skipped with IsSampled unchanged.
            if (samplingImage == null)
            {
                return;
            }

            //240 pixel ( 横 or 縦) を超えるなら縮小を行う
            double wratio = 240d / samplingImage.PixelWidth;
            double hratio = 240d / samplingImage.PixelHeight;
            // The larger ratio makes the shorter side land at 240 pixels. For 4000x3000, wratio is
            // 0.06 and hratio is 0.08, so the sample is 320x240. For 200x1000 the ratio is 1.2, so
            // nothing is sampled.
            double ratio = Math.Max(wratio, hratio);

            WriteableBitmap samplingData = null;
            //拡大を行う可能性はない
            if (ratio <= 1)
            {
                // Converting to Bgr24 means DoSampling always receives 3 bytes per pixel, whatever
                // the file's format.
                samplingImage = samplingImage.ToTransformedBitmap(new ScaleTransform(ratio, ratio))
                    .ToFormatConvertedBitmap(PixelFormats.Bgr24, null, 0);

                samplingImage.Freeze();

                samplingData = new WriteableBitmap(samplingImage);

            }

            if (samplingData != null)
            {
                // Lock and Unlock bracket the time the native call reads BackBuffer.
                samplingData.Lock();

                Trace.WriteLine("Do Sampling");
                Trace.WriteLine(SamplingPath);
                this._imageCorrection.DoSampling(samplingData.BackBuffer, samplingData.PixelWidth, samplingData.PixelHeight, samplingData.BackBufferStride);
                samplingData.Unlock();

            }

        }

        /// <summary>
        /// 保持したサンプリングを開放する
        /// </summary>
        public void ClearSampling()
        {
            // Discards the held sampling together with every other state of the old instance, so
            // the next EffectCore works on a fresh ImageCorrection.
            this._imageCorrection = new ImageCorrection();

        }

        public void CopyCorrection(ApfEffect<T> origin)
        {
            // Shares the same instance rather than a copy, so disposing either effect disposes the
            // correction both of them use.
            this._imageCorrection = origin._imageCorrection;
        }

        public override IEnumerable<PixelFormat> GetSupportFormats()
        {
            List<PixelFormat> supports = new List<PixelFormat>();

            supports.Add(PixelFormats.Bgr24);
            supports.Add(PixelFormats.Bgr32);
            supports.Add(PixelFormats.Pbgra32);
            supports.Add(PixelFormats.Bgra32);
            return supports;
        }

        protected override bool EffectCore(T src, T dst, CancellationToken token)
        {
            // A token already cancelled returns false before any sampling or file reading.
            if (token.IsCancellationRequested)
                return false;


            //サンプリング
            if (NeedsSampling && !IsSampled && !String.IsNullOrEmpty(this.SamplingPath))
            {

                Trace.WriteLine("Load Sampling Image");

                // Sampling runs lazily on the first correction that needs it. If loading fails,
                // Sampling receives null and correction proceeds unsampled.
                BitmapSource bitmapData = LoadIntermediateImage();
                this.Sampling(bitmapData);

            }


            int w = src.PixelWidth;
            int h = src.PixelHeight;
            int stride = src.Stride;
            PixelFormat pixelFormat = src.Format;
            IntPtr srcPoint = src.GetRowData();
            IntPtr dstPoint = dst.GetRowData();

            // Bytes per pixel: 3 for Bgr24 and 4 for the three 32-bit supported formats.
            int ch = pixelFormat.BitsPerPixel / 8;

            // While the registration is active, cancelling the token sets the Cancel flag on the
            // ImageCorrection during DoCorrection. True is still returned once DoCorrection comes
            // back.
            using (token.Register(this.Cancel))
            {
                // Copied on every run because the ImageCorrection may have been replaced since the
                // property was set.
                this._imageCorrection.SkipRedeyeRemove = this.SkipRedeyeRemove;
                this._imageCorrection.DoCorrection(srcPoint, w, h, stride, dstPoint, Param);

                return true;
            }
        }

        /// <summary>
        /// 赤目だけを検出するメソッド
        /// </summary>
        /// <param name="originalWidth">元画像の幅</param>
        /// <param name="originalHeight">元画像の高さ</param>
        /// <returns>検出された赤目の情報</returns>
        public List<Point> DoRedEyeDetection(double originalWidth, double originalHeight)
        {
            //インスタンスやコレクションの初期化
            SpecifiedEyePoint[] specifiedEyePoints = null;

            BitmapSource original = LoadIntermediateImage();

            FormatConvertedBitmap img = original.ToFormatConvertedBitmap(PixelFormats.Bgr24, null, 0);

            // When no converted image is obtained, the result is an empty list instead of an
            // exception.
            if (img == null)
            {
                Log.OutputLog(LogLevel.Debug, "Failed to Load Image.");
                return new List<Point>();
            }

            //EglRedEye処理
            Size realSize = new Size(img.PixelWidth, img.PixelHeight);
            // The image is not downscaled here, so detected positions are in the loaded image's
            // pixels.
            WriteableBitmap imgData = new WriteableBitmap(img);
            imgData.Lock();
            //ピクセルラスターフォーマットが24bpp BGRで固定
            this._imageCorrection.DoRedEyeDetection(imgData.BackBuffer, imgData.PixelWidth, imgData.PixelHeight, imgData.BackBufferStride,
                    ref specifiedEyePoints);
            imgData.Unlock();

            List<Point> points = new List<Point>();

            // Relies on DoRedEyeDetection assigning specifiedEyePoints through ref, since it
            // starts as null.
            foreach (SpecifiedEyePoint item in specifiedEyePoints)
            {
                // Rescales from the loaded image to the caller's size. An eye at (150,100) in a
                // 600x400 sampling image with an original of 3000x2000 becomes (750,500).
                points.Add(new Point((item.PosX / realSize.Width) * originalWidth,
                                    (item.PosY / realSize.Height) * originalHeight));
            }

            return points;
        }

        /// <summary>
        /// サンプリングしようとして失敗した場合も含めたので補正処理実行用の画像を読み込む
        /// </summary>
        /// <returns>補正処理実行用の画像</returns>
        protected BitmapSource LoadIntermediateImage()
        {
            BitmapSource source = null;
            string imagePath = this.SamplingPath;

            // Two attempts are made: the first uses SamplingPath and the second uses OriginalPath.
            int tryCount = 2;

            for (int i = tryCount; i > 0; i--)
            {
            	try
            	{
                    using(FileStream fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read)){
                    	// OnLoad reads all pixels before the stream closes, so the frame outlives
                    	// the FileStream. Freeze lets other threads use it.
                    	source = BitmapFrame.Create(
                            fs,
                            BitmapCreateOptions.IgnoreColorProfile,
                            BitmapCacheOption.OnLoad
                        );
                        source.Freeze();
                        
                    }
            	}
            	catch(Exception e)
            	{
            		Trace.WriteLine(e);
            		// A failure on OriginalPath ends the loop with null. This covers both the
            		// second attempt and a SamplingPath equal to OriginalPath.
            		if (imagePath == this.OriginalPath)
                    {
                    	source = null;
                    	break;
                    }
                    imagePath = this.OriginalPath;

                    Log.OutputLog(LogLevel.Debug, "Retry Sampling with: " + imagePath);
                    continue;
            	}
            	
                

                // Reached only after a successful load, so a working SamplingPath is never
                // followed by a read of OriginalPath.
                break;
            }

            return source;
        }

        #region IDisposable Support

        ~ApfEffect()
        {
            // Passing false means the finalizer only sets IsDisposed and never touches the
            // ImageCorrection.
            this.Dispose(false);
        }

        public bool IsDisposed { get; protected set; }

        protected void ThrowIfDisposed()
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose(true) has already released the
            // correction.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the ImageCorrection is disposed at most once.
            if (this.IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                this._imageCorrection.Dispose();
            }

            this.IsDisposed = true;
        }

        #endregion

        private void Cancel()
        {
            // Setting this flag is how token cancellation reaches DoCorrection while it is
            // running.
            this._imageCorrection.Cancel = true;
        }

    }
}
