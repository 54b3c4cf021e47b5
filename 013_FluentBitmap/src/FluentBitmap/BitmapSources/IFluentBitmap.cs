/*
 * Non-generic access to a bitmap's size, format and buffer, plus a covariant form whose GetBuffer
 * returns the concrete buffer type.
 */
namespace FluentBitmap.BitmapSources
{
	public interface IFluentBitmap
	{
		int PixelWidth { get; }

		int PixelHeight { get; }

		System.Windows.Media.PixelFormat Format { get; }

		int Stride { get; }

		FluentBitmap.BitmapBuffers.BitmapBufferBase GetBuffer();
	}

	/// <summary>
	///     画像を操作するための Fluent なインターフェイスです。
	/// </summary>
	public interface IFluentBitmap<out T> : IFluentBitmap, System.ICloneable
		where T : BitmapBuffers.BitmapBufferBase
	{
		new T GetBuffer();
	}
}
