/*
 * Adds no members; all settings and rotation behavior come from PrintParameter.
 */
namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
    internal class ClipperBPrintParameter : PrintParameter
    {
    }
}
