/*
 * Scales and rotates a UtilContainerBuffer about its centre into an output sized to the print area
 * plus any negative margins. When IsClipMargin is set, which the constructor does, it then paints
 * the positive margins with the background colour. OutputWidth and OutputHeight feed
 * GetResultFormat, and EffectCore uses that format to size dst before drawing. As a result, a
 * negative margin widens the output, while a positive margin only covers part of the print area.
 */
using System.Collections.Generic;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using FluentBitmap.BitmapBuffers;
using FluentBitmap.Effects;
using System.Runtime.InteropServices;


namespace FluentBitmap.Effects
{
	/// <summary>
	/// 通常アフィン変換＋黒塗りエフェクト
	/// </summary>
	public class UtilAffineEffect : FluentBitmapEffectBase<UtilContainerBuffer>
	{
		protected Size size;
		protected Thickness margin;
		protected Point offset;
		protected double scale;
		protected double angle;
		protected Color bgColor;
		protected InterpolationTypes type;
		[MarshalAs(UnmanagedType.U1)]
		bool isClipMargin;
		/// <summary>
		/// 出力の横幅
		/// </summary>
		protected int OutputWidth
		{
			// Only negative margins grow the output. For example, Width 100 with Left -10 and
			// Right 5 gives 100 + 10 + 0 = 110, and the sum is truncated to int.
			get{
				//マージンの大きいほうを取る。
				double resizeMargin = ((-this.margin.Left > 0) ? -this.margin.Left : 0) + ((-this.margin.Right > 0) ? -this.margin.Right : 0);
				int result = (int)(this.size.Width + resizeMargin);
				return result;
			}
		}
		/// <summary>
		/// 出力の縦幅
		/// </summary>
		protected int OutputHeight
		{
			get{
				//マージンの大きいほうを取る。
				double resizeMargin = ((-this.margin.Top > 0) ? -this.margin.Top : 0) + ((-this.margin.Bottom > 0) ? -this.margin.Bottom : 0);
				int result = (int)(this.size.Height + resizeMargin);
				return result;
			}
		}	
		/// <summary>
		/// ctor
		/// </summary>
		public UtilAffineEffect(Size sz, Point pt, double s, double r, Thickness m, Color col, InterpolationTypes interpolationType)
		{
			this.size = sz;
			this.offset = pt;
			this.scale = s;
			this.angle = r;
			this.margin = m;
			this.bgColor = col;
			this.type = interpolationType;
			IsClipMargin = true;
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
		public bool IsClipMargin
		{
			[return: MarshalAs (UnmanagedType.U1)]
			get{
				return this.isClipMargin;
			}
			[param: MarshalAs (UnmanagedType.U1)]
			set{
				this.isClipMargin = value;
			}
		}

		protected override BufferFormat GetResultFormat(UtilContainerBuffer src)
		{
			BufferFormat result = new BufferFormat();;
			result.PixelWidth = this.OutputWidth;
			result.PixelHeight = this.OutputHeight;
			result.Format = src.Format;
			return result;
		}

		/// <summary>
		/// Scales and turns src about its centre and puts that centre at the middle of the print
		/// area (size, placed after any negative left and top margin), moved by offset. What the
		/// image leaves open, and with IsClipMargin the positive margins, take the background
		/// colour.
		/// </summary>
		protected override bool EffectCore(UtilContainerBuffer src, UtilContainerBuffer dst, CancellationToken token)
		{
			var source = (UtilContainerBuffer)UtilImage.Source(src, dst);
			try
			{
				// dst is resized to the output size first, so the affine call and the fills below
				// both work in output coordinates.
				var format = this.GetResultFormat(source);
				UtilImage.Fit(dst, format.PixelWidth, format.PixelHeight, format.Format);

				// The negative left and top margins become the origin of the print area, and the
				// source centre lands at its middle plus offset. For example, Left -10, Width 100
				// and offset.X 0 put the centre at x 60.
				double left = Math.Max(-this.margin.Left, 0);
				double top = Math.Max(-this.margin.Top, 0);
				UtilImage.Affine(source, dst,
					new Point(source.PixelWidth / 2.0, source.PixelHeight / 2.0),
					new Point(left + (this.size.Width / 2) + this.offset.X, top + (this.size.Height / 2) + this.offset.Y),
					this.scale, this.scale, this.angle, this.bgColor, this.type, token);

				if (this.IsClipMargin)
				{
					int w = dst.PixelWidth;
					int h = dst.PixelHeight;
					// Positive margins are painted inside the print area over the full output
					// height. For example, Left 8 with left 10 fills columns 10 to 17, and the
					// Right strip always ends at left + Width.
					if (this.margin.Left > 0)
					{
						UtilImage.Fill(dst, (int)Math.Round(left), 0, (int)Math.Round(this.margin.Left), h, this.bgColor);
					}
					if (this.margin.Right > 0)
					{
						UtilImage.Fill(dst, (int)Math.Round(left + this.size.Width - this.margin.Right), 0, (int)Math.Round(this.margin.Right), h, this.bgColor);
					}
					// The top and bottom strips span the full output width, measured from top and
					// from top + Height.
					if (this.margin.Top > 0)
					{
						UtilImage.Fill(dst, 0, (int)Math.Round(top), w, (int)Math.Round(this.margin.Top), this.bgColor);
					}
					if (this.margin.Bottom > 0)
					{
						UtilImage.Fill(dst, 0, (int)Math.Round(top + this.size.Height - this.margin.Bottom), w, (int)Math.Round(this.margin.Bottom), this.bgColor);
					}
				}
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
