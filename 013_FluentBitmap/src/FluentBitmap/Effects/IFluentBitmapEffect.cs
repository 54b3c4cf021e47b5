/*
 * Contract for effects that read src and write dst, returning a success flag, with cancellation
 * passed through a token.
 */
namespace FluentBitmap.Effects
{
	#region Using Directives

	using System.Collections.Generic;
	using System.Threading;
	using System.Windows.Media;
	using FluentBitmap.BitmapBuffers;

	#endregion

	public interface IFluentBitmapEffect<T> where T : BitmapBufferBase
	{
		/// <summary>
		/// 実装するエフェクトが対応するフォーマット一覧
		/// 各ファクトリインターフェイスでフルーエントなメソッドを生成するのに使います
		/// </summary>
		IEnumerable<PixelFormat> GetSupportFormats();

		bool Effect(T src, T dst, CancellationToken token);
	}
}
