/*
 * Converts a WPF Color to HSV: hue in degrees from 0 up to 360, and saturation and value from 0 to
 * 1. Each channel is first divided by 255.
 */
namespace BaseLibrary.Common
{
	#region Using Directives

	using System.Linq;
	using System.Windows.Media;

	#endregion

	static class ColorExtension
	{
		public static HSVColor ToHSV(this Color c)
		{
			var r = c.R / 255f;
			var g = c.G / 255f;
			var b = c.B / 255f;
			var colors = new[] { r, g, b };

			var max = colors.Max();
			var min = colors.Min();

			//色相
			float h;
			// Grays, where all channels match, get hue 0. Black also gets saturation 0 below.
			if (max == min)
			{
				h = 0f;
			}
			else if (max == r)
			{
				h = (((60f * (g - b) / (max - min)) + 360f) % 360f);
			}
			else if (max == g)
			{
				h = ((60f * (b - r) / (max - min)) + 120f);
			}
			else
			{
				h = ((60f * (r - g) / (max - min)) + 240f);
			}

			//彩度
			float s;
			if (max == 0)
			{
				s = 0f;
			}
			else
			{
				s = (max - min) / max;
			}

			var v = max;

			return new HSVColor()
			{
				Hue = h,
				Saturation = s,
				Value = v
			};
		}
	}
}
