/*
 * Maps spooler states to printer states; any state other than Ready or Printing becomes Unknown.
 */
namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal static class PrinterStateStatusExtensions
    {
        public static Printer.Status ToStatus (this SpoolerState.Status in_status)
        {
            switch (in_status)
            {
                case SpoolerState.Status.Ready:   return Printer.Status.Ready;
                case SpoolerState.Status.Printing:return Printer.Status.Printing;
                default:                          return Printer.Status.Unknown;
            }
        }
    }
}
