/*
 * Turns a raw file of packed 24-bit pixels, stored R,G,B row by row from the top, into a top-down
 * 24-bit BMP. RgbPath, PixWidth, PixHeight and Dpi must be set before saving. Both Save overloads
 * first write the 54-byte header from CreateBitmapHeader. They then read each row as PixWidth*3
 * bytes, swap the first and third byte of every pixel, and write the row padded to a multiple of 4
 * bytes. One overload writes to a caller's stream, the other into a memory-mapped file of FileSize
 * bytes.
 */
#region Project's using
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Properties;
#endregion
#region C#'s using
using System;
using System.Drawing.Imaging;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
	internal class RgbToBmpConverter : IRgbConvertable
	{

		public string RgbPath { get; set; }
		public int PixWidth { get; set; }
		public int PixHeight { get; set; }
		public double Dpi { get; set; }


		/// <summary>get stride.</summary>
		/// <returns>stride.</returns>
		private int Stride(bool in_doAlignment = false)
        {
            // Example: width 5 gives 15 bytes unpadded, and (15+3)&~3 gives 16 bytes aligned.
            int result = PixWidth * 3;
            if (in_doAlignment)
            {
                // align 4byte
                result = (result + 3) & ~3;
            }
            return result;
		}

		public void Save(Stream in_stream)
		{
			// write bitmap file header & info header.
			var b = CreateBitmapHeader();
			in_stream.Write(b, 0, b.Length);

			using (var streamRgb = new FileStream(RgbPath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// Create byte array represents 1 line in RGB.
				var source = Stride(in_doAlignment: false);
				var dest = Stride(in_doAlignment: true);
				// The buffer has the padded length, but reads fill only the first source bytes.
				// The padding bytes are never written, so every row's padding stays zero.
				var b2 = new byte[dest];

				// Convert RGB to BMP by line.
				for (int pixY = 0; pixY < PixHeight; pixY++)
				{
					// Read 1 line from RGB.
					streamRgb.Read(b2, 0, source);

					// swap B and R.
					for (int j = 0; j < source; j += 3)
					{
						// BMP stores pixels as B,G,R, so the red and blue bytes trade places.
						byte temp = b2[j];
						b2[j] = b2[j + 2];
						b2[j + 2] = temp;
					}

					// Write 1 line into BMP.
					in_stream.Write(b2, 0, dest);
				}
				b2 = null; 
			}
		}

		protected void Save(string in_path)
		{
			// The destination is created at exactly FileSize bytes, with the type name as its map
			// name, so header and rows fill it completely.
			using (var fileRGB = MemoryMappedFile.CreateFromFile(RgbPath, FileMode.Open))
			using (var fileBMP = MemoryMappedFile.CreateFromFile(in_path, FileMode.Create, this.GetType().Name, FileSize))
			{
				int srcOffset = 0;
				int destOffset = 0;

				// write bitmap file header & info header.
				var b = CreateBitmapHeader();
				using (var streamBMP = fileBMP.CreateViewStream(0, b.Length, MemoryMappedFileAccess.Write))
				{
					streamBMP.Write(b, 0, b.Length);
					destOffset += b.Length;
				}

				// Create byte array represents 1 line in RGB.
				var source = Stride(in_doAlignment: false);
				var dest = Stride(in_doAlignment: true);
				var b2 = new byte[dest];

				// Convert RGB to BMP by line.
				for (int pixY = 0; pixY < PixHeight; pixY++)
				{
		     
					// A view is opened per row. The source offset advances by the unpadded stride
					// and the destination offset by the padded one, which keeps them in step.
					using (var streamRGB = fileRGB.CreateViewStream(srcOffset, source, MemoryMappedFileAccess.Read))
					using (var streamBMP = fileBMP.CreateViewStream(destOffset, dest, MemoryMappedFileAccess.Write))
					{
						// Read 1 line from RGB.
						streamRGB.Read(b2, 0, source);

						// swap B and R.
						for (int j = 0; j < source; j += 3)
						{
							byte temp = b2[j];
							b2[j] = b2[j + 2];
							b2[j + 2] = temp;
						}

						// Write 1 line into BMP.
						streamBMP.Write(b2, 0, dest);

						srcOffset += source;
						destOffset += dest;
					}
				}
				b2 = null;
			}
		}

		/// <summary>Create bitmap file and information header.</summary>
		private byte[] CreateBitmapHeader()
		{
			// This is the padded pixel-data size, not a colour count. Example: 5×2 pixels gives
			// 16×2 = 32 bytes, so bfSize = 14 + 40 + 32 = 86.
			var clrUsed = Stride(in_doAlignment: true) * PixHeight;

			BITMAPFILEHEADER fh = new BITMAPFILEHEADER();
			BITMAPINFOHEADER ih = new BITMAPINFOHEADER();

			fh.bfType = 19778/*(BM)*/;
			fh.bfSize = (uint)(Marshal.SizeOf(fh) + Marshal.SizeOf(ih) + clrUsed);
			fh.bfOffBits = (uint)(Marshal.SizeOf(fh) + Marshal.SizeOf(ih));

			ih.biSize = (uint)Marshal.SizeOf(ih);
			ih.biWidth = PixWidth;
			// A negative height marks rows as top-down, so rows are written in the same order they
			// are read, with no reversal.
			ih.biHeight = -1 * PixHeight;
			ih.biPlanes = 1;
			ih.biBitCount = 24;
			ih.biCompression = 0U;
			ih.biSizeImage = (uint)clrUsed;
			// 39.37… is inches per metre. Example: 96 dpi gives 3779.53, which rounds to 3780
			// pixels per metre.
			ih.biXPelsPerMeter = (int)Math.Round(39.37007874015748 * Dpi, MidpointRounding.AwayFromZero);
			ih.biYPelsPerMeter = (int)Math.Round(39.37007874015748 * Dpi, MidpointRounding.AwayFromZero);
			ih.biClrUsed = 0U;
			ih.biClrImportant = 0U;


			IntPtr pFH = IntPtr.Zero;
			IntPtr pIH = IntPtr.Zero;
			byte[] buff = { };
			try
			{
				// Each struct is marshalled into unmanaged memory and copied out as bytes. Pack =
				// 1 keeps the sizes at 14 and 40, so the buffer of bfOffBits (54) bytes holds both
				// back to back.
				pFH = Marshal.AllocHGlobal(Marshal.SizeOf(fh));
				pIH = Marshal.AllocHGlobal(Marshal.SizeOf(ih));

				Marshal.StructureToPtr(fh, pFH, false);
				Marshal.StructureToPtr(ih, pIH, false);

				buff = new byte[fh.bfOffBits];
				Marshal.Copy(pFH, buff, 0, Marshal.SizeOf(fh));
				Marshal.Copy(pIH, buff, Marshal.SizeOf(fh), Marshal.SizeOf(ih));
			}
			finally
			{
				if (pFH != IntPtr.Zero) Marshal.FreeHGlobal(pFH);
				if (pIH != IntPtr.Zero) Marshal.FreeHGlobal(pIH);
			}

			return (byte[])buff.Clone();
		}

		/// <summary>Get bitmap file size.</summary>
		private int FileSize
		{
			get
			{
				// This matches the bfSize written into the header.
				var headerSize = Marshal.SizeOf(typeof(BITMAPFILEHEADER)) + Marshal.SizeOf(typeof(BITMAPINFOHEADER));
				var dataSize = Stride(in_doAlignment: true) * PixHeight;
				return headerSize + dataSize;
			}
		}

		/// <summary>
		/// Field order and Pack = 1 reproduce the 14-byte BMP file header layout byte for byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		struct BITMAPFILEHEADER
		{
			public ushort bfType;
			public uint bfSize;
			public ushort bfReserved1;
			public ushort bfReserved2;
			public uint bfOffBits;
		}

		/// <summary>
		/// This is the 40-byte info header layout; its size also goes into biSize.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		struct BITMAPINFOHEADER
		{
			public uint biSize;
			public int biWidth;
			public int biHeight;
			public ushort biPlanes;
			public ushort biBitCount;
			public uint biCompression;
			public uint biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public uint biClrUsed;
			public uint biClrImportant;
		}
	}

}
