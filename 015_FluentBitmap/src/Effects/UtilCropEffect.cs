/*
 * Crops a UtilContainerBuffer to a fixed rectangle. GetResultFormat reports the rectangle's width
 * and height in the source format, and EffectCore passes the rectangle to Crop. It disposes the
 * buffer from Source when that buffer is not src.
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
	/// クロップ切り出し＋黒塗り
	/// </summary>
	public class UtilCropEffect : FluentBitmapEffectBase<UtilContainerBuffer>
	{
		private Int32Rect cropRect;

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name = "rect">矩形領域</param>
		public UtilCropEffect(Int32Rect rect)
		{
			this.cropRect = rect;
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
			result.PixelWidth = cropRect.Width;	
			result.PixelHeight = cropRect.Height;	
			result.Format = src.Format;
			return result;
		}

		/// <summary>
		/// Unlike the affine effects, this method does not call Fit on dst first; sizing dst is
		/// left to Crop.
		/// </summary>
		protected override bool EffectCore(UtilContainerBuffer src, UtilContainerBuffer dst, CancellationToken token)
		{
			var source = UtilImage.Source(src, dst);
			try
			{
				UtilImage.Crop(source, dst, this.cropRect);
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
