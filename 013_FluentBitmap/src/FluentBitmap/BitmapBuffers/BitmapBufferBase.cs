namespace FluentBitmap.BitmapBuffers
{
	#region Using Directives

	using System;
	using System.Windows.Media;
	using FluentBitmap.IO;

	#endregion

	/// <summary>
	///     このクラスは既にサードパーティライブラリで定義されている可能性が高いので
	///     できれば継承してサポート済みのライブラリを使用したほうがよいと思います。
	/// </summary>
	public abstract class BitmapBufferBase : IDisposable, ICloneable
	{
		#region Functions

		/// <summary>
		///     バッファのデータへアクセスするためのポインタを返します。
		/// </summary>
		/// <returns>
		///     データポインタ
		/// </returns>
		public abstract IntPtr GetData();

		/// <summary>
		///     画像の指定した行の先頭へアクセスするためのポインタを返します。
		/// </summary>
		/// <param name="offset">
		///     取得する行のオフセット。
		/// </param>
		/// <returns>
		///     指定した行のデータポインタ
		/// </returns>
		public abstract IntPtr GetLine(int offset);

		/// <summary>
		///     指定した行に指定したポインタの指す値をコピーします。
		/// </summary>
		/// <param name="ptr">
		///     値をコピーするポインタ
		/// </param>
		/// <param name="offset">
		///     格納する行のオフセット。
		/// </param>
		public abstract void SetLine(IntPtr ptr, int offset);

		/// <summary>
		///     バッファを新しく初期化します。
		/// </summary>
		/// <param name="pixelWidth">
		///     データの列数
		/// </param>
		/// <param name="pixelHeight">
		///     データの行数
		/// </param>
		/// <param name="pixelFormat">
		///   データのフォーマット
		/// </param>
		public abstract void Initialize(int pixelWidth, int pixelHeight, PixelFormat pixelFormat);

		/// <summary>
		///     現在のインスタンスのコピーを生成し返します。
		/// </summary>
		/// <returns>
		///     現在のインスタンスのコピー
		/// </returns>
		public abstract object Clone();

		#endregion

		#region Functions

		public int PixelWidth { get; protected set; }

		public int PixelHeight { get; protected set; }

		public PixelFormat Format { get; protected set; }

		public int Stride { get; protected set; }

		/// <summary>
		/// The buffer picks how the encoder reads it. This default writes row by row through
		/// GetLine, so any buffer with per-row access can be saved.
		/// </summary>
		internal virtual void Encode(IFluentEncoderInternal encoder)
		{
			encoder.WriteLine(this);
		}

		/// <summary>
		/// The finalizer runs Dispose(false), so overrides must release native memory whatever the
		/// flag says.
		/// </summary>
		~BitmapBufferBase()
		{
			this.Dispose(false);
		}

		#endregion

		#region IDispsoble

		public bool IsDisposed { get; protected set; }

		/// <summary>
		/// Call this at the top of every accessor, because after Dispose the data pointer is no
		/// longer valid.
		/// </summary>
		protected void ThrowIfDisposed()
		{
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().FullName);
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The base only marks the object disposed and returns early on repeated calls. Overrides
		/// free their own resources and call this last.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.IsDisposed)
			{
				return;
			}

			this.IsDisposed = true;
		}

		#endregion
	}
}
