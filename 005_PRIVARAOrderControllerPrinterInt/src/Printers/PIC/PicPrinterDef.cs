/*
 * Fixed values for PIC printers: a request limit, a list of model strings, and feature flags.
 */
namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    /// <summary>
    /// Holds only constants and a static array; the array reference is readonly, but its elements
    /// can still be reassigned.
    /// </summary>
    internal class PicPrinterDef
    {
        /// <summary>申請最大数</summary>
        public const int MAX_REQUEST_COUNT = 4;     // 4つ申請すれば、空きが出るかと……

        // 未検出を自動的に良い用紙に設定できない機種があります
        public static readonly string[] EXCEPTIONAL_MODELS = new string[]
        {
            "SL-D3000",
            "SL-D700",
            "FUJIFILM",
        };

        /// <summary>プリンタに特化した機能</summary>
        public const Printer.Features PRINTER_FEATURES
            = Printer.Features.PaperUndetectable
            | Printer.Features.BitmapPrintAutoExpand
            ;
    }
}
