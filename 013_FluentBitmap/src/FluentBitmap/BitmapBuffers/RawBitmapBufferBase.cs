/*
 * Buffers that are encoded in one WriteAll call over their whole data block, rather than row by
 * row through WriteLine.
 */
namespace FluentBitmap.BitmapBuffers
{
	#region Using Directives

	using System;
	using FluentBitmap.IO;

	#endregion

	public abstract class RawBitmapBufferBase : BitmapBufferBase
	{
		#region Functions

		public abstract IntPtr GetRowData();

		internal override void Encode(IFluentEncoderInternal encoder)
		{
			encoder.WriteAll(this);
		}

		#endregion
	}
}
