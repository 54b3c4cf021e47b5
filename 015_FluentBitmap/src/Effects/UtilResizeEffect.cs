using System.Collections.Generic;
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

		/// <summary>
		/// Accepts the same four BGR layouts as the other effects in this set.
		/// </summary>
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
			// Output takes the requested width and height directly, so aspect ratio is not
			// preserved unless the caller passes matching values.
			result.PixelWidth = resizeWidth;	
			result.PixelHeight = resizeHeight;	
			result.Format = src.Format;
			return result;
		}
	}
}
