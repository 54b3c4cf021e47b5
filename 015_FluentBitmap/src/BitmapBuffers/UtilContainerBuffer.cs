/*
 * Holds an image as a pixel buffer that can be created empty, at a given size and format, or as a
 * row-by-row copy of another buffer. It hands out a native container pointer, and both dispose
 * paths release the native side through LFinalize before the base dispose runs.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using FluentBitmap.BitmapBuffers;

namespace FluentBitmap.BitmapBuffers
{
	public unsafe partial class UtilContainerBuffer : BitmapBufferBase
	{
		private IUtilContainerIF* _native;

		private byte* _result;


		/// <summary>
		/// Sizes this buffer to match the origin, then copies it one row at a time through GetLine
		/// and SetLine. If sizing or any row copy throws, the half-built buffer is disposed before
		/// the exception is rethrown.
		/// </summary>
		public UtilContainerBuffer(UtilContainerBuffer origin):base() //copy constructor
		{
			try{
				PixelFormat form = origin.Format;
				Initialize(origin.PixelWidth, origin.PixelHeight, form);
				int h;
				IntPtr originLinePtr;

				for(h=0; h<this.PixelHeight; ++h){
					originLinePtr = origin.GetLine(h);
					this.SetLine(originLinePtr, h);
				}
			}catch{
				base.Dispose(true);
				throw;
			}
		}


		public UtilContainerBuffer(int pixelWidth, int pixelHeight, PixelFormat pixelFormat) : base()
		{
			try{
				Initialize(pixelWidth, pixelHeight, pixelFormat);
			}catch{
				base.Dispose(true);
				throw;
			}
		}


		public UtilContainerBuffer() : base()
		{
		}

		/// <summary>
		/// Both paths run LFinalize first and then the base dispose with the matching flag. The
		/// finally makes sure the base dispose still runs when the native release throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected unsafe override void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
		{
			if ( disposing )
			{
				try
				{
					this.LDispose ();
				}
				finally
				{
					base.Dispose ( true );
				}
				return;
			}
			try
			{
				this.LFinalize ();
			}
			finally
			{
				base.Dispose ( false );
			}
		}

		private void LDispose ()
		{
			this.LFinalize ();
		}

		public override void Initialize(int pixelWidth, int pixelHeight, PixelFormat pixelFormat)
		{
			InitializeCore(pixelWidth, pixelHeight, pixelFormat);
		}

		public override object Clone()
		{
			return new UtilContainerBuffer(this);
		}

		public virtual unsafe IUtilContainerIF* GetContainerIF()
		{
			return this._native;
		}
	}
}
