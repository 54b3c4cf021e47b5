/*
 * Keeps pixel rows in one unmanaged block of PixelHeight times Stride bytes. The block is
 * allocated by Initialize or the sizing constructor and freed on re-initialization or Dispose. The
 * copy constructor and Clone duplicate the whole block.
 */
namespace FluentBitmap.BitmapBuffers
{
	#region Using Directives

	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Windows.Media;

	#endregion

	public partial class UnmanagedBitmapBuffer : RawBitmapBufferBase
	{
		#region Data

		/// <summary>
		/// IntPtr.Zero until allocation and after disposal.
		/// </summary>
		private IntPtr result;

		[DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr memcpy(IntPtr dest, IntPtr src, Int32 count);

		#endregion

		#region Constructor

		public UnmanagedBitmapBuffer()
		{
		}

		public UnmanagedBitmapBuffer(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
		{
			this.InitializeCore(pixelWidth, pixelHeight, pixelFormat);
		}

		public UnmanagedBitmapBuffer(UnmanagedBitmapBuffer origin)
		{
			this.InitializeCore(origin.PixelWidth, origin.PixelHeight, origin.Format);
			// The sizes match because the dimensions and format were copied first.
			memcpy(result, origin.result, this.PixelHeight * this.Stride);
		}

		#endregion

		#region Functions

		public override IntPtr GetData()
		{
			this.ThrowIfDisposed();
			return this.result;
		}

		public override IntPtr GetRowData()
		{
			this.ThrowIfDisposed();
			return this.result;
		}

		/// <summary>
		/// Copies exactly Stride bytes, so ptr must point to at least that many readable bytes.
		/// </summary>
		public override unsafe void SetLine(IntPtr ptr, int offset)
		{
			var data = this.GetLine(offset);
			var bufferSize = this.Stride;

			using (var source = new UnmanagedMemoryStream((byte*)ptr, bufferSize))
			using (var destination = new UnmanagedMemoryStream((byte*)data, 0, bufferSize, FileAccess.ReadWrite))
			{
				source.CopyTo(destination);
			}
		}

		public override void Initialize(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
		{
			this.InitializeCore(pixelWidth, pixelHeight, pixelFormat);
		}

		private void InitializeCore(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
		{
			// The row byte count is rounded up to a multiple of 4. For example, Bgr24 at width 5
			// gives (120 + 7) / 8 = 15, then 4 * ((15 + 3) / 4) = 16.
			var bytePerPixel = ((pixelWidth * pixelFormat.BitsPerPixel) + 7) / 8;
			var stride = 4 * ((bytePerPixel + 3) / 4);

			this.PixelWidth = pixelWidth;
			this.PixelHeight = pixelHeight;
			this.Format = pixelFormat;
			this.Stride = stride;

			//編集中のバッファは開放
			if (result != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(result);
				result = IntPtr.Zero;
			}

			//確保
			result = Marshal.AllocHGlobal(pixelHeight * stride);
		}

		public override object Clone()
		{
			return new UnmanagedBitmapBuffer(this);
		}

		#endregion

		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (this.IsDisposed)
			{
				return;
			}

			// The finally makes base mark the buffer disposed even if freeing throws.
			try
			{
				if (result != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(this.result);
					this.result = IntPtr.Zero;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
