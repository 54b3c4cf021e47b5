/*
 * Carries the order ID, image number and printer settings snapshot for one PIC print, on top of
 * PrintParameter's own fields.
 */
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal class PicPrintParameter : PrintParameter
    {
        public long                     OrderID { get; set; }
        public long                     ImageNo { get; set; }
        public PrintDataInf             PrintDataInf { get; set; }
    }
}
