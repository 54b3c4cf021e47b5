using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using FluentBitmap.BitmapBuffers;

namespace FluentBitmap.Effects
{
	/// <summary>
	/// The pixel work shared by the Util effects, on 24- and 32-bit BGR buffers.
	/// </summary>
	internal static unsafe class UtilImage
	{
		/// <summary>
		/// src and dst may be one buffer (an effect run in place): the work then reads from a copy,
		/// which the caller disposes.
		/// </summary>
		public static BitmapBufferBase Source(BitmapBufferBase src, BitmapBufferBase dst)
		{
			return object.ReferenceEquals(src, dst) ? (BitmapBufferBase)src.Clone() : src;
		}

		/// <summary>
		/// Gives dst the result size and format; a buffer already of that shape is kept.
		/// </summary>
		public static void Fit(BitmapBufferBase dst, int width, int height, PixelFormat format)
		{
			if (dst.PixelWidth != width || dst.PixelHeight != height || dst.Format != format)
			{
				dst.Initialize(width, height, format);
			}
		}

		static IntPtr[] Rows(BitmapBufferBase buffer)
		{
			var rows = new IntPtr[buffer.PixelHeight];
			for (int y = 0; y < rows.Length; y++)
			{
				rows[y] = buffer.GetLine(y);
			}
			return rows;
		}

		static void SetColor(byte* p, int bytes, Color color)
		{
			p[0] = color.B;
			p[1] = color.G;
			p[2] = color.R;
			if (bytes == 4)
			{
				p[3] = color.A;
			}
		}

		/// <summary>
		/// Paints a rectangle of dst; the part outside dst is dropped.
		/// </summary>
		public static void Fill(BitmapBufferBase dst, int left, int top, int width, int height, Color color)
		{
			int bytes = dst.Format.BitsPerPixel / 8;
			int x0 = Math.Max(left, 0);
			int x1 = Math.Min(left + width, dst.PixelWidth);
			for (int y = Math.Max(top, 0); y < Math.Min(top + height, dst.PixelHeight); y++)
			{
				byte* row = (byte*)dst.GetLine(y);
				for (int x = x0; x < x1; x++)
				{
					SetColor(row + (x * bytes), bytes, color);
				}
			}
		}

		/// <summary>
		/// Copies the part of src that rect covers into dst, which is sized to rect; what lies
		/// outside src is black.
		/// </summary>
		public static void Crop(BitmapBufferBase src, BitmapBufferBase dst, Int32Rect rect)
		{
			int bytes = src.Format.BitsPerPixel / 8;
			Fit(dst, rect.Width, rect.Height, src.Format);
			Fill(dst, 0, 0, rect.Width, rect.Height, Colors.Black);

			int x0 = Math.Max(rect.X, 0);
			int x1 = Math.Min(rect.X + rect.Width, src.PixelWidth);
			for (int y = Math.Max(rect.Y, 0); y < Math.Min(rect.Y + rect.Height, src.PixelHeight) && x0 < x1; y++)
			{
				byte* s = (byte*)src.GetLine(y) + (x0 * bytes);
				byte* d = (byte*)dst.GetLine(y - rect.Y) + ((x0 - rect.X) * bytes);
				Buffer.MemoryCopy(s, d, (x1 - x0) * bytes, (x1 - x0) * bytes);
			}
		}

		/// <summary>
		/// Fills dst by mapping each of its pixels back into src: a src point p lands on
		/// dstCenter + R(angle) * (scaleX, scaleY) * (p - srcCenter), angle in degrees, clockwise.
		/// Pixels that map outside src get the background.
		/// </summary>
		public static void Affine(BitmapBufferBase src, BitmapBufferBase dst, Point srcCenter, Point dstCenter,
			double scaleX, double scaleY, double angle, Color background, InterpolationTypes type, CancellationToken token)
		{
			var rows = Rows(src);
			int bytes = src.Format.BitsPerPixel / 8;
			int w = src.PixelWidth;
			int h = src.PixelHeight;
			double rad = angle * Math.PI / 180;
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);

			for (int y = 0; y < dst.PixelHeight; y++)
			{
				token.ThrowIfCancellationRequested();
				byte* d = (byte*)dst.GetLine(y);
				double py = y + 0.5 - dstCenter.Y;

				for (int x = 0; x < dst.PixelWidth; x++)
				{
					double px = x + 0.5 - dstCenter.X;
					double sx = (((cos * px) + (sin * py)) / scaleX) + srcCenter.X - 0.5;
					double sy = (((-sin * px) + (cos * py)) / scaleY) + srcCenter.Y - 0.5;

					if (sx < -0.5 || sy < -0.5 || sx >= w - 0.5 || sy >= h - 0.5)
					{
						SetColor(d + (x * bytes), bytes, background);
					}
					else
					{
						Sample(rows, w, h, bytes, sx, sy, type, d + (x * bytes));
					}
				}
			}
		}

		static int Clamp(int v, int max)
		{
			return v < 0 ? 0 : v > max ? max : v;
		}

		/// <summary>
		/// Keys cubic weight (a = -0.5).
		/// </summary>
		static double Cubic(double t)
		{
			t = Math.Abs(t);
			if (t < 1)
			{
				return (1.5 * t * t * t) - (2.5 * t * t) + 1;
			}
			if (t < 2)
			{
				return (-0.5 * t * t * t) + (2.5 * t * t) - (4 * t) + 2;
			}
			return 0;
		}

