/*
 * Resizes a UtilContainerBuffer to a fixed width and height. After fitting dst to the target size,
 * it maps the source centre onto the output centre, using separate horizontal and vertical scales
 * and bicubic interpolation.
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
	/// リサイズ用EXエフェクトクラス
	/// </summary>
	public class UtilResizeEffect : FluentBitmapEffectBase<UtilContainerBuffer>
	{
		private int resizeWidth;
		private int resizeHeight;

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name = "width">リサイズ後の横幅</param>
		/// <param name = "height">リサイズ後の縦幅</param>
		public UtilResizeEffect(int width, int height)
		{
			this.resizeWidth = width;
			this.resizeHeight = height;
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
		protected override BufferFormat GetResultFormat(UtilContainerBuffer src)
		{
			BufferFormat result = new BufferFormat();;
			result.PixelWidth = resizeWidth;	
			result.PixelHeight = resizeHeight;	
			result.Format = src.Format;
			return result;
		}

		/// <summary>
		/// Scales src to the requested size with cubic interpolation.
		/// </summary>
		protected override bool EffectCore(UtilContainerBuffer src, UtilContainerBuffer dst, CancellationToken token)
		{
			// A buffer returned by Source that is not src is owned by this call and disposed in
			// finally.
			var source = (UtilContainerBuffer)UtilImage.Source(src, dst);
			try
			{
				var format = this.GetResultFormat(source);
				UtilImage.Fit(dst, format.PixelWidth, format.PixelHeight, format.Format);
				// Each scale is target size over source size for its own axis. Resizing 200x100 to
				// 100x100 gives 0.5 and 1.0, so the aspect ratio can change. The angle is fixed at
				// 0 and the background at black.
				UtilImage.Affine(source, dst,
					new Point(source.PixelWidth / 2.0, source.PixelHeight / 2.0),
					new Point(format.PixelWidth / 2.0, format.PixelHeight / 2.0),
					(double)format.PixelWidth / source.PixelWidth, (double)format.PixelHeight / source.PixelHeight,
					0, Colors.Black, InterpolationTypes.Bicubic, token);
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
