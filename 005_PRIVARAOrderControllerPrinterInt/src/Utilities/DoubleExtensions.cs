/*
 * Compares doubles after rounding them to whole numbers, and converts between millimeter values
 * and pixels at a given DPI using decimal arithmetic.
 */
using System;
using PRIVARA.OrderController.PrinterInterface.Properties;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class DoubleExtensions
    {
        const decimal INCH_PER_MM = 25.4M;

        public static bool Equal(this double in_d1, double in_d2)
        {
            // Math.Round uses banker's rounding, so 10.4 and 9.6 both become 10 and compare equal,
            // and 2.5 rounds to 2.
            return Math.Round(in_d1) == Math.Round(in_d2);
        }

        public static bool LessThan(this double in_d1, double in_d2) { return in_d1 < in_d2; }

        public static bool LessThanOrEqual(this double in_d1, double in_d2)
        {
            return LessThan(in_d1, in_d2) || Equal(in_d1, in_d2);
        }

        public static int ToPixel(this double in_mm, int in_dpi)
        {
            // With MM_UNIT of 1, 25.4 at 360 dpi gives 360 pixels; the decimal cast throws
            // OverflowException for NaN, infinity or out-of-range input.
            var pixel = (decimal)in_mm * in_dpi / (INCH_PER_MM / Settings.Default.MM_UNIT);
            return (int)Math.Round(pixel, MidpointRounding.AwayFromZero);
        }

        public static double ToMM(this double in_pixel, int in_dpi)
        {
            var mm = ((decimal)in_pixel * (INCH_PER_MM / Settings.Default.MM_UNIT)) / in_dpi;
            return (double)mm;
        }
    }
}
