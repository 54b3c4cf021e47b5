/*
 * Maps a print queue status flag set to one Printer.Status, checking the flags in a fixed order of
 * precedence.
 */
using System.Printing;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal static class PrinterStatusExtensions
    {
        public static Printer.Status ToStatus(this PrintQueueStatus in_status)
        {
            // Only the exact empty set counts as Ready.
            if(in_status == PrintQueueStatus.None)
            {
                return Printer.Status.Ready;
            }

            // The order of checks decides overlaps: Offline|Error gives OffLine, and Printing|Busy
            // gives Printing.
            if (in_status.HasFlag(PrintQueueStatus.Offline))
            {
                return Printer.Status.OffLine;
            }

            if (in_status.HasFlag(PrintQueueStatus.Printing))
            {
                return Printer.Status.Printing;
            }

            if (in_status.HasFlag(PrintQueueStatus.Error))
            {
                return Printer.Status.EventOccurs;
            }

            if(in_status.HasFlag(PrintQueueStatus.Busy))
            {
                return Printer.Status.Busy;
            }

            // Any other flag set, such as Paused alone, gives Unknown.
            return Printer.Status.Unknown;
        }
    }
}
