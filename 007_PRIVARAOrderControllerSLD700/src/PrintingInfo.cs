/*
 * Copies a native printing info record into read-only properties: the printer handle and two Int32
 * counts.
 */
using System;


namespace PRIVARA.OrderController.SLD700
{
    public class PrintingInfo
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

		public int nSDKTotal
		{
			get
			{
				return __nSDKTotal;
			}
			private set
			{
				__nSDKTotal = value;
			}
		}
		private int __nSDKTotal;

		public Int32 nInSpooler
		{
			get
			{
				return __nInSpooler;
			}
			private set
			{
				__nInSpooler = value;
			}
		}
		private Int32 __nInSpooler;

		#endregion

		#region Setter ポインタからの値コピー

		/// <summary>
		/// Copies the values at once through Set.
		/// </summary>
		internal unsafe PrintingInfo(PSM_PRINTING_INFO* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// Reads three 4-byte slots at 0, 4 and 8. The handle is read as 32 bits and widened into
        /// IntPtr, and the counts are taken as they are.
        /// </summary>
        internal unsafe void Set(PSM_PRINTING_INFO* in_obj)
        {
            __pPrinterHandle        = (IntPtr)(*(Int32*)((byte*)in_obj + 0));  // +0
            __nSDKTotal             = (Int32)(*(Int32*)((byte*)in_obj + 4));   // +4
            __nInSpooler            = (Int32)(*(Int32*)((byte*)in_obj + 8));   // +8
        }

        #endregion
    }
}
