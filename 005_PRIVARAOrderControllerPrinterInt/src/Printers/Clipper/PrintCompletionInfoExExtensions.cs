/*
 * Converts a completion report from the SLD700 layer into a Printer.Progress value. The report's
 * eCompleteObject selects job-level or page-level handling. For non-job reports, the fraction in
 * stPrintProgress decides whether the final copy of a page finished or only a repeat copy. The
 * suspend flag is supplied by the caller because the report itself only says Cancel.
 */
using PRIVARA.OrderController.SLD700;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
    internal static class PrintCompletionInfoExExtensions
    {
        /// <summary>
        /// For example, a non-job report with progress 2/3 is a repeat copy and yields
        /// PrintedRepeatPage on Success. A report with 3/3 is a page and yields PrintedPage.
        /// </summary>
        public static Printer.Progress GetProgress (this PrintCompletionInfoEx in_info, bool in_requestsSuspend)
        {
            switch (in_info.eCompleteObject)
            {
                case CompleteObject.Job:
                    return GetJobProgress(in_info.eCompleteResult, in_requestsSuspend);

                default:
                    if (GetPageProgress(in_info.stPrintProgress))
                        return GetPageProgress(in_info.eCompleteResult, in_requestsSuspend);
                    else
                        return GetRepeatProgress(in_info.eCompleteResult);
            }
        }


        private static Printer.Progress GetJobProgress (CompleteResult in_result, bool in_requestsSuspend)
        {
            switch (in_result)
            {
                case CompleteResult.Success:    return Printer.Progress.PrintedTask;
                // A cancel that the caller started as a suspend is reported as SuspendedTask
                // rather than CanceledTask. Every other non-success result counts as an abort.
                case CompleteResult.Cancel:     return !in_requestsSuspend ? Printer.Progress.CanceledTask   : Printer.Progress.SuspendedTask;
                default:                        return Printer.Progress.AbortTask;
            }
        }

        /// <summary>
        /// Treats the page as complete only when numerator equals denominator. A 0/0 fraction also
        /// counts as complete.
        /// </summary>
        private static bool GetPageProgress (Int32Rational in_progress)
        {
            return in_progress.nNumerator == in_progress.nDenominator;
        }

        private static Printer.Progress GetPageProgress (CompleteResult in_result, bool in_requestsSuspend)
        {
            switch (in_result)
            {
                case CompleteResult.Success:    return Printer.Progress.PrintedPage;
                case CompleteResult.Cancel:     return !in_requestsSuspend ? Printer.Progress.CanceledPage   : Printer.Progress.SuspendedPage;
                default:                        return Printer.Progress.AbortPage;
            }
        }

        /// <summary>
        /// Repeat copies only report success; any other result is mapped to Unknown.
        /// </summary>
        private static Printer.Progress GetRepeatProgress (CompleteResult in_result)
        {
            switch (in_result)
            {
                case CompleteResult.Success:    return Printer.Progress.PrintedRepeatPage;
                default:                        return Printer.Progress.Unknown;
            }
        }
    }
}
