/*
 * Stateless helpers grouped by kind. Units converts points to pixels and resolves relative paths,
 * Types turns a Unix time into a local DateTime, and Data reads a marshalled struct out of a byte
 * buffer.
 */
using System;

using System.IO;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    static class Converters
    {
        /// <summary>
        /// 単位変換
        /// </summary>
        public static class Units
        {
            private static readonly decimal PX_PER_PT = 1.3333333333333333333333333333M;
            /// <summary>
            /// PointからPixelへ
            /// </summary>
            public static double PtToPx(double in_pt)
            {
                // The multiplication is done in decimal: 12 pt gives
                // 15.9999999999999999999999999996, which becomes 16 as a double. A double outside
                // decimal's range, or NaN, makes the cast throw OverflowException.
                return (double)((decimal)in_pt * PX_PER_PT);
            }

            /// <summary>
            /// 相対パスから絶対パスへの変換
            /// </summary>
            /// <param name="in_relative">相対パス</param>
            /// <param name="in_dir">変換の基準とするディレクトリ</param>
            /// <returns>絶対パス</returns>
            public static string RelativeToAbsolutePath(string in_relative , string in_dir="")
            {
                string retPath = string.Empty;

                // A rooted path is returned as it is, and in_dir is ignored.
                if(Path.IsPathRooted( in_relative ))
                {
                    retPath = in_relative;
                }
                else if( string.IsNullOrEmpty( in_dir ) )
                {
                    // With no base directory, the path is resolved against the process's current
                    // directory.
                    retPath = Path.GetFullPath(in_relative);
                }
                else
                {
                    // Exactly one trailing separator is forced so Uri treats the last segment as a
                    // directory. Without it, base C:\a\b with c.txt would resolve to C:\a\c.txt
                    // instead of C:\a\b\c.txt. Segments such as .. are resolved by the Uri
                    // combination.
                    in_dir = in_dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

                    Uri uri = new Uri(new Uri(in_dir), new Uri(in_relative, UriKind.Relative));
                    retPath = uri.LocalPath;
                }

                return retPath;
            }
        }

        /// <summary>
        /// 型変換
        /// </summary>
        public static class Types
        {
            /// <summary>
            /// time_t型の値をDataTime型に変換する
            /// </summary>
            public static System.DateTime TimetToDateTime(long in_time_t)
            {
                // The epoch value has unspecified kind, which ToLocalTime treats as UTC, so the
                // seconds are counted in UTC and then shifted to the machine's time zone. For
                // example, 3600 is one hour past the epoch in UTC, shown in local time.
                return new System.DateTime(1970, 1, 1).AddSeconds(in_time_t).ToLocalTime();
            }
        }

        /// <summary>
        /// データ変換
        /// </summary>
        public static class Data
        {
            /// <summary>
            /// Bytes to StructureType
            /// </summary>
            public static object ByteToStructure(byte[] in_bytes, Type in_structType, int in_index)
            {
                object retObj = null;
                try
                {
                    GCHandle gch = GCHandle.Alloc(in_bytes, GCHandleType.Pinned);
                    // Treats the buffer as an array of equally sized structs: the address is the
                    // pinned start plus in_index times the marshalled size, so index 2 of an
                    // 8-byte struct is read from byte offset 16.
                    IntPtr addr = new IntPtr(gch.AddrOfPinnedObject().ToInt64() + in_index * Marshal.SizeOf(in_structType));
                    retObj = Marshal.PtrToStructure(addr, in_structType);
                    gch.Free();
                }
                catch (Exception)
                {
                    // Any exception from pinning or marshalling gives null instead of being
                    // thrown.
                    return null;
                }

                return retObj;
            }
        }
    }
}
