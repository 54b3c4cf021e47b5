/*
 * Scales an image uniformly, rotates it about its centre and draws it with bilinear interpolation
 * into a black background. The output is the size area plus margins. The Int32Rect margin is read
 * with X and Y as the left and top margins and Width and Height as the right and bottom ones.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.Effects;


namespace FluentBitmap.Effects
{
	public class UtilSimpleAffineEffect : FluentBitmapEffectBase<UtilContainerBuffer>
	{
		Size size;
		Int32Rect margin;
		Point offset;
		double scale;
		double angle;

		/// <summary>
		/// ctor
		/// </summary>
		public UtilSimpleAffineEffect(Size sz, Point pt, double s, double r, Int32Rect m)
		{
			this.size = sz;
			this.offset = pt;
			this.scale = s;
			this.angle = r;
			this.margin = m;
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
			// For example, size 100x50 with margin (10, 5, 20, 15) gives 100 + 10 + 20 = 130 by 50
			// + 5 + 15 = 70, and each sum is truncated to int.
			int outputX= (int)(this.size.Width + (this.margin.X + this.margin.Width));
			int outputY = (int)(this.size.Height + (this.margin.Y + this.margin.Height));			
			result.PixelWidth = outputX;	
			result.PixelHeight = outputY;	
			result.Format = src.Format;
			return result;
		}

		/// <summary>
		/// Scales and turns src about its centre and puts that centre at the middle of the size
		/// area, which starts at the left and top margin, moved by offset; the rest is black.
		/// </summary>
		protected override bool EffectCore(UtilContainerBuffer src, UtilContainerBuffer dst, CancellationToken token)
		{
			var source = (UtilContainerBuffer)UtilImage.Source(src, dst);
			try
			{
				var format = this.GetResultFormat(source);
				UtilImage.Fit(dst, format.PixelWidth, format.PixelHeight, format.Format);
				// The target centre is margin.X + Width/2 + offset.X, and likewise for y. With the
				// example above and no offset, the source centre lands at (60, 30).
				UtilImage.Affine(source, dst,
					new Point(source.PixelWidth / 2.0, source.PixelHeight / 2.0),
					new Point(this.margin.X + (this.size.Width / 2) + this.offset.X, this.margin.Y + (this.size.Height / 2) + this.offset.Y),
					this.scale, this.scale, this.angle, Colors.Black, InterpolationTypes.Bilinear, token);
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
