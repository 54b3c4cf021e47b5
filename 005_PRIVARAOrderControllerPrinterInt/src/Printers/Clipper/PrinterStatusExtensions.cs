/*
 * Maps SLD700 printer states to Printer.Status: READY and COOLURACTIVE both count as Ready,
 * STARTUP and ACTBUSY as Busy, VDEVICE_DISABLED as OffLine, and any state not listed becomes
 * Unknown.
 */
using PRIVARA.OrderController.SLD700;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
	internal static class PrinterStatusExtensions
	{
		public static Printer.Status ToStatus(this PrinterStatus in_status)
		{
			switch (in_status)
			{
				case PrinterStatus.READY:
                case PrinterStatus.COOLURACTIVE:
					return Printer.Status.Ready;

				case PrinterStatus.PRINTING:
					return Printer.Status.Printing;

				case PrinterStatus.EVENTING:
					return Printer.Status.EventOccurs;

				case PrinterStatus.STARTUP:
				case PrinterStatus.ACTBUSY:
					return Printer.Status.Busy;

				case PrinterStatus.VDEVICE_DISABLED:
					return Printer.Status.OffLine;

				default:
					return Printer.Status.Unknown;
			}
		}
	}
}
