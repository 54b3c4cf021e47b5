/*
 * Base for effects. Derived classes list their supported formats and implement EffectCore. The
 * one-argument Effect allocates an output sized by GetResultFormat before calling EffectCore,
 * while the two-argument form writes into a buffer the caller supplies.
 */
namespace FluentBitmap.Effects
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Windows.Media;
	using BaseLibrary.Common;
	using FluentBitmap.BitmapBuffers;
	using FluentBitmap.BitmapSources;

	#endregion

	/**
	 * 任意の出力サイズ、バッファサイズを得たいときは
	 * 派生クラスで EffectCore( src, dst, token) を呼ぶ前に
	 * GetResultFormat を上書きする
	 */
	public abstract class FluentBitmapEffectBase<T> : IFluentBitmapEffect<T>
		where T : BitmapBufferBase
	{
		#region Functions

		public abstract IEnumerable<PixelFormat> GetSupportFormats();

		protected abstract bool EffectCore(T src, T dst, CancellationToken token);

		public virtual T Effect(T buffer, CancellationToken token)
		{
			// T needs a public parameterless constructor, or Activator throws
			// MissingMethodException.
			var dst = Activator.CreateInstance<T>();
			var format = this.GetResultFormat(buffer);
			dst.Initialize(format.PixelWidth, format.PixelHeight, format.Format);
			// The success flag is dropped, and dst is returned even when EffectCore reports
			// failure.
			this.EffectCore(buffer, dst, token);
			return dst;
		}

		public bool Effect(T src, T dst, CancellationToken token)
		{
			return this.EffectCore(src, dst, token);
		}

		#endregion

		#region Utility Functions

		protected virtual BufferFormat GetResultFormat(T src)
		{
			// By default the output copies the source's width, height and format.
			var format = new BufferFormat();
			format.PixelWidth = src.PixelWidth;
			format.PixelHeight = src.PixelHeight;
			format.Format = src.Format;
			return format;
		}

		#endregion
		#region Structure

		public class BufferFormat
		{
			public int PixelWidth { get; set; }

			public int PixelHeight { get; set; }

			public PixelFormat Format { get; set; }
		}

		#endregion
	}
}
