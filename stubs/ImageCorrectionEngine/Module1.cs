// Stand-in for the native image-correction engine behind the C++/CLI wrapper 010
// (PRIVARA.OrderController.ImageCorrection), which cannot be had here. Compiled into 010, where
// the wrapper calls it as Module1. It keeps the state it is given (cancel, sampled and red-eye skip
// flags), copies or converts pixels for the formats the wrapper names, finds no faces and no red
// eyes, and does no tone correction: corrected images come back unchanged.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CalleRix
{
	internal static unsafe partial class Module1
	{
		const int NoError = 0;
		const int IrregalParam = -101;
		const int Canceled = -102;

		/// <summary>operator new: zero-filled native memory.</summary>
		public static void* @new(uint size)
		{
			var p = (byte*)Marshal.AllocHGlobal((IntPtr)size);
			for (uint i = 0; i < size; i++)
			{
				p[i] = 0;
			}
			return p;
		}

		/// <summary>operator delete.</summary>
		public static void delete(void* p)
		{
			Marshal.FreeHGlobal((IntPtr)p);
		}

		/// <summary>A cancel request ends the running call once; the flag is then cleared.</summary>
		static bool TakeCancel(ImageCorrectionNative* n)
		{
			if (n->cancel == 0)
			{
				return false;
			}
			n->cancel = 0;
			return true;
		}

		public static bool GetCancel(ImageCorrectionNative* n) { return n->cancel != 0; }

		public static void SetCancel(ImageCorrectionNative* n, bool value) { n->cancel = (byte)(value ? 1 : 0); }

		public static bool IsSampled(ImageCorrectionNative* n) { return n->sampled != 0; }

		public static bool GetSkipRedeyeRemove(ImageCorrectionNative* n) { return n->skipRedeye != 0; }

		public static void SetSkipRedeyeRemove(ImageCorrectionNative* n, bool value) { n->skipRedeye = (byte)(value ? 1 : 0); }

		public static sFaceDetectResult* GetFaceDetectResult(ImageCorrectionNative* n) { return &n->faceDetect; }

		/// <summary>DoCorrection: rows of in_stride bytes are carried to the output unchanged.</summary>
		public static int DoCorrection(ImageCorrectionNative* n, void* input, int width, int height, int stride, void* output, sCorrectionParam* param)
		{
			if (input == null || output == null || param == null || width <= 0 || height <= 0 || stride <= 0)
			{
				return IrregalParam;
			}
			if (TakeCancel(n))
			{
				return Canceled;
			}
			if (input != output)
			{
				long size = (long)stride * height;
				Buffer.MemoryCopy(input, output, size, size);
			}
			return NoError;
		}

		/// <summary>DoSampling: marks the engine sampled; no faces are found.</summary>
		public static int DoSampling(ImageCorrectionNative* n, void* input, int width, int height, int stride)
		{
			if (input == null || width <= 0 || height <= 0 || stride < width * 3)
			{
				return IrregalParam;
			}
			if (TakeCancel(n))
			{
				return Canceled;
			}
			n->faceDetect.faceNum = 0;
			n->sampled = 1;
			return NoError;
		}

		/// <summary>
		/// TranslateColor from 24-bit BGR rows: format 2 writes 24-bit BGR, format 1538 writes
		/// 128-bit float RGBA in linear light (sRGB curve removed, alpha 1).
		/// </summary>
		public static int TranslateColor(ImageCorrectionNative* n, void* input, int width, int height, int inStride, void* output, int outStride, int format)
		{
			if (input == null || output == null || width <= 0 || height <= 0 || (format != 2 && format != 1538))
			{
				return IrregalParam;
			}
			for (int y = 0; y < height; y++)
			{
				if (TakeCancel(n))
				{
					return Canceled;
				}
				var src = (byte*)input + (long)y * inStride;
				var dst = (byte*)output + (long)y * outStride;
				if (format == 2)
				{
					if (src != dst)
					{
						Buffer.MemoryCopy(src, dst, width * 3, width * 3);
					}
					continue;
				}
				var f = (float*)dst;
				for (int x = 0; x < width; x++)
				{
					f[x * 4 + 0] = ToLinear(src[x * 3 + 2]);
					f[x * 4 + 1] = ToLinear(src[x * 3 + 1]);
					f[x * 4 + 2] = ToLinear(src[x * 3 + 0]);
					f[x * 4 + 3] = 1f;
				}
			}
			return NoError;
		}

		static float ToLinear(byte value)
		{
			double c = value / 255.0;
			return (float)(c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4));
		}

		/// <summary>A colour transform between two profiles; its pixels are 24-bit BGR.</summary>
		struct ColorTransform
		{
			public int bytesPerPixel;
		}

		/// <summary>
		/// CreateTransform: both paths must name readable ICC profiles ("acsp" at byte 36), else
		/// no transform. Colours pass through the transform unchanged.
		/// </summary>
		public static void* CreateTransform(ImageCorrectionNative* n, char* sourceProfile, char* destinationProfile)
		{
			if (!IsProfile(new string(sourceProfile)) || !IsProfile(new string(destinationProfile)))
			{
				return null;
			}
			var transform = (ColorTransform*)@new((uint)sizeof(ColorTransform));
			transform->bytesPerPixel = 3;
			return transform;
		}

		static bool IsProfile(string path)
		{
			try
			{
				using (var stream = File.OpenRead(path))
				{
					var header = new byte[40];
					return stream.Read(header, 0, 40) == 40
						&& header[36] == 'a' && header[37] == 'c' && header[38] == 's' && header[39] == 'p';
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static void DeleteColorTransform(void* transform)
		{
			delete(transform);
		}

		/// <summary>TranslateColorGeneral: one row of size pixels in the transform's layout (format 0, or 2 for 24-bit BGR).</summary>
		public static int TranslateColorGeneral(ImageCorrectionNative* n, void* transform, void* input, int size, void* output, int format)
		{
			if (transform == null || input == null || output == null || size < 0 || (format != 0 && format != 2))
			{
				return IrregalParam;
			}
			if (TakeCancel(n))
			{
				return Canceled;
			}
			if (input != output)
			{
				long bytes = (long)size * ((ColorTransform*)transform)->bytesPerPixel;
				Buffer.MemoryCopy(input, output, bytes, bytes);
			}
			return NoError;
		}

		/// <summary>DoRedEyeDetection on 24-bit BGR: finds no eyes.</summary>
		public static int DoRedEyeDetection(ImageCorrectionNative* n, void* input, int width, int height, int stride, sSpecifiedEyePoint* eyes, int* count)
		{
			*count = 0;
			if (input == null || eyes == null || width <= 0 || height <= 0 || stride < width * 3)
			{
				return IrregalParam;
			}
			if (TakeCancel(n))
			{
				return Canceled;
			}
			return NoError;
		}
	}
}
