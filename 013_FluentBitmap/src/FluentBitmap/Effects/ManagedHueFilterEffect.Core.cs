namespace FluentBitmap.Effects
{
	#region Using Directives

	using System;
	using System.Threading;
	using System.Windows.Media;
	using BaseLibrary.Common;
	using FluentBitmap.BitmapBuffers;

	#endregion

	public partial class ManagedHueFilterEffect<T>
	{
		#region Functions

		/// <summary>
		/// Pixels whose hue lies within SelectionRange degrees of Hue keep their colour, with value
		/// raised to SelectionGamma; all others lose their colour (saturation 0), with value raised
		/// to UnselectionGamma. A fourth byte is kept as it is.
		/// </summary>
		protected override unsafe bool EffectCore(T src, T dst, CancellationToken token)
		{
			int bytes = src.Format.BitsPerPixel / 8;

			for (int y = 0; y < src.PixelHeight; y++)
			{
				token.ThrowIfCancellationRequested();

				byte* s = (byte*)src.GetLine(y);
				byte* d = (byte*)dst.GetLine(y);

				for (int x = 0; x < src.PixelWidth; x++)
				{
					byte* sp = s + (x * bytes);
					byte* dp = d + (x * bytes);

					var hsv = Color.FromRgb(sp[2], sp[1], sp[0]).ToHSV();
					// Distance between the two hues around the circle, 0..180.
					var distance = Math.Abs(((((hsv.Hue - this.Hue) % 360) + 540) % 360) - 180);
					var selected = distance <= this.SelectionRange;

					var value = (float)Math.Pow(hsv.Value, selected ? this.SelectionGamma : this.UnselectionGamma);
					var rgb = HSVColor.FromHSV(hsv.Hue, selected ? hsv.Saturation : 0f, value).ToRGB();

					if (bytes == 4)
					{
						dp[3] = sp[3];
					}
					dp[0] = rgb.B;
					dp[1] = rgb.G;
					dp[2] = rgb.R;
				}
			}
			return true;
		}

		#endregion
	}
}
