/*
 * Follows one Windows print job by polling the local print server and turning spooler status flags
 * into the application's JobStatus. JobInfo captures the queue name and job ID at construction.
 * Each Refresh fetches a fresh snapshot and copies it into a PrintJobInfo. Analyze then derives
 * the new status from the previous one and counts the pages printed since the last call.
 */
using System.Diagnostics;
using System.Printing;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.Job
{
    internal static class PrintSystemJobInfoExtensions
    {
        /// <summary>
        /// Copies the fields used for tracking into a plain object whose JobStatus can be
        /// overwritten, as Refresh does when the job is gone.
        /// </summary>
        public static PrintJobInfo ToPrintJobInfo(this PrintSystemJobInfo in_job)
        {
            return new PrintJobInfo
            {
                JobIdentifier = in_job.JobIdentifier,
                Name = in_job.Name,
                JobStatus = in_job.JobStatus,
                NumberOfPages = in_job.NumberOfPages,
                NumberOfPagesPrinted = in_job.NumberOfPagesPrinted
            };
        }
    }

    internal static class PrintJobStatusExtensions
    {
        /// <summary>
        /// Checks flags in priority order, so a job that is both Printed and in Error reports
        /// Printed. Deleted or Completed means Printed only if the job had already reached Sending,
        /// Printing or Printed, and Canceled otherwise.
        /// </summary>
        public static JobStatus GetNextStatus(this PrintJobStatus in_status, JobStatus in_oldStatus)
        {
            if (in_status == PrintJobStatus.None)
            {
                return JobStatus.Spooling;
            }
            if (in_status.HasFlag(PrintJobStatus.Printed))
            {
                return JobStatus.Printed;
            }
            if (in_status.HasFlag(PrintJobStatus.Deleted) || in_status.HasFlag(PrintJobStatus.Completed))
            {
                switch (in_oldStatus)
                {
                    case JobStatus.Sending: return JobStatus.Printed;
                    case JobStatus.Printing: return JobStatus.Printed;
                    case JobStatus.Printed: return JobStatus.Printed;
                    default:
                        return JobStatus.Canceled;
                }
            }
            if (in_status.HasFlag(PrintJobStatus.Error) || in_status.HasFlag(PrintJobStatus.Offline) || in_status.HasFlag(PrintJobStatus.PaperOut))
            {
                return JobStatus.Error;
            }
            if (in_status.HasFlag(PrintJobStatus.Deleting))
            {
                return JobStatus.Canceling;
            }
            // Printing advances one step per poll, from None or Spooling to Sending and then from
            // Sending to Printing; any other previous state, such as Error, keeps its value.
            if (in_status.HasFlag(PrintJobStatus.Printing))
            {
                switch (in_oldStatus)
                {
                    case JobStatus.None: return JobStatus.Sending;
                    case JobStatus.Spooling: return JobStatus.Sending;
                    case JobStatus.Sending: return JobStatus.Printing;
                    default:
                        return in_oldStatus;
                }
            }
            if (in_status.HasFlag(PrintJobStatus.Spooling))
            {
                return JobStatus.Spooling;
            }
            // Normal, Blocked, UserInterventionRequired
            return in_oldStatus;
        }
    }

    internal class JobInfo
    {
        private readonly int _jobID;
        private readonly string _printerName = string.Empty;

        private PrintJobInfo _Job;

        public int ID { get; private set; }
        public string Name { get; private set; }

        public bool IsChanged { get; private set; }
        public JobStatus Status { get; private set; }
        public int UnSentCount { get; private set; }
        public int SentCount { get; private set; }
        /// <summary>
        /// Pages printed between the previous Analyze and the latest one, e.g. a sent count going
        /// from 3 to 5 gives 2.
        /// </summary>
        public int UnSentToSentCount { get; private set; }

        /// <summary>
        /// Status and the counters keep their default values until the first Refresh.
        /// </summary>
        public JobInfo(PrintSystemJobInfo in_job)
        {
            _printerName = in_job.HostingPrintQueue.FullName;
            _jobID = in_job.JobIdentifier;
            _Job = in_job.ToPrintJobInfo();
        }
        /// <summary>
        /// Opens a new LocalPrintServer on every call and looks the job up again by queue name and
        /// ID.
        /// </summary>
        public void Refresh()
        {
            try
            {
                using (LocalPrintServer server = new LocalPrintServer())
                {
                    _Job = server.GetPrintQueue(_printerName).GetJob(_jobID).ToPrintJobInfo();
                    this.Analyze(_Job);
                }
            }
            catch (PrintJobException)
            {
                // A PrintJobException is treated as the job having been deleted, so GetNextStatus
                // reports Printed or Canceled depending on how far the job got.
                _Job.JobStatus = PrintJobStatus.Deleted;
                this.Analyze(_Job);
            }
        }
        private void Analyze(PrintJobInfo in_job)
        {
            // Values from the last call are saved first, because the new status and the page delta
            // are both computed relative to them.
            var bkStatus = this.Status;
            int beforeNumberOfPages = UnSentCount;
            int beforeNumberOfPagesPrinted = SentCount;

            Trace.WriteLine(string.Format(
                "Job[{0}:\"{1}\"], Status[{2}], Remaining[{3}], Completed[{4}]",
                in_job.JobIdentifier, in_job.Name, in_job.JobStatus, in_job.NumberOfPages, in_job.NumberOfPagesPrinted
            ));

            ID = in_job.JobIdentifier;
            Name = in_job.Name;
            Status = in_job.JobStatus.GetNextStatus(bkStatus);
            UnSentCount = in_job.NumberOfPages;
            SentCount = in_job.NumberOfPagesPrinted;
            UnSentToSentCount = (SentCount - beforeNumberOfPagesPrinted);
            // A change only in the number of pages still to send does not set IsChanged; only a
            // status change or a newly printed page does.
            IsChanged = !(bkStatus == Status) || (UnSentToSentCount != 0);

            if (IsChanged)
            {
                Trace.WriteLine(string.Format(
                    "Changed. Status[{0}->{1}], UnSent[{2}->{3}], Sent[{4}->{5}], Count[{6}]",
                    bkStatus, Status, beforeNumberOfPages, UnSentCount, beforeNumberOfPagesPrinted, SentCount, UnSentToSentCount
                ));
            }
        }
    }

    internal class PrintJobInfo
    {
        public int JobIdentifier { get; set; }
        public string Name { get; set; }
        public PrintJobStatus JobStatus { get; set; }
        public int NumberOfPages { get; set; }
        public int NumberOfPagesPrinted { get; set; }
    }
}
