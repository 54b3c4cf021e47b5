/*
 * Helpers for reading and writing WPF BitmapMetadata across JPEG and TIFF images. MetadataPath
 * keeps one query string per container format. CopyTo uses each side's IsJpeg to choose which
 * string to use, reads with GetQuery and writes through Update, which clones values and stores
 * enums as 16-bit numbers. Failures in these calls are traced rather than thrown. Smaller helpers
 * pack a double into an EXIF-style rational and byte-swap a string for big-endian UTF-16.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Globalization;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.Exif
{
    static class DoubleExtensions
    {
        #region public methods

        public static ulong ToRational(this double in_value)
        {
            var integerDigits = IntegerDigits(in_value);
            var decimalDigits = DecimalDigits(in_value);
            // Total digits are capped at 9 so denominator and numerator fit in 32 bits. For
            // example, 1.5 has 1 integer digit and 1 decimal digit, giving denominator 10 and
            // numerator 15; in 0.25 the leading "0" counts as no digits, giving 25/100.
            var digits = integerDigits + decimalDigits <= 9 ? decimalDigits : 9 - integerDigits;
            var denominator = (ulong)Math.Pow(10, digits);
            var numerator = (ulong)Math.Round(in_value * denominator);
            // The denominator goes in the high 32 bits and the numerator in the low 32, so 1.5
            // packs to (10 << 32) + 15.
            return (denominator << 32) + numerator;
        }

        public static int IntegerDigits(this double in_value)
        {
            // Splits the current-culture text of the value on the decimal separator. A whole
            // number yields one part, so DecimalDigits then returns 0 through FirstOrDefault.
            var splitStr = in_value.ToString().Split(new[] { NumberFormatInfo.CurrentInfo.NumberDecimalSeparator }, StringSplitOptions.None);
            return splitStr.Select(s => s.Equals("0") ? 0 : s.Length).Take(1).FirstOrDefault();
        }

        public static int DecimalDigits(this double in_value)
        {
            var splitStr = in_value.ToString().Split(new[] { NumberFormatInfo.CurrentInfo.NumberDecimalSeparator }, StringSplitOptions.None);
            return splitStr.Select(s => s.Equals("0") ? 0 : s.Length).Skip(1).FirstOrDefault();
        }
        #endregion
    }

    static class StringExtensions
    {
        public static string ToUTF16BEBOM(this string in_str)
        {
            var bom = new byte[] { 0xFF, 0xFE };
            // Encodes as UTF-16 little-endian with FF FE in front, then decodes as big-endian, so
            // each code unit is byte-swapped and the prefix becomes U+FFFE. Encoding the result as
            // UTF-16LE again produces big-endian bytes preceded by FE FF.
            var bytes = System.Text.Encoding.Unicode.GetBytes(in_str);
            var bomStr = System.Text.Encoding.BigEndianUnicode.GetString(bom.Concat(bytes).ToArray());
            return bomStr;
        }
    }

    static class BitmapMetadataExtensions
    {
        #region public methods

        public static bool IsJpeg(this BitmapMetadata in_metadata)
        {
            // Any exception from reading Format counts as not JPEG, which makes CopyTo use the
            // TIFF path.
            try { return in_metadata.Format.Equals("jpg"); }
            catch { return false; }
        }

        public static bool IsTiff(this BitmapMetadata in_metadata)
        {
            try { return in_metadata.Format.Equals("tiff"); }
            catch { return false; }
        }

        public static bool TagExists(this BitmapMetadata in_metadata, string in_path)
        {
            try { return !(in_metadata.GetQuery(in_path) == null); }
            catch { return false; }
        }

        public static void CopyTo(this BitmapMetadata in_dstMetadata, BitmapMetadata in_srcMetadata, MetadataPath in_tag)
        {
            string srcPath = in_tag.GetExifPath(in_srcMetadata.IsJpeg());
            // Paths are picked separately for each side, so a tag can be copied between a JPEG and
            // a TIFF. A null read skips the write.
            string dstPath = in_tag.GetExifPath(in_dstMetadata.IsJpeg());

            try
            {
                var value = in_srcMetadata.GetQuery(srcPath);

                if (value != null)
                    in_dstMetadata.Update(dstPath, value);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("CopyTo Exception : {0} -> {1}", srcPath, dstPath));
                Trace.WriteLine(ex);
            }
        }

        #endregion

        #region public methods

        public static void Update(this BitmapMetadata in_metadata, string in_path, object in_value)
        {
            try
            {
                if (in_value != null)
                {
                    // BitmapMetadata is tested first so its own Clone is used. Enums are unboxed
                    // as int and narrowed to ushort.
                    if (in_value is BitmapMetadata)
                        in_metadata.SetQuery(in_path, ((BitmapMetadata)in_value).Clone());
                    else if (in_value is Enum)
                        in_metadata.SetQuery(in_path, (ushort)(int)in_value);
                    else if (in_value is ICloneable)
                        in_metadata.SetQuery(in_path, ((ICloneable)in_value).Clone());
                    else
                        in_metadata.SetQuery(in_path, in_value);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(String.Format("Update Exception : {0} - {1}", in_path, in_value));
                Trace.WriteLine(ex);
            }
        }
        #endregion
    }


    #region CLR types

    struct MetadataPath
    {
        public string Jpeg { get; private set; }
        public string Tiff { get; private set; }

        public string GetExifPath(bool isCompressedType)
        {
            if (isCompressedType == true)
                return Jpeg;
            else
                return Tiff;
        }


        #region public methods

        public static MetadataPath Create(string in_jpegPath, string in_tiffPath)
        {
            return new MetadataPath
            {
                Jpeg = in_jpegPath,
                Tiff = in_tiffPath,
            };
        }

        public static MetadataPath Create(MetadataPath in_path, string in_tagFormat, string in_tag)
        {
            // The formatted tag suffix is appended to both base paths, which keeps the JPEG and
            // TIFF paths parallel.
            var tag =String.Format(in_tagFormat, in_tag);
            return new MetadataPath
            {
                Jpeg = in_path.Jpeg + tag,
                Tiff = in_path.Tiff + tag,
            };
        }

        #endregion
    }

    #endregion
}
