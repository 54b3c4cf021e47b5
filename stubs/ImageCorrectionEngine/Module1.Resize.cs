// Stand-in for the native CalleRix line resizer used by ExResize in 010, which cannot be had here.
// Source rows go in one at a time and output rows come out as soon as the rows they need have
// arrived. 24-bit pixels; nearest for method 0 (Nearest), bilinear for every other method; red and
// blue are swapped when the two formats differ.
using System;
using System.Runtime.InteropServices;

namespace CalleRix
{
	internal static unsafe partial class Module1
	{
		sealed class Resizer
		{
			public EXRESIZE_IMAGEINFO src;
			public EXRESIZE_IMAGEINFO dst;
			public bool nearest;
			public int received;
			public int delivered;
			public byte[] previous;
			public byte[] current;
		}

		static Resizer Get(void* handle)
		{
			return (Resizer)GCHandle.FromIntPtr((IntPtr)handle).Target;
		}

		public static void* ExCreateResizeHandle()
		{
			return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(new Resizer()));
		}

		public static int ExBeginResize(void* handle, EXRESIZE_IMAGEINFO* src, EXRESIZE_IMAGEINFO* dst, int method, int deinterless)
		{
			if (src->width <= 0 || src->height <= 0 || dst->width <= 0 || dst->height <= 0)
			{
				return IrregalParam;
			}
			var r = Get(handle);
			r.src = *src;
			r.dst = *dst;
			r.nearest = method == 0;
			r.received = 0;
			r.delivered = 0;
			r.previous = new byte[src->width * 3];
			r.current = new byte[src->width * 3];
			return NoError;
		}

		/// <summary>Source row position of an output row, clamped to the image.</summary>
		static double SourcePosition(int index, int srcLength, int dstLength)
		{
			double pos = (index + 0.5) * srcLength / dstLength - 0.5;
			return Math.Min(Math.Max(pos, 0), srcLength - 1);
		}

		/// <summary>The last source row an output row needs.</summary>
		static int NeededRow(Resizer r, int index)
		{
			int y0 = (int)SourcePosition(index, r.src.height, r.dst.height);
			return Math.Min(y0 + 1, r.src.height - 1);
		}

		static int Ready(Resizer r)
		{
			int ready = 0;
			while (r.delivered + ready < r.dst.height && NeededRow(r, r.delivered + ready) < r.received)
			{
				ready++;
			}
			return ready;
		}

		/// <summary>Takes the next source row and returns how many output rows are ready.</summary>
		public static int ExSetLine(void* handle, byte* line)
		{
			var r = Get(handle);
			if (r.received >= r.src.height)
			{
				return 0;
			}
			var swap = r.previous;
			r.previous = r.current;
			r.current = swap;
			Marshal.Copy((IntPtr)line, r.current, 0, r.current.Length);
			r.received++;
			return Ready(r);
		}

		/// <summary>Writes the next ready output row; returns IrregalParam when none is ready.</summary>
		public static int ExGetLine(void* handle, byte* line)
		{
			var r = Get(handle);
			if (Ready(r) == 0)
			{
				return IrregalParam;
			}
			double sy = SourcePosition(r.delivered, r.src.height, r.dst.height);
			int y0 = (int)sy;
			double fy = r.nearest ? Math.Round(sy - y0) : sy - y0;
			int last = r.received - 1;
			byte[] row0 = y0 == last ? r.current : r.previous;
			byte[] row1 = r.current;
			bool swapRB = r.src.format != r.dst.format;
			for (int x = 0; x < r.dst.width; x++)
			{
				double sx = SourcePosition(x, r.src.width, r.dst.width);
				int x0 = (int)sx;
				int x1 = Math.Min(x0 + 1, r.src.width - 1);
				double fx = r.nearest ? Math.Round(sx - x0) : sx - x0;
				for (int c = 0; c < 3; c++)
				{
					double top = row0[x0 * 3 + c] * (1 - fx) + row0[x1 * 3 + c] * fx;
					double bottom = row1[x0 * 3 + c] * (1 - fx) + row1[x1 * 3 + c] * fx;
					int outC = swapRB ? 2 - c : c;
					line[x * 3 + outC] = (byte)Math.Round(top * (1 - fy) + bottom * fy);
				}
			}
			r.delivered++;
			return NoError;
		}

		public static void ExEndResize(void* handle)
		{
			var r = Get(handle);
			r.previous = null;
			r.current = null;
		}

		public static void ExDisposeResizeHandle(void* handle)
		{
			GCHandle.FromIntPtr((IntPtr)handle).Free();
		}
	}
}
