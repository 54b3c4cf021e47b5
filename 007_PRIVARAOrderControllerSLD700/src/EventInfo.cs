/*
 * Read-only snapshot of a native event record. The constructor takes a pointer to the native
 * struct and fills the fields through Set. Every property has a private setter, so outside code
 * can only read what was copied.
 */
using System;


namespace PRIVARA.OrderController.SLD700
{
    public partial class EventInfo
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

		public Int32 EventCode
		{
			get
			{
				return __EventCode;
			}
			private set
			{
				__EventCode = value;
			}
		}
		private Int32 __EventCode;

		public Int32 FatalErrorCode
		{
			get
			{
				return __FatalErrorCode;
			}
			private set
			{
				__FatalErrorCode = value;
			}
		}
		private Int32 __FatalErrorCode;

		public DateTime EventTime
		{
			get
			{
				return __EventTime;
			}
			private set
			{
				__EventTime = value;
			}
		}
		private DateTime __EventTime;

		public EventFlag IsEventOccurred
		{
			get
			{
				return __IsEventOccurred;
			}
			private set
			{
				__IsEventOccurred = value;
			}
		}
		private EventFlag __IsEventOccurred;

		public EventFlag IsResetRequired
		{
			get
			{
				return __IsResetRequired;
			}
			private set
			{
				__IsResetRequired = value;
			}
		}
		private EventFlag __IsResetRequired;

		public Int32[] EventParameter
		{
			get
			{
				return __EventParameter;
			}
			private set
			{
				__EventParameter = value;
			}
		}
		/// <summary>
		/// Event parameter array; the getter returns the same array instance, so callers can change
		/// its elements in place.
		/// </summary>
		private Int32[] __EventParameter;

		#endregion

		#region Setter ポインタからの値コピー

		/// <summary>
		/// in_obj must point to a valid native event record for the duration of the call.
		/// </summary>
		internal unsafe EventInfo(PSM_EVENTINFO* in_obj)
        {
            Set(in_obj);
        }

        #endregion
    }
}
