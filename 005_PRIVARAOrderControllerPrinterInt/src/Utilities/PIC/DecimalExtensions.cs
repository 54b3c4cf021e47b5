/*
 * Multiplies a decimal by 2.54 and then by PicDef.RATIO, all in one extension method.
 */
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.PIC
{
    static class DecimalExtensions
    {
        public static decimal ToMM(this decimal in_inch)
        {
            return in_inch * 2.54m * PicDef.RATIO;
        }
    }
}
