using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
	/// <summary>
	/// Managed type for <see cref="IntPtr"/> for DevMode structure on Win32 SDK.
	/// </summary>
	/// <remarks>
	/// This class is needed because the <see cref="IntPtr"/> structure does not implement <see cref="IDisposable"/>, but is a "unmanaged pointer".
	/// </remarks>
	internal class DevMode : IDisposable
	{
		public IntPtr UnManagedPtr { get; private set; }

		public DevMode(byte[] in_devMode)
		{
			this.UnManagedPtr = IntPtr.Zero;

			// A null or empty array leaves UnManagedPtr at Zero, which is what callers get when
			// driver setup fails.
			if (in_devMode != null && 0 < in_devMode.Length)
			{
				this.UnManagedPtr = Marshal.AllocHGlobal(in_devMode.Length);
				Marshal.Copy(in_devMode, 0, this.UnManagedPtr, in_devMode.Length);
			}
		}

		~DevMode()
		{
			this.Dispose();
		}

		/// <summary>
		/// Can be called more than once. The pointer is cleared after freeing, so the finalizer
		/// does not free it again.
		/// </summary>
		public void Dispose()
		{
			if (this.UnManagedPtr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(this.UnManagedPtr);
				this.UnManagedPtr = IntPtr.Zero;
			}
		}
	}
}
