/*
 * Writes a buffer as an uncompressed BMP: a 54-byte header built from the buffer's size and
 * format, then the pixel rows, top row first. Save writes the header and then lets the buffer
 * choose the pixel path through Encode, which calls back WriteLine for row access or WriteAll for
 * raw block buffers. Both add zero bytes when the buffer's stride is shorter than the BMP row
 * length. Formats other than 3 or 4 bytes per pixel throw NotSupportedException.
 */
namespace FluentBitmap.IO
{
	#region Using Directives

	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Windows.Media;
	using FluentBitmap.BitmapBuffers;

	#endregion

	public sealed class BmpFluentEncoder : IFluentEncoder, IFluentEncoderInternal
	{
		#region Data
		/// <summary>
		/// Shared by all instances, so only one Save runs at a time.
		/// </summary>
		static object _lock = new object();
		/// <summary>
		/// Set only during Save, for the callbacks that have no stream parameter.
		/// </summary>
		Stream _stream;

		public BitmapBufferBase Source { get; set; }

		/// <summary>
		/// BMPファイル ヘッダーを表します。
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BITMAPFILEHEADER
		{
			/// <summary>BMP形式のファイルの種類を表します。</summary>
			public ushort bfType;
			/// <summary>ファイル サイズ (BITMAPFILEHEADER + BITMAPINFOHEADER + データ部分の全サイズ) です。</summary>
			public uint bfSize;
			/// <summary>予約領域です。ピクセル データの形式を特に規定していない場合は 0 です。</summary>
			public ushort bfReserved1;
			/// <summary>予約領域です。ピクセル データの形式を特に規定していない場合は 0 です。</summary>
			public ushort bfReserved2;
			/// <summary>ピクセル データ配列の位置です。ファイル先頭から配置位置までのバイト数をしています。</summary>
			public uint bfOffBits;
		}

		/// <summary>
		/// BITMAPINFOHEADER はDIBの寸法と色形式を記述する情報ヘッダーです。
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BITMAPINFOHEADER
		{
			/// <summary>この構造体の要求バイト数です。</summary>
			public uint biSize;
			/// <summary>
			/// ビットマップイメージの幅をピクセル単位で指定します。
			/// </summary>
			public Int32 biWidth;
			/// <summary>
			/// ビットマップの高さをピクセル単位で指定します。
			/// </summary>
			public Int32 biHeight;
			/// <summary>
			/// デバイスのプレーン数が入ります。
			/// </summary>
			public UInt16 biPlanes;
			/// <summary>
			/// ピクセルの色を表すのに使うビット数を指定します。
			/// </summary>
			/// <remarks>
			///   ピクセルフォーマット  |   ピクセルあたりのビット数
			///   RGB                   |          24
			///   RGBA, BGRA            |          32
			/// </remarks>
			public UInt16 biBitCount;
			/// <summary>
			/// 圧縮方式を指定します。
			/// </summary>
			/// <remarks>  
			///   符号無し整数                                  |   圧縮方式
			///   BI_RGB        0x0000  -	無圧縮。
			///   BI_BITFIELDS  0x0003  -	ビットフィールド。
			///   BI_ALPHABITFIELDS  0x0006  -	アルファ付きのビットフィールド。
			/// </remarks>
			public UInt32 biCompression;
			/// <summary>
			/// 画像のサイズを指定します。
			/// </summary>
			public UInt32 biSizeImage;
			/// <summary>
			/// ターゲットデバイスの横方向の解像度を指定します。
			/// </summary>
			public Int32 biXPelsPerMeter;
			/// <summary>
			/// ターゲットデバイスの縦方向の解像度を指定します。
			/// </summary>
			public Int32 biYPelsPerMeter;
			/// <summary>
			/// ビットマップが実際に使う色数です。
			/// </summary>
			public UInt32 biClrUsed;
			/// <summary>
			/// ビットマップの描画に際して重要な色の、カラーインデックスの個数を指定します。
			/// </summary>
			public UInt32 biClrImportant;
		}
		#endregion

		#region Functions

