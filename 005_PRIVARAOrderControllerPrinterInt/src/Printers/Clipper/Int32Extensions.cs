/*
 * Scales integer lengths by ClipperBDef.RATIO to app millimetres; the PIC variant also divides by
 * ten.
 */
namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
	internal static class Int32Extensions
	{
		public static double ToAppMM(this int in_mm)
		{
			return (double)(in_mm * ClipperBDef.RATIO);
		}

		public static double ToAppMMForPIC(this int in_mm)
		{
			return (double)(in_mm * ClipperBDef.RATIO / 10);
		}
	}
}