		/// <summary>
		/// One pixel at (sx, sy) in src pixel indices. Nearest and Bilinear as named; the cubic
		/// kinds (Bicubic, Hypict, Squeeze, FantLike) use a 4x4 cubic convolution.
		/// </summary>
		static void Sample(IntPtr[] rows, int w, int h, int bytes, double sx, double sy, InterpolationTypes type, byte* output)
		{
			if (type == InterpolationTypes.Nearest)
			{
				byte* p = (byte*)rows[Clamp((int)Math.Floor(sy + 0.5), h - 1)] + (Clamp((int)Math.Floor(sx + 0.5), w - 1) * bytes);
				for (int c = 0; c < bytes; c++)
				{
					output[c] = p[c];
				}
				return;
			}

			int x0 = (int)Math.Floor(sx);
			int y0 = (int)Math.Floor(sy);
			double fx = sx - x0;
			double fy = sy - y0;
			int first = type == InterpolationTypes.Bilinear ? 0 : -1;
			int last = type == InterpolationTypes.Bilinear ? 1 : 2;

			for (int c = 0; c < bytes; c++)
			{
				double sum = 0;
				for (int j = first; j <= last; j++)
				{
					byte* row = (byte*)rows[Clamp(y0 + j, h - 1)];
					double wy = type == InterpolationTypes.Bilinear ? (j == 0 ? 1 - fy : fy) : Cubic(j - fy);
					for (int i = first; i <= last; i++)
					{
						double wx = type == InterpolationTypes.Bilinear ? (i == 0 ? 1 - fx : fx) : Cubic(i - fx);
						sum += wx * wy * row[(Clamp(x0 + i, w - 1) * bytes) + c];
					}
				}
				output[c] = (byte)(sum < 0 ? 0 : sum > 255 ? 255 : sum + 0.5);
			}
		}

		/// <summary>
		/// Turns src clockwise by angle degrees into dst. Quarter turns move pixels exactly and swap
		/// width and height at 90 and 270; other angles fit the turned image into its bounding box
		/// on black.
		/// </summary>
		public static void Rotate(BitmapBufferBase src, BitmapBufferBase dst, int angle, InterpolationTypes type, CancellationToken token)
		{
			int w = src.PixelWidth;
			int h = src.PixelHeight;
			int a = ((angle % 360) + 360) % 360;

			if (a % 90 != 0)
			{
				double rad = a * Math.PI / 180;
				int bw = (int)Math.Ceiling((Math.Abs(w * Math.Cos(rad)) + Math.Abs(h * Math.Sin(rad))) - 1e-9);
				int bh = (int)Math.Ceiling((Math.Abs(w * Math.Sin(rad)) + Math.Abs(h * Math.Cos(rad))) - 1e-9);
				Fit(dst, bw, bh, src.Format);
				Affine(src, dst, new Point(w / 2.0, h / 2.0), new Point(bw / 2.0, bh / 2.0), 1, 1, a, Colors.Black, type, token);
				return;
			}

			bool swap = a == 90 || a == 270;
			Fit(dst, swap ? h : w, swap ? w : h, src.Format);
			var rows = Rows(src);
			int bytes = src.Format.BitsPerPixel / 8;

			for (int y = 0; y < dst.PixelHeight; y++)
			{
				token.ThrowIfCancellationRequested();
				byte* d = (byte*)dst.GetLine(y);
				for (int x = 0; x < dst.PixelWidth; x++)
				{
					int sx = a == 0 ? x : a == 90 ? y : a == 180 ? w - 1 - x : w - 1 - y;
					int sy = a == 0 ? y : a == 90 ? h - 1 - x : a == 180 ? h - 1 - y : x;
					byte* s = (byte*)rows[sy] + (sx * bytes);
					for (int c = 0; c < bytes; c++)
					{
						d[(x * bytes) + c] = s[c];
					}
				}
			}
		}

		/// <summary>
		/// Weighted-average smoothing with the 3x3 kernel 1 2 1 / 2 4 2 / 1 2 1; edges repeat.
		/// </summary>
		public static void Smooth(BitmapBufferBase src, BitmapBufferBase dst, CancellationToken token)
		{
			var rows = Rows(src);
			int bytes = src.Format.BitsPerPixel / 8;
			int w = src.PixelWidth;
			int h = src.PixelHeight;

			for (int y = 0; y < h; y++)
			{
				token.ThrowIfCancellationRequested();
				byte* d = (byte*)dst.GetLine(y);
				for (int x = 0; x < w; x++)
				{
					for (int c = 0; c < bytes; c++)
					{
						int sum = 0;
						for (int j = -1; j <= 1; j++)
						{
							byte* row = (byte*)rows[Clamp(y + j, h - 1)];
							for (int i = -1; i <= 1; i++)
							{
								sum += (2 - Math.Abs(i)) * (2 - Math.Abs(j)) * row[(Clamp(x + i, w - 1) * bytes) + c];
							}
						}
						d[(x * bytes) + c] = (byte)((sum + 8) / 16);
					}
				}
			}
		}
	}
}
