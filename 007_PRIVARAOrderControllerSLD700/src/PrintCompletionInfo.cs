/*
 * Copies a native print completion record into read-only properties, including a document name
 * string.
 */
using System;


namespace PRIVARA.OrderController.SLD700
{
    public class PrintCompletionInfo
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

		public string DocumentName
		{
			get
			{
				return __DocumentName;
			}
			private set
			{
				__DocumentName = value;
			}
		}
		private string __DocumentName;

		public UInt32 Number
		{
			get
			{
				return __Number;
			}
			private set
			{
				__Number = value;
			}
		}
		private UInt32 __Number;

		#endregion

		#region Setter ポインタからの値コピー

		internal unsafe PrintCompletionInfo(PSM_PRINTCOMPLETIONINFO* in_obj)
        {
            Set(in_obj);
        }

        internal unsafe void Set(PSM_PRINTCOMPLETIONINFO* in_obj)
        {
            __pPrinterHandle   = (IntPtr)(*(Int32*)((byte*)in_obj + 0)); // +0
            // new String(char*) reads chars until a null char. The name area spans bytes 4 to 259,
            // which is 256 bytes or 128 chars, before Number at byte 260.
            __DocumentName     = new String((Char*)((byte*)in_obj + 4));  // +4
            // Number is read as Int32 and cast to UInt32.
            __Number           = (UInt32)(*(Int32*)((byte*)in_obj + 260));  // +260 
        }

        #endregion
    }
}
