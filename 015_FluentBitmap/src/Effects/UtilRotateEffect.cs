/*
 * Rotates a buffer by a whole-degree angle with a chosen interpolation, handing source,
 * destination and token to Rotate. GetResultFormat is not overridden in this class.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.Effects;


namespace FluentBitmap.Effects
{
	/// <summary>
	/// 回転用EXエフェクトクラス
	/// </summary>
	public class UtilRotateEffect<T> : FluentBitmapEffectBase<T> where T : UtilContainerBuffer
	{		
		private int angle;
		private InterpolationTypes type;
		
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name = "angle">角度</param>
		/// <param name = "interpolationType">補完アルゴリズム</param>
		public UtilRotateEffect(double angle, InterpolationTypes interpolationType)
		{
			// The angle is truncated toward zero, so 45.9 becomes 45 and -0.5 becomes 0.
			this.angle = (int)angle;
			this.type = interpolationType;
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

		protected override bool EffectCore(T src, T dst, CancellationToken token)
		{
			// A buffer returned by Source that is not src is disposed in finally.
			var source = UtilImage.Source(src, dst);
			try
			{
				UtilImage.Rotate(source, dst, this.angle, this.type, token);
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