		public void Save(Stream stream)
		{
			if (Source == null)
			{
				// A missing Source fails with a plain Exception whose message is empty.
				throw new System.Exception("");
			}

			var src = this.Source;

			lock (_lock)
			{
				_stream = stream;

				// The negative height marks the BMP as top-down, matching the order in which rows
				// are written. The resolution is fixed at 96 DPI.
				byte[] data = CreateBitmapHeader(src.PixelWidth, -1 * src.PixelHeight, 96, 96, src.Format);

				stream.Write(data, 0, data.Length);
				// Dispatches on the buffer type: BitmapBufferBase calls WriteLine, and
				// RawBitmapBufferBase overrides Encode to call WriteAll.
				src.Encode(this);

				// Closes the caller's stream, so it cannot be reused after Save.
				_stream.Dispose();
				_stream = null;
			}
		}

		#endregion

		#region IFluentEncoderInternal
		unsafe void IFluentEncoderInternal.WriteLine(BitmapBufferBase buffer)
		{
			// rem is the BMP row length from BitmapExtensions.Stride, for example 16 bytes for
			// Bgr24 at width 5.
			int rem = buffer.Format.Stride(buffer.PixelWidth);

			for (int row = 0; row < buffer.PixelHeight; row++)
			{
				byte* ptr = (byte*)buffer.GetLine(row);

				using (var stream = new UnmanagedMemoryStream(ptr, buffer.Stride))
				{
					stream.CopyTo(_stream);
				}

				// 4バイトにアライメント
				int add = rem - buffer.Stride;
				// Pads only when the buffer stride is shorter than the BMP row. A negative add
				// writes nothing.
				for (int i = 0; i < add; i++)
				{
					_stream.WriteByte((byte)0);
				}
			}
		}
		/// <summary>
		/// Writes PixelHeight * Stride bytes, padding each row to the BMP row length when needed.
		/// </summary>
		unsafe void IFluentEncoderInternal.WriteAll(RawBitmapBufferBase buffer)
		{
			byte* ptr = (byte*)buffer.GetData();
			// Uses Source's format and width for the BMP row length. For an UnmanagedBitmapBuffer
			// in Bgr24 or Bgra32 this equals its stride, so add is 0.
			int add = this.Source.Format.Stride(this.Source.PixelWidth) - buffer.Stride;

			if (add <= 0)
			{
				// With no padding needed, rows lie back to back in the file just as in memory, so
				// one copy of PixelHeight * Stride bytes suffices.
				using (var stream = new UnmanagedMemoryStream(ptr, buffer.PixelHeight * buffer.Stride))
				{
					stream.CopyTo(_stream);
				}
				return;
			}

			for (int row = 0; row < buffer.PixelHeight; row++)
			{
				// The long cast keeps row * Stride from overflowing int for large images.
				using (var stream = new UnmanagedMemoryStream(ptr + (long)row * buffer.Stride, buffer.Stride))
				{
					stream.CopyTo(_stream);
				}
				for (int i = 0; i < add; i++)
				{
					_stream.WriteByte((byte)0);
				}
			}
		}
		#endregion

