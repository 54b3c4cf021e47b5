/*
 * Chains steps onto an IFluentBitmap: copying it, freezing the pipeline into a plain bitmap, and
 * wrapping it in a compose effect.
 */
namespace FluentBitmap
{
	#region Using Directives

	using System.Windows;
	using FluentBitmap.BitmapBuffers;
	using FluentBitmap.BitmapSources;
	using FluentBitmap.Effects;

	#endregion

	public static class FluentBitmapCoreExtensions
	{
		#region Copy

		public static IFluentBitmap<T> CloneBitmap<T>(this IFluentBitmap<T> self)
			where T : BitmapBufferBase
		{
			// Yields null when Clone returns anything other than a FluentBitmap<T>.
			// FluentEffectBitmap.Clone throws instead.
			return self.Clone() as FluentBitmap<T>;
		}

		#endregion

		/// <summary>
		/// コンパイルキャッシュの代わり
		/// このメソッド呼び出しまでの状態を保持します。
		/// </summary>
		public static IFluentBitmap<T> Cache<T>(this IFluentBitmap<T> self)
			where T : BitmapBufferBase
		{
			// Runs every pending effect now, so later reads reuse this result.
			var newbuf = self.GetBuffer();
			return new FluentBitmap<T>(newbuf);
		}

		public static IFluentBitmap<T> ManagedComposeEffect<T>(this IFluentBitmap<T> self, IFluentBitmap<BitmapBufferBase> overlay, Point pt)
			where T : BitmapBufferBase
		{
			return new FluentEffectBitmap<T, T>(self, new ManagedComposeEffect<T>(overlay, pt));
		}
	}
}
