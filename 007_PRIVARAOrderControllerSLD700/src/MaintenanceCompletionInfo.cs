/*
 * Copies a native maintenance completion record into a read-only object holding the printer
 * handle, the maintenance ID, a result code and a return pointer.
 */
using System;


namespace PRIVARA.OrderController.SLD700
{
    public class MaintenanceCompletionInfo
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

		public MaintenanceID ID
		{
			get
			{
				return __ID;
			}
			private set
			{
				__ID = value;
			}
		}
		private MaintenanceID __ID;

		public int Result
		{
			get
			{
				return __Result;
			}
			private set
			{
				__Result = value;
			}
		}
		private int __Result;

		public IntPtr Return
		{
			get
			{
				return __Return;
			}
			private set
			{
				__Return = value;
			}
		}
		/// <summary>
		/// Holds only the address read from the record; this class neither reads through it nor
		/// frees it.
		/// </summary>
		private IntPtr __Return;

		#endregion

		#region Setter ポインタからの値コピー

		internal unsafe MaintenanceCompletionInfo(PSM_MAINTENANCECOMPLETEINFO* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// Reads four 4-byte slots at 0, 4, 8 and 12. The two pointers are read as 32-bit values
        /// and widened into IntPtr.
        /// </summary>
        internal unsafe void Set(PSM_MAINTENANCECOMPLETEINFO* in_obj)
        {
            __pPrinterHandle   = (IntPtr)(*(Int32*)((byte*)in_obj + 0));          // +0
            __ID               = (MaintenanceID)(*(Int32*)((byte*)in_obj + 4));   // +4
            __Result           = (Int32)(*(Int32*)((byte*)in_obj + 8));           // +8
            __Return           = (IntPtr)(*(Int32*)((byte*)in_obj + 12));         // +12
        }

        #endregion
    }
}
