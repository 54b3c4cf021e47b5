/*
 * Copies a native printer state change record into read-only properties holding the printer handle
 * and the new and old status.
 */
using System;

namespace PRIVARA.OrderController.SLD700
{
    public class PrinterStateChangeInfo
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

		public PrinterStatusInfo stNewStatus
		{
			get
			{
				return __stNewStatus;
			}
			private set
			{
				__stNewStatus = value;
			}
		}
		private PrinterStatusInfo __stNewStatus;

		public PrinterStatusInfo stOldStatus
		{
			get
			{
				return __stOldStatus;
			}
			private set
			{
				__stOldStatus = value;
			}
		}
		private PrinterStatusInfo __stOldStatus;

		#endregion

		#region Setter ポインタからの値コピー

		/// <summary>
		/// in_obj must point to a valid record while Set runs.
		/// </summary>
		internal unsafe PrinterStateChangeInfo(PSM_PRINTER_STATE_CHANGE_INFO* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// The handle is at byte 0, the new status at 4 and the old at 8. Each PrinterStatusInfo is
        /// given the address of its slot inside the record, not a copied value.
        /// </summary>
        internal unsafe void Set(PSM_PRINTER_STATE_CHANGE_INFO* in_obj)
        {
            __pPrinterHandle   = (IntPtr)(*(Int32*)((byte*)in_obj + 0));       // +0
            __stNewStatus      = new PrinterStatusInfo((PSM_PRINTERSTATUS*)((byte*)in_obj + 4));    // +4
            __stOldStatus      = new PrinterStatusInfo((PSM_PRINTERSTATUS*)((byte*)in_obj + 8));    // +8
        }

        #endregion
    }
}
