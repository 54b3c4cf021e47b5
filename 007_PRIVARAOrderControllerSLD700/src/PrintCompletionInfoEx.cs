/*
 * Copies a native extended print completion record into read-only properties: job and page IDs,
 * which object completed, the result, and a print progress value built as an Int32Rational.
 */
using System;

namespace PRIVARA.OrderController.SLD700
{
    public class PrintCompletionInfoEx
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

		public UInt32 nPageID
		{
			get
			{
				return __nPageID;
			}
			private set
			{
				__nPageID = value;
			}
		}
		private UInt32 __nPageID;

		public CompleteObject eCompleteObject
		{
			get
			{
				return __eCompleteObject;
			}
			private set
			{
				__eCompleteObject = value;
			}
		}
		private CompleteObject __eCompleteObject;

		public CompleteResult eCompleteResult
		{
			get
			{
				return __eCompleteResult;
			}
			private set
			{
				__eCompleteResult = value;
			}
		}
		private CompleteResult __eCompleteResult;

		public Int32Rational stPrintProgress
		{
			get
			{
				return __stPrintProgress;
			}
			private set
			{
				__stPrintProgress = value;
			}
		}
		private Int32Rational __stPrintProgress;

		#endregion

		#region Setter ポインタからの値コピー

		/// <summary>
		/// in_obj must stay valid while Set runs, including the progress struct at byte 20.
		/// </summary>
		internal unsafe PrintCompletionInfoEx(PSM_PRINTCOMPLETIONINFO_EX* in_obj)
        {
            Set(in_obj);
        }

        /// <summary>
        /// Five 4-byte slots at offsets 0 to 16 are read directly. The progress struct starts right
        /// after them at byte 20, and Int32Rational is given its address rather than a copied
        /// value.
        /// </summary>
        internal unsafe void Set(PSM_PRINTCOMPLETIONINFO_EX* in_obj)
        {
            __pPrinterHandle        = (IntPtr)(*(Int32*)((byte*)in_obj + 0));          // +0
            // IDs are read as Int32 and cast to UInt32, keeping the bit pattern in the default
            // unchecked context.
            __nJobID                = (UInt32)(*(Int32*)((byte*)in_obj + 4));          // +4
            __nPageID               = (UInt32)(*(Int32*)((byte*)in_obj + 8));          // +8
            __eCompleteObject       = (CompleteObject)(*(Int32*)((byte*)in_obj + 12)); // +12
            __eCompleteResult       = (CompleteResult)(*(Int32*)((byte*)in_obj + 16)); // +16
            __stPrintProgress       = new Int32Rational((_PSMRational*)((byte*)in_obj + 20));   // +20
        }

        #endregion
    }
}
