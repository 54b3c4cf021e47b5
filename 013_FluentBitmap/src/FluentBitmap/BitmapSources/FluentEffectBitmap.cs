/*
 * Wraps a source bitmap and an effect so that asking for the buffer runs the effect at that
 * moment. The effect runs either in place on the source's buffer or into a separate destination's
 * buffer. Dimensions and format always come from the source, and the constructors reject sources
 * whose format the effect does not list.
 */
namespace FluentBitmap.BitmapSources
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Windows.Media;
	using FluentBitmap.BitmapBuffers;
	using FluentBitmap.Effects;

	#endregion

	/// <summary>
	///     画像に指定のエフェクトを適応します。
	/// </summary>
	public class FluentEffectBitmap<T, U> : IFluentBitmap<T>
		where T : U
		where U : BitmapBufferBase
	{
		#region Data

		protected IFluentBitmap<T> source;

		/// <summary>
		/// Null with the two-argument constructor, which makes GetBuffer apply the effect in place.
		/// </summary>
		protected IFluentBitmap<T> destination;

		protected IFluentBitmapEffect<U> effect;

		#endregion

		#region Constructors

		public int PixelWidth
		{
			get { return source.PixelWidth; }
		}

		public int PixelHeight
		{
			get { return source.PixelHeight; }
		}

		public PixelFormat Format
		{
			get { return source.Format; }
		}

		public int Stride
		{
			get { return source.Stride; }
		}

		public FluentEffectBitmap(IFluentBitmap<T> origin, IFluentBitmapEffect<U> effect)
		{
			source = origin;

			this.effect = effect;

			// Runs after source is set, because the check reads Format from it.
			this.ThrowIfNotSupportFormat(effect.GetSupportFormats());
		}

		public FluentEffectBitmap(IFluentBitmap<T> origin, IFluentBitmap<T> dst, IFluentBitmapEffect<U> effect)
		{
			source = origin;
			destination = dst;

			this.effect = effect;

			this.ThrowIfNotSupportFormat(effect.GetSupportFormats());
		}

		#endregion

		#region Functions

		public virtual T GetBuffer()
		{
			return this.GetBuffer(CancellationToken.None);
		}

		public virtual T GetBuffer(CancellationToken token)
		{
			// For a FluentBitmap source this is a clone, so an in-place effect leaves the source's
			// own buffer untouched.
			var s = this.source.GetBuffer();

			if (destination != null)
			{
				var d = this.destination.GetBuffer();
				// The effect's bool result is discarded, and d is returned either way.
				this.effect.Effect(s, d, token);
				return d;
			}
			else
			{
				this.effect.Effect(s, s, token);
				return s;
			}
		}

		BitmapBufferBase IFluentBitmap.GetBuffer()
		{
			return this.GetBuffer(CancellationToken.None);
		}

		protected bool CheckSupportFormat(IEnumerable<PixelFormat> supportFormats)
		{
			var result = supportFormats.Any(o => o == this.Format);

			return result;
		}

		protected void ThrowIfNotSupportFormat(IEnumerable<PixelFormat> supportFormats)
		{
			var result = this.CheckSupportFormat(supportFormats);

			if (!result)
			{
				throw new ArgumentException(string.Format("Not Support Format\nSupport Format is {0}", string.Join(", ", supportFormats)));
			}
		}

		public object Clone()
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
