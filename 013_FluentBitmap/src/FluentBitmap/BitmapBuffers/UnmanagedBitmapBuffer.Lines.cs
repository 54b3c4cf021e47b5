namespace FluentBitmap.BitmapBuffers
{
	#region Using Directives

	using System;

	#endregion

	public partial class UnmanagedBitmapBuffer
	{
		#region Functions

		/// <summary>
		/// Rows lie back to back, Stride bytes apart, in the one block.
		/// </summary>
		public override unsafe IntPtr GetLine(int offset)
		{
			this.ThrowIfDisposed();
			return (IntPtr)((byte*)this.result + ((long)offset * this.Stride));
		}

		#endregion
	}
}
