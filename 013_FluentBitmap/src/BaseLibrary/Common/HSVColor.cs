/*
 * Holds hue, saturation and value as floats and turns them back into an RGB Color by the
 * six-sector HSV formula, clamping each channel to a byte.
 */
namespace BaseLibrary.Common
{
	#region Using Directives

	using System.Windows.Media;

	#endregion

	struct HSVColor
	{
		#region Properties

		public float Hue { get; set; }

		public float Saturation { get; set; }

		public float Value { get; set; }

		#endregion

		#region Functions

		public static HSVColor FromHSV(float h, float s, float v)
		{
			return new HSVColor()
			{
				Hue = h,
				Saturation = s,
				Value = v
			};
		}

		public override string ToString()
		{
			return $"H:{this.Hue} S:{this.Saturation} V:{this.Value}";
		}

		public Color ToRGB()
		{
			var h = this.Hue;
			var s = this.Saturation;
			var v = this.Value;

			// hh picks the 60-degree sector and ff the fraction within it. For example, h 90, s 1,
			// v 1 gives hh 1, ff 0.5 and q 0.5, so FromRGB(0.5, 1, 0) yields (127, 255, 0).
			var hh = (int)(h / 60d) % 6;
			var ff = (h / 60) - hh;
			var p = v * (1 - s);
			var q = v * (1 - ff * s);
			var t = v * (1 - (1 - ff) * s);

			switch (hh)
			{
				case 0:
					return FromRGB(v, t, p);
				case 1:
					return FromRGB(q, v, p);
				case 2:
					return FromRGB(p, v, t);
				case 3:
					return FromRGB(p, q, v);
				case 4:
					return FromRGB(t, p, v);
				case 5:
					return FromRGB(v, p, q);
				default:
					// Reached for hues at or below -60, because the int cast truncates toward zero
					// and the remainder keeps the sign.
					throw new System.InvalidOperationException();
			}
		}

		private Color FromRGB(float fr, float fg, float fb)
		{
			var r = fr * 255;
			var g = fg * 255;
			var b = fb * 255;

			var br = (byte)(r < 0 ? 0 : r > 255 ? 255 : r);
			var bg = (byte)(g < 0 ? 0 : g > 255 ? 255 : g);
			var bb = (byte)(b < 0 ? 0 : b > 255 ? 255 : b);

			return Color.FromRgb(br, bg, bb);
		}

		#endregion
	}
}
