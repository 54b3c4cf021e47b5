/*
 * Copies the values of small managed wrappers into native SDK structs by raw pointer writes. Each
 * field goes in as an Int32 at the next 4-byte offset from the struct's start, since adding to an
 * IntPtr counts bytes.
 */
using System;

// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace
namespace PRIVARA.OrderController.SLD700
// ReSharper restore CheckNamespace
{
    public partial class Int32Rational {
        /// <summary>
        /// The reverse of Set: numerator to byte 0, denominator to byte 4.
        /// </summary>
        internal unsafe void Get(_PSMRational* out_obj) {
            *(Int32*)out_obj = __nNumerator;
            *(Int32*)((IntPtr)out_obj + 1*sizeof(Int32)) = __nDenominator;
        }
    }

    public partial class Int32Point {
        /// <summary>
        /// X goes to byte 0 and Y to byte 4.
        /// </summary>
        internal unsafe void Get(_PSMPoint* out_obj) {
            *(Int32*)out_obj = __nX;
            *(Int32*)((IntPtr)out_obj + 1*sizeof(Int32)) = __nY;
        }
    }

    public partial class Int32Size {
        /// <summary>
        /// Width goes to byte 0 and height to byte 4.
        /// </summary>
        internal unsafe void Get(_PSMSize* out_obj) {
            *(Int32*)out_obj = __nWidth;
            *(Int32*)((IntPtr)out_obj + 1*sizeof(Int32)) = __nHeight;
        }
    }

    public partial class Int32Thickness {
        /// <summary>
        /// Fills the rect in left, top, right, bottom order at bytes 0, 4, 8 and 12; for example,
        /// right lands at 2 × sizeof(Int32) = 8.
        /// </summary>
        internal unsafe void Get(_PSMRect* out_obj) {
            *(Int32*)out_obj = __nLeft;
            *(Int32*)((IntPtr)out_obj + 1*sizeof(Int32)) = __nTop;
            *(Int32*)((IntPtr)out_obj + 2*sizeof(Int32)) = __nRight;
            *(Int32*)((IntPtr)out_obj + 3*sizeof(Int32)) = __nBottom;
        }
    }
}
