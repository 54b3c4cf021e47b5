/*
 * Rasterizes FormattedText into a fluent bitmap. ToVisual draws the text into a DrawingVisual.
 * ToFluentBitmapSource converts the text's size from 96-dpi units to pixels at the requested dpi
 * and renders that visual through VisualExtensions.
 */
using FluentBitmap.BitmapBuffers;
using FluentBitmap.BitmapSources;
using System.Windows;
using System.Windows.Media;

namespace FluentBitmap
{
	public static class FormattedTextExtensions
	{
		/// <summary>
		/// Visualを作成します
		/// </summary>
		/// <param name="self"></param>
		/// <param name="dpi"></param>
		/// <returns></returns>
		public static Visual ToVisual(this FormattedText self, double dpi)
		{
			var drawingVisual = new DrawingVisual();
			using (var dc = drawingVisual.RenderOpen())
			{
				// The text's outline geometry is filled in black, offset by half a unit, before
				// the text itself is drawn at the origin.
				dc.DrawGeometry(Brushes.Black,null, self.BuildGeometry(new Point(0.5, 0.5)));
				dc.DrawText(self, new Point(0, 0));
			}
			return drawingVisual;
		}

		/// <summary>
		/// FluentBitmapを作成します
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="self"></param>
		/// <param name="dpi"></param>
		/// <param name="pixelFormat"></param>
		/// <returns></returns>
		public static IFluentBitmap<T> ToFluentBitmapSource<T>(this FormattedText self, double dpi, PixelFormat pixelFormat)
			where T : RawBitmapBufferBase
		{
			var vis = self.ToVisual(dpi);
			// Pixel size is size / 96 × dpi, truncated: text 192 units wide at 144 dpi gives 288
			// pixels.
			return vis.ToFluentBitmapSource<T>(
				(int)((self.Width / 96.0d) * dpi),
				(int)((self.Height / 96.0d) * dpi), dpi, dpi, pixelFormat);
		}
	}
}
