/*
 * Copies a native initialization completion record into a read-only object whose properties have
 * private setters.
 */
using System;

namespace PRIVARA.OrderController.SLD700
{
    public class InitializeCompletionInfo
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

		public InitializeFlags InitializeFlag
		{
			get
			{
				return __InitializeFlag;
			}
			private set
			{
				__InitializeFlag = value;
			}
		}
		private InitializeFlags __InitializeFlag;

		public Int32 Result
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
		private Int32 __Result;

		#endregion

		#region Setter ポインタからの値コピー

		/// <summary>
		/// The constructor copies at once through Set, so the object keeps no reference to in_obj
		/// afterwards.
		/// </summary>
		internal unsafe InitializeCompletionInfo(PSM_INITIALIZECOMPLETEINFO* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// Reads three 4-byte slots at offsets 0, 4 and 8. The handle is read as a 32-bit value and
        /// widened into IntPtr.
        /// </summary>
        internal unsafe void Set(PSM_INITIALIZECOMPLETEINFO* in_obj)
        {
            __pPrinterHandle   = (IntPtr)(*(Int32*)((byte*)in_obj + 0));                   // +0
            __InitializeFlag   = (InitializeFlags)(*(Int32*)((byte*)in_obj + 4));          // +4
            __Result           = (Int32)(*(Int32*)((byte*)in_obj + 8));                    // +8
        }

        #endregion
    }
}
