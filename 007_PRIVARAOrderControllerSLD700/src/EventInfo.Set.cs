/*
 * Copies a native event record into this object's fields by reading each value at its fixed byte
 * offset from the record's start, turning the packed time into a DateTime.
 */
using System;


namespace PRIVARA.OrderController.SLD700
{
    public partial class EventInfo
    {
        #region Setter ポインタからの値コピー

        internal unsafe void Set(PSM_EVENTINFO* in_obj)
        {
            __pPrinterHandle   = (IntPtr)(*(Int32*)((byte*)in_obj + 0));                  // +0
            __EventCode        = (Int32)(*(Int32*)((byte*)in_obj + 4));                   // +4
            __FatalErrorCode   = (Int32)(*(Int32*)((byte*)in_obj + 8));                   // +8
            // The time is a SYSTEMTIME of eight WORDs from +12; an all-zero time means none.
            UInt16* time       = (UInt16*)((byte*)in_obj + 12);                           // +12
            // SYSTEMTIME indexes 0, 1 and 3 to 7 are year, month, day, hour, minute, second and
            // millisecond. Index 2, the day of the week, is skipped.
            __EventTime        = time[0] == 0 ? default(DateTime) : new DateTime(time[0], time[1], time[3], time[4], time[5], time[6], time[7]);
            __IsEventOccurred  = (EventFlag)(*(Int32*)((byte*)in_obj + 28));              // +28
            __IsResetRequired  = (EventFlag)(*(Int32*)((byte*)in_obj + 32));              // +32
            __EventParameter   = Module1.ReadInt32Array((Int32*)((byte*)in_obj + 36), 4);             // +36
        }

        #endregion
    }
}
