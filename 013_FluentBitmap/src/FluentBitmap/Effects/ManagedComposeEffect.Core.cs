namespace FluentBitmap.Effects
{
	#region Using Directives

	using System;
	using System.Threading;
	using System.Windows.Media;
	using FluentBitmap.BitmapBuffers;

	#endregion

	public partial class ManagedComposeEffect<T>
	{
		#region Functions

		/// <summary>
		/// Copies src into dst and lays the overlay over it with its top-left at Offset, rounded to
		/// whole pixels. An overlay with alpha (Bgra32, Pbgra32) is blended, others cover; the
		/// parts outside dst are dropped.
		/// </summary>
		protected override unsafe bool EffectCore(T src, T dst, CancellationToken token)
		{
			if (!object.ReferenceEquals(src, dst))
			{
				for (int y = 0; y < src.PixelHeight; y++)
				{
					dst.SetLine(src.GetLine(y), y);
				}
			}

			using (var overlay = this.OverlayImage.GetBuffer())
			{
				int left = (int)Math.Round(this.Offset.X);
				int top = (int)Math.Round(this.Offset.Y);
				int dstBytes = dst.Format.BitsPerPixel / 8;
				int overlayBytes = overlay.Format.BitsPerPixel / 8;
				bool premultiplied = overlay.Format == PixelFormats.Pbgra32;
				bool hasAlpha = premultiplied || overlay.Format == PixelFormats.Bgra32;

				for (int y = Math.Max(0, -top); y < overlay.PixelHeight && y + top < dst.PixelHeight; y++)
				{
					token.ThrowIfCancellationRequested();

					byte* o = (byte*)overlay.GetLine(y);
					byte* d = (byte*)dst.GetLine(y + top);

					for (int x = Math.Max(0, -left); x < overlay.PixelWidth && x + left < dst.PixelWidth; x++)
					{
						byte* op = o + (x * overlayBytes);
						byte* dp = d + ((x + left) * dstBytes);
						int alpha = hasAlpha ? op[3] : 255;

						for (int c = 0; c < 3; c++)
						{
							int color = premultiplied ? op[c] : ((op[c] * alpha) + 127) / 255;
							dp[c] = (byte)Math.Min(255, color + (((dp[c] * (255 - alpha)) + 127) / 255));
						}
						if (dstBytes == 4)
						{
							dp[3] = (byte)(alpha + (((dp[3] * (255 - alpha)) + 127) / 255));
						}
					}
				}
			}
			return true;
		}

		#endregion
	}
}
