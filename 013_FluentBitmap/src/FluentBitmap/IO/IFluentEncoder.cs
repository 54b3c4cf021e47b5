/*
 * Encoders write Source to a stream. Buffers call back through the internal interface for row-wise
 * or whole-block writing.
 */
namespace FluentBitmap.IO
{
	#region Using Directives

	using System.IO;
	using FluentBitmap.BitmapBuffers;

	#endregion

	public interface IFluentEncoder
	{
		BitmapBufferBase Source { get; set; }

		void Save(Stream stream);
	}

	/// <summary>
	/// エンコーダの中で、ビットマップバッファへの内部的なアクセスのための手段
	/// </summary>
	internal interface IFluentEncoderInternal
	{
		void WriteLine(BitmapBufferBase buffer);

		void WriteAll(RawBitmapBufferBase buffer);
	}
}
