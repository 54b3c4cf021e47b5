/*
 * Decides which spooler state changes become Progress notifications. Page ID zero marks the job
 * itself. Only the first copy of a page reports it sent. Only the last copy reports it printed,
 * canceled or suspended.
 */
using System;

namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal static class ImageStatusExtensions
    {
        /// <summary>
        /// With three copies, copies 1 and 2 give PrintedRepeatPage and copy 3 gives PrintedPage.
        /// With one copy, that copy is both first and last, giving SentPage and then PrintedPage.
        /// </summary>
        public static Printer.Progress ToProgress (this Image.Status in_status, long in_pageID, long in_copy, long in_copies)
        {
            var isPage   = in_pageID != 0;
            var isFirst  = in_copy == 1;
            var isRepeat = in_copy != in_copies;
            switch (in_status)
            {
                case Image.Status.Sent:     return !isPage ? Printer.Progress.Unknown // Ignore task
                                                 :  isFirst  ? Printer.Progress.SentPage
                                                             : Printer.Progress.Unknown; // Ignore SentRepeatPage
                case Image.Status.Printed:  return !isPage ? Printer.Progress.PrintedTask
                                                 :  isRepeat ? Printer.Progress.PrintedRepeatPage
                                                             : Printer.Progress.PrintedPage;
                case Image.Status.Canceled: return !isPage ? Printer.Progress.CanceledTask
                                                 :  isRepeat ? Printer.Progress.Unknown   // Ignore CanceledRepeatPage(Must not happen)
                                                             : Printer.Progress.CanceledPage;
                case Image.Status.Suspended:return !isPage ? Printer.Progress.SuspendedTask
                                                 :  isRepeat ? Printer.Progress.Unknown  // Ignore SuspendedRepeatPage(Must not happen)
                                                             : Printer.Progress.SuspendedPage;
                // Sending, Printing, Canceling and Suspending are transient states, so they
                // produce Unknown, which the caller drops.
                default:                    return Printer.Progress.Unknown;
            }
        }
    }
}