		/// <summary>
		/// BITMAPFILEHEADER と BITMAPINFOHEADER を含むヘッダを作成します。
		/// </summary>
		/// <param name="in_width">
		/// 画像の幅を指定します。
		/// </param>
		/// <param name="in_height">
		/// 画像の高さを指定します。
		/// </param>
		/// <param name="in_dpiX">
		/// 水平DPIを指定します。
		/// </param>
		/// <param name="in_dpiY">
		/// 垂直DPIを指定します。
		/// </param>
		/// <param name="in_format">
		/// 画像のデータ形式を指定します。
		/// </param>
		/// <returns></returns>
		public static byte[] CreateBitmapHeader(
			int in_width,
			int in_height,
			double in_dpiX,
			double in_dpiY,
			PixelFormat in_format)
		{
			int stride = in_format.Stride(in_width);
			// Math.Abs is needed because Save passes a negative height.
			int imageSize = stride * Math.Abs(in_height);

			// BITMAPFILEHEADER の作成
			var bmpFileHeader = new BITMAPFILEHEADER();
			// BITMAPINFOHEADER の作成
			var bmpInfoHeader = new BITMAPINFOHEADER();

			// ローカル変数での割付
			bmpFileHeader.bfType = 0x4d42; // BM
			// bfSize is headers plus pixels. With 14 + 40 header bytes, Bgr24 at 5x2 gives 54 + 16
			// * 2 = 86.
			bmpFileHeader.bfSize
				= (uint)(Marshal.SizeOf(bmpFileHeader)
				+ Marshal.SizeOf(bmpInfoHeader)
				+ imageSize);

			bmpFileHeader.bfOffBits
				= (uint)(Marshal.SizeOf(bmpFileHeader)
				+ Marshal.SizeOf(bmpInfoHeader));

			bmpInfoHeader.biSize = (uint)Marshal.SizeOf(bmpInfoHeader);
			bmpInfoHeader.biWidth = in_width;
			bmpInfoHeader.biHeight = in_height;
			bmpInfoHeader.biPlanes = 1;
			// Written straight from BitsPerPixel: 24 for Bgr24, and 32 for Bgr32 and Bgra32.
			bmpInfoHeader.biBitCount = (ushort)(in_format.BitsPerPixel);
			bmpInfoHeader.biCompression = 0x0000;
			bmpInfoHeader.biSizeImage = (uint)imageSize;
			// Converts dots per inch to dots per metre: 96 / 0.0254 = 3779.53, rounded to 3780.
			bmpInfoHeader.biXPelsPerMeter
				= (int)Math.Round((1.0 / 0.0254000) * in_dpiX, MidpointRounding.AwayFromZero);
			bmpInfoHeader.biYPelsPerMeter
				= (int)Math.Round((1.0 / 0.0254000) * in_dpiY, MidpointRounding.AwayFromZero);
			bmpInfoHeader.biClrUsed = 0;
			bmpInfoHeader.biClrImportant = 0;

			// BITMAPFILEHEADERをBYTE配列にコピー
			IntPtr pFileHeader = IntPtr.Zero;
			IntPtr pInfoHeader = IntPtr.Zero;
			byte[] byData = new byte[0];

			try
			{
				pFileHeader = Marshal.AllocHGlobal(Marshal.SizeOf(bmpFileHeader));
				pInfoHeader = Marshal.AllocHGlobal(Marshal.SizeOf(bmpInfoHeader));

				Marshal.StructureToPtr(bmpFileHeader, pFileHeader, false);
				Marshal.StructureToPtr(bmpInfoHeader, pInfoHeader, false);

				// Sized to bfOffBits, which is exactly the two headers laid end to end.
				byData = new byte[bmpFileHeader.bfOffBits];

				// Copy使用にて変換
				Marshal.Copy(pFileHeader, byData, 0, Marshal.SizeOf(bmpFileHeader));
				Marshal.Copy(pInfoHeader, byData, Marshal.SizeOf(bmpFileHeader), Marshal.SizeOf(bmpInfoHeader));
			}
			finally
			{
				if (pFileHeader != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pFileHeader);
				}
				if (pInfoHeader != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(pInfoHeader);
				}
			}

			// 参照が使用されるかもしれないので念のためクローン
			return (byte[])byData.Clone();
		}
	}

	static class BitmapExtensions
	{
		public static int Stride(this PixelFormat in_format,int in_width)
		{
			// Integer division makes 16-bit formats give 2 and 8-bit formats give 1, and both
			// reach the default case.
			int bit = in_format.BitsPerPixel / 8;

			switch (bit)
			{
				case 3:
					// Rounds 3-byte rows up to a multiple of 4. For example, width 5 gives (15 +
					// 3) & ~3 = 16.
					return ((in_width * 3 + 3) & ~(4 - 1));
				case 4:
					// Equals width * 4, which is already 4-aligned. For example, width 5 gives
					// (160 + 7) / 8 = 20.
					return (in_width * in_format.BitsPerPixel + 7) / 8;
				default : throw new NotSupportedException("PixelFormat not supported.");
			}
		}
	}
}
