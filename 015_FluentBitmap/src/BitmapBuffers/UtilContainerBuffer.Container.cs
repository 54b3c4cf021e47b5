using System;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace FluentBitmap.BitmapBuffers
{
	public unsafe partial class UtilContainerBuffer
	{
		/// <summary>
		/// Allocates the container and its pixel block; rows are padded to 4 bytes. A buffer that
		/// is initialized again first releases what it held.
		/// </summary>
		private void InitializeCore(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
		{
			this.LFinalize();

			int stride = 4 * ((((pixelWidth * pixelFormat.BitsPerPixel) + 7) / 8 + 3) / 4);

			this._native = (IUtilContainerIF*)Marshal.AllocHGlobal(sizeof(IUtilContainerIF));
			this._result = (byte*)Marshal.AllocHGlobal((IntPtr)((long)stride * pixelHeight));
			this._native->width = pixelWidth;
			this._native->height = pixelHeight;
			this._native->stride = stride;
			this._native->bitsPerPixel = pixelFormat.BitsPerPixel;
			this._native->data = this._result;

			this.PixelWidth = pixelWidth;
			this.PixelHeight = pixelHeight;
			this.Format = pixelFormat;
			this.Stride = stride;
		}

		private void LFinalize()
		{
			if (this._result != null)
			{
				Marshal.FreeHGlobal((IntPtr)this._result);
				this._result = null;
			}
			if (this._native != null)
			{
				Marshal.FreeHGlobal((IntPtr)this._native);
				this._native = null;
			}
		}

		public override IntPtr GetData()
		{
			this.ThrowIfDisposed();
			return (IntPtr)this._result;
		}

		public override IntPtr GetLine(int offset)
		{
			this.ThrowIfDisposed();
			return (IntPtr)(this._result + ((long)offset * this.Stride));
		}

		/// <summary>
		/// Copies one Stride of bytes from ptr into the row.
		/// </summary>
		public override void SetLine(IntPtr ptr, int offset)
		{
			var line = this.GetLine(offset);
			Buffer.MemoryCopy((void*)ptr, (void*)line, this.Stride, this.Stride);
		}
	}
}
