/*
 * Turns callbacks from the printer SDK into calls on the delegates the application registered in
 * Initialize, and answers error events through the SDK. ProgressCallback keeps page state in the
 * shared file container and the suspend-task set, and reports each copy and the page's completion.
 * StateChangeCallback forwards only real status changes. EventCallback adds the printer's name to
 * the error report. GetEventInfo reads events that are already pending, so OpenPrinter can replay
 * them through EventCallback.
 */
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    /// <summary>
    /// Classed to control a printer of Kayak.
    /// </summary>
    partial class Kayak : Printer
    {
        #region #event_proc
        /// <summary>
        /// Error reply.
        /// </summary>
        /// <param name="in_info"></param>
        /// <returns></returns>
        public override int ErrorReply(long in_printerID, ErrorReplyInfo in_info)
        {
            // The helper turns the reply into a pair whose two items go to EventReaction in order.
            // GetSDK opens the printer first if it is not yet in the opened set.
            var info = _errorHelper.CreateReactionInfo(in_info);
            return GetSDK(in_printerID).EventReaction((uint)in_printerID, info.Item1, info.Item2);
        }

        /// <summary>
        /// For Callback method.
        /// </summary>
        private void ProgressCallback(
            uint in_unSerial,
            uint in_unTaskId,
            uint in_unPageId,
            int in_eProgressKind,
            global::System.IntPtr in_pCallbackParam)
        {
            if (_ProgressDelegate != null)
            {
                // Runs before the switch, so the container is asked to drop this page's temporary
                // file for every progress kind, as long as a delegate is registered.
                _Container.FileDelete(in_unSerial, in_unTaskId, in_unPageId);
                var appProgressKind = (Header.Enum.EMLCCompleteEventType)in_eProgressKind;
                // The key is built as (serial, task), the same shape PrintSuspend stores as
                // (printer, task).
                Tuple<long, long> key;
                switch (appProgressKind)
                {
                    case Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_PrintedPage:
                        // Each printed-page event counts one copy. Every copy is reported as a
                        // repeat page, and PrintedPage is sent once, when the container says the
                        // copies recorded by Print are all done.
                        _Container.IncrementCopy(in_unSerial, in_unTaskId, in_unPageId);
                        _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, Progress.PrintedRepeatPage);
                        if (_Container.IsCompleted(in_unSerial, in_unTaskId, in_unPageId))
                        {
                            _Container.Remove(in_unSerial, in_unTaskId, in_unPageId);
                            _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, Progress.PrintedPage);
                        }
                        break;
                    case Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_CanceledPage:
                        key = Tuple.Create<long, long>(in_unSerial, in_unTaskId);
                        // A page cancelled under a suspended task is reported as suspended. The
                        // key stays in the set so that the later task-level cancel is also seen as
                        // a suspend.
                        if (_SuspendTasks.Contains(key))
                        {
                            _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, Progress.SuspendedPage);
                        }
                        else
                        {
                            _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, KayakConverters.SysProgressToAppProgress(in_eProgressKind));
                        }
                        break;
                    case Header.Enum.EMLCCompleteEventType.EMLCCompleteEventType_CanceledTask:
                        key = Tuple.Create<long, long>(in_unSerial, in_unTaskId);
                        if (_SuspendTasks.Contains(key))
                        {
                            _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, Progress.SuspendedTask);
                            // The key is removed only when the whole task's cancel arrives, which
                            // ends that task's suspend state.
                            _SuspendTasks.TryRemove(key);
                        }
                        else
                        {
                            _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, KayakConverters.SysProgressToAppProgress(in_eProgressKind));
                        }
                        break;

                    default:
                        _ProgressDelegate(in_unSerial, in_unTaskId, in_unPageId, KayakConverters.SysProgressToAppProgress(in_eProgressKind));
                        break;
                }
            }
            else
            {
                Log.OutputLog(LogLevel.Warn, "Delegate(Progress) not found.[{0}-{1}-{2}] \"{3}\"",
                    in_unSerial, in_unTaskId, in_unPageId, in_eProgressKind);
            }
        }

        /// <summary>
        /// Get event informations.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Header.Struct.SEMLEventInfo> GetEventInfo(long in_printerID)
        {
            object[] retValue = null;
            _SDK.GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_EventCount, out retValue);
            // Takes the first returned value as the count. A null array or an empty one gives 0
            // through the null-conditional and the ?? fallback, so no event read is made.
            var count = (int)((uint?)retValue?.FirstOrDefault() ?? 0u);
            if (0 < count)
            {
                retValue = null;
                _SDK.GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_Event, out retValue);
                // Take(count) limits the event array to the number the printer reported.
                return retValue.Take(count).Cast<Header.Struct.SEMLEventInfo>();
            }
            return new Header.Struct.SEMLEventInfo[] { };
        }

        private void StateChangeCallback(
            uint in_unSerial,
            Header.Struct.SEMLStatusInfo in_stNewStatus,
            Header.Struct.SEMLStatusInfo in_stOldStatus,
            global::System.IntPtr in_pCallbackParam)
        {
            // Both raw statuses are mapped before the comparison. Two different SDK states that
            // map to the same application status therefore produce no notification.
            var newStatus = KayakConverters.SysStatusToAppStatus(in_stNewStatus.ePrinterStatus);
            var oldStatus = KayakConverters.SysStatusToAppStatus(in_stOldStatus.ePrinterStatus);
            if (newStatus != oldStatus)
            {
                if (_StateChangeDelegate != null)
                {
                    _StateChangeDelegate(in_unSerial, newStatus, oldStatus);
                }
                else
                {
                    Log.OutputLog(LogLevel.Warn, "Delegate(StateChange) not found.[{0}] \"{1}\"->\"{2}\"", in_unSerial, oldStatus, newStatus);
                }
            }
        }

        private void EventCallback(
            uint in_unSerial,
            byte in_bEventOn,
            Header.Struct.SEMLEventInfo in_stEventInfo)
        {
            if (_ErrorNotifyDelegate != null)
            {
                var printerName = string.Empty;
                PrinterInfo appPrinterInfo = new PrinterInfo();
                // GetPrinterInfo goes through GetSDK, which may open the printer. If the lookup
                // fails, the name stays empty and the error is still reported.
                var result = GetPrinterInfo(in_unSerial, out appPrinterInfo);
                if (result == (int)Error.NoError)
                {
                    printerName = appPrinterInfo.Name;
                }
                var appEventInfo = _errorHelper.CreateErrorInfo(in_stEventInfo);
                // Only the value 1 means the event is active. Any other byte is reported as
                // cleared.
                var isOccurs = (in_bEventOn == 1);
                _ErrorNotifyDelegate(in_unSerial, printerName, appEventInfo, isOccurs);
            }
        }
        #endregion
    }
}
