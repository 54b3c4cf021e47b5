/*
 * Compares two sizes using whole-number rounding, optionally accepting the first size turned by 90
 * degrees.
 */
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class SizeExtensions
    {
        /// <summary>
        /// True when width and height both match; if they match only after swapping, the result is
        /// in_isCheckRotated.
        /// </summary>
        public static bool Fitin(this Size in_size1, Size in_size2, bool in_isCheckRotated = true)
        {
            if (!in_size1.Width.Equal(in_size2.Width) || !in_size1.Height.Equal(in_size2.Height))
            {
                if (in_size1.Height.Equal(in_size2.Width) && in_size1.Width.Equal(in_size2.Height))
                {
                    return in_isCheckRotated;
                }

                return false;
            }

            return true;
        }

        public static bool FitWidth(this Size in_size1, Size in_size2, bool in_isCheckRotated = true)
        {
            // Widths must match, and the first height may not exceed the second.
            if (!in_size1.Width.Equal(in_size2.Width) || !in_size1.Height.LessThanOrEqual(in_size2.Height))
            {
                if (in_size1.Height.Equal(in_size2.Width) && in_size1.Width.LessThanOrEqual(in_size2.Height))
                {
                    return in_isCheckRotated;
                }

                return false;
            }

            return true;
        }

        public static bool Within(this Size in_size1, Size in_size2, bool in_isCheckRotated = true)
        {
            // Both sides must be at most those of the second size; e.g. 210x297 in 300x220 fails
            // upright but fits rotated, so the flag decides.
            if (!in_size1.Width.LessThanOrEqual(in_size2.Width) || !in_size1.Height.LessThanOrEqual(in_size2.Height))
            {
                if (in_size1.Height.LessThanOrEqual(in_size2.Width) && in_size1.Width.LessThanOrEqual(in_size2.Height))
                {
                    return in_isCheckRotated;
                }
                return false;
            }
            
            return true;
        }
    }
}
