/*
 * Converts between WPF Size and the integer LongSize. ToLongSize divides each side by PicDef.RATIO
 * and rounds half away from zero, so 2.5 becomes 3 and -2.5 becomes -3. ToSize multiplies by RATIO
 * again as double, so a round trip loses the fraction dropped by rounding. Clone builds a new
 * LongSize with the same width and height.
 */
using System;
using System.Windows;
using PRIVARA.OrderController.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.PIC
{
    static class SizeExtensions
    {
        public static LongSize ToLongSize(this Size in_size)
        {
            return new LongSize()
            {
                width = (int)Math.Round((decimal)in_size.Width / PicDef.RATIO, MidpointRounding.AwayFromZero),
                height = (int)Math.Round((decimal)in_size.Height / PicDef.RATIO, MidpointRounding.AwayFromZero),
            };
        }
    }

    static class LongSizeExtensions
    {
        public static Size ToSize(this LongSize in_size)
        {
            return new Size(in_size.width * (double)PicDef.RATIO, in_size.height * (double)PicDef.RATIO);
        }

        public static LongSize Clone(this LongSize in_size)
        {
            return new LongSize()
            {
                width = in_size.width,
                height = in_size.height,
            };
        }
    }
}
