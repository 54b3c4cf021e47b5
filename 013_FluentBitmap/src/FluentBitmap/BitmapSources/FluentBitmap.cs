namespace FluentBitmap.BitmapSources
{
	#region Using Directives

	using FluentBitmap.BitmapBuffers;
	using System;
	using System.Windows;
	using System.Windows.Media;
	using FluentBitmap.IO;

	#endregion

	/// <summary>
	///     画像を操作するための Fluent なインターフェイスです。
	///     <para>
	///         コーディング規約へ対応させる場合は
	///         <c>MethodName</c> を型 T のインスタンスではなく <c>Buffer</c> などにして
	///         下記の関数をこのクラスに追加してください。
	///         <code>
	///             public BitmapBufferBase GetBufferBase()
	///              { return Buffer; }
	///         </code>
	///     </para>
	/// </summary>
	public class FluentBitmap<T> : IFluentBitmap<T>
		where T : BitmapBufferBase
	{
		#region Properties

		public T Buffer { get; protected set; }

		public int PixelWidth
		{
			get { return this.Buffer.PixelWidth; }
		}

		public int PixelHeight
		{
			get { return this.Buffer.PixelHeight; }
		}

		public PixelFormat Format
		{
			get { return this.Buffer.Format; }
		}

		public int Stride
		{
			get { return this.Buffer.Stride; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Stores the buffer without copying, so this instance takes over the caller's buffer.
		/// </summary>
		public FluentBitmap(T buf)
		{
			this.Buffer = buf;
		}

		#endregion

		#region Functions

		/// <summary>
		/// Returns a clone, so callers may change or dispose the result without touching the held
		/// buffer. The as cast gives null if Clone returns another type.
		/// </summary>
		public T GetBuffer()
		{
			return this.Buffer.Clone() as T;
		}

		/// <summary>
		/// インターフェイス降順対策
		/// </summary>
		BitmapBufferBase IFluentBitmap.GetBuffer()
		{
			return (BitmapBufferBase)this.GetBuffer();
		}

		/// <summary>
		///     非 Fluent
		/// </summary>
		public object Clone()
		{
			// Deep copy through the buffer's Clone, so both bitmaps own separate pixel data.
			var clonedBuffer = this.Buffer.Clone() as T;
			return new FluentBitmap<T>(clonedBuffer);
		}

		#endregion
	}
}
