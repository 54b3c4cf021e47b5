/*
 * Copies a native optional print draw record into read-only properties: printer handle, device
 * context, job and print IDs, and an optional pointer.
 */
using System;

namespace PRIVARA.OrderController.SLD700
{
    public class OptionalPrintDrawInfo
    {
		#region Property

		public IntPtr pPrinterHandle
		{
			get
			{
				return __pPrinterHandle;
			}
			private set
			{
				__pPrinterHandle = value;
			}
		}
		private IntPtr __pPrinterHandle;

		public IntPtr DeviceContext
		{
			get
			{
				return __pDC;
			}
			private set
			{
				__pDC = value;
			}
		}
		private IntPtr __pDC;

		public UInt32 nJobID
		{
			get
			{
				return __nJobID;
			}
			private set
			{
				__nJobID = value;
			}
		}
		private UInt32 __nJobID;

		public UInt32 nPrintID
		{
			get
			{
				return __nPrintID;
			}
			private set
			{
				__nPrintID = value;
			}
		}
		private UInt32 __nPrintID;

		public IntPtr pOptional
		{
			get
			{
				return __pOptional;
			}
			private set
			{
				__pOptional = value;
			}
		}
		/// <summary>
		/// Stores only the address; this class neither reads through it nor frees it.
		/// </summary>
		private IntPtr __pOptional;

		#endregion

		#region Setter ポインタからの値コピー

		internal unsafe OptionalPrintDrawInfo(PSM_OPTIONAL_PRINT_DRAW_INFO* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// Reads five consecutive 4-byte slots at 0, 4, 8, 12 and 16. The IDs are read as Int32 and
        /// cast to UInt32, which in the default unchecked context keeps the bits, so -1 becomes
        /// 4294967295.
        /// </summary>
        internal unsafe void Set(PSM_OPTIONAL_PRINT_DRAW_INFO* in_obj)
        {
            __pPrinterHandle = (IntPtr)(*(Int32*)((byte*)in_obj + 0));     // +0
            __pDC            = (IntPtr)(*(Int32*)((byte*)in_obj + 4));     // +4
            __nJobID         = (UInt32)(*(Int32*)((byte*)in_obj + 8));     // +8
            __nPrintID       = (UInt32)(*(Int32*)((byte*)in_obj + 12));    // +12
            __pOptional      = (IntPtr)(*(Int32*)((byte*)in_obj + 16));    // +16
        }

        #endregion
    }
}
