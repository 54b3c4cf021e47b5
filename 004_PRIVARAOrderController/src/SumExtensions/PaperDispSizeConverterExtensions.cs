/*
 * Builds display text for paper width and length from a row of paper-spec columns. Each method
 * turns raw column values into strings with shared static converters, then hands them as one array
 * to the converter it extends. Those inner converters are stateless in use and are created once
 * for the whole process.
 */
using PRIVARA.OrderController.Judgement;

namespace PRIVARA.OrderController.SumExtensions
{
    /// <summary>用紙仕様から用紙幅・用紙長表示を取得するための拡張メソッド。</summary>
    internal static class PaperDispSizeConverterExtensions
    {
        /// <summary>コンバータ用の文字列変換機。</summary>
        private static readonly PaperWidthConverter _widthConverter = new PaperWidthConverter();
        /// <summary>コンバータ用の文字列変換機。</summary>
        private static readonly PaperSizeConverter _sizeConverter = new PaperSizeConverter();
        /// <summary>コンバータ用の文字列変換機。</summary>
        private static readonly PaperLenConverter _lenConverter = new PaperLenConverter();
        /// <summary>用紙仕様から文字列を取得する。</summary>
        public static string GetDisplayWidth(this PaperDispSizeConverter in_converter, System.Data.DataRowView in_row)
        {
            // Width comes from the PRINT_WIDTH column alone, but the size converter is given the
            // whole row, so it can read whichever columns it needs.
            object width = _widthConverter.Convert(in_row["PRINT_WIDTH"], typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);
            object size = _sizeConverter.Convert(in_row, typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);

            // The array order (width, then size) and the "-" parameter are what the extended
            // converter receives, so both must match how it reads its inputs.
            return (string)in_converter.Convert(new object[] { width, size }, typeof(string), "-", System.Threading.Thread.CurrentThread.CurrentCulture);
        }

        /// <summary>用紙仕様から文字列を取得する。</summary>
        public static string GetDisplayLength(this PaperDispLengthConverter in_converter, System.Data.DataRowView in_row)
        {
            // AUTO_FIT_PRINT is passed through raw and first in the array; only the two lengths go
            // through the length converter.
            object isAuto = in_row["AUTO_FIT_PRINT"];
            object print = _lenConverter.Convert(in_row["PRINT_LENGTH"], typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);
            object paper = _lenConverter.Convert(in_row["PAPER_LENGTH"], typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);

            return (string)in_converter.Convert(new object[] { isAuto, print, paper }, typeof(string), "-", System.Threading.Thread.CurrentThread.CurrentCulture);
        }
    }
}
