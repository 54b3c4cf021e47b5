/*
 * Smooths an image with a weighted average, for 24- and 32-bit BGR formats. The output keeps the
 * source's width, height and format. EffectCore sizes dst to the source and then smooths into it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.Effects;


namespace FluentBitmap.Effects
{
	/// <summary>
	/// エフェクトのサンプル実装です。加重平均法の平滑化エフェクトです。
	/// </summary>
	public class ExSmoothEffect<T> : FluentBitmapEffectBase<T> where T : RawBitmapBufferBase
	{		
		public ExSmoothEffect():base()
		{
		}

		public override IEnumerable<PixelFormat> GetSupportFormats()
		{
			return new List<PixelFormat>(
				new PixelFormat[]{
					PixelFormats.Bgr24,
					PixelFormats.Bgr32,
					PixelFormats.Pbgra32, 
					PixelFormats.Bgra32
				});
		}
		protected override BufferFormat GetResultFormat(T src)
		{
			BufferFormat result = new BufferFormat();;
			result.PixelWidth = src.PixelWidth;		//０タッチで出力作成
			result.PixelHeight = src.PixelHeight;	//０タッチで出力作成
			result.Format = src.Format;				//０タッチで出力作成
			return result;
		}

		/// <summary>
		/// When Source returns a buffer other than src, that buffer belongs to this call and is
		/// disposed in finally; src itself is left to the caller.
		/// </summary>
		protected override bool EffectCore(T src, T dst, CancellationToken token)
		{
			var source = UtilImage.Source(src, dst);
			try
			{
				UtilImage.Fit(dst, source.PixelWidth, source.PixelHeight, source.Format);
				UtilImage.Smooth(source, dst, token);
			}
			finally
			{
				if (source != src)
				{
					source.Dispose();
				}
			}
			return true;
		}
	}
}
