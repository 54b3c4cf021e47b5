/*
 * Writes a buffer's pixels to a stream as raw bytes with no header, row by row with the stride
 * padding dropped. It can optionally swap the first and third byte of each pixel.
 */
namespace FluentBitmap.IO
{
	#region Using Directives

	using System;
	using System.IO;
	using FluentBitmap.BitmapBuffers;

	#endregion

	public sealed class RgbFluentEncoder : IFluentEncoder
	{
		#region Data
		static object _lock = new object();
		Stream _stream;

		public BitmapBufferBase Source { get; set; }

		public bool InvertRgb { get; set; }
		#endregion
		#region Functions

		public void Save(Stream stream)
		{
			if (Source == null)
			{
				throw new System.Exception("");
			}
			var src = this.Source;

			// The lock is static, so saves on any instance run one at a time.
			lock (_lock)
			{
				_stream = stream;

				if (!InvertRgb)
				{
					this.WriteLine(src);
				}
				else
				{
					this.WriteLineInvert(src);
				}
				// The caller's stream is closed here.
				_stream.Dispose();
				_stream = null;
			}
		}

		#endregion

		#region IFluentEncoderInternal
		internal unsafe void WriteLine(BitmapBufferBase buffer)
		{
			int width = buffer.PixelWidth * (buffer.Format.BitsPerPixel / 8);

			for (int row = 0; row < buffer.PixelHeight; row++)
			{
				byte* ptr = (byte*)buffer.GetLine(row);

				using (var stream = new UnmanagedMemoryStream(ptr, width))
				{
					stream.CopyTo(_stream);
				}
			}
		}
		private unsafe void WriteLineInvert(BitmapBufferBase buffer)
		{
			int bytesPerPixel = buffer.Format.BitsPerPixel / 8;
			int width = buffer.PixelWidth * bytesPerPixel;
			int step = bytesPerPixel < 3 ? 3 : bytesPerPixel;

			for (int row = 0; row < buffer.PixelHeight; row++)
			{
				byte* ptr = (byte*)buffer.GetLine(row);

				// Swaps bytes in the buffer itself, so Source holds the swapped order afterwards.
				// For example, Bgra32 at width 2 gives width 8, swapping bytes 0 and 2, then 4 and
				// 6.
				for (int col = 0; col + 2 < width; col += step)
				{
					byte b = ptr[col];
					ptr[col] = ptr[col + 2];
					ptr[col + 2] = b;
				}

				using (var stream = new UnmanagedMemoryStream(ptr, width))
				{
					stream.CopyTo(_stream);
				}
			}
		}
		#endregion
	}
}
