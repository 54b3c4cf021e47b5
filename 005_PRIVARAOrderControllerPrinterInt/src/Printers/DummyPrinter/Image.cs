/*
 * Queue entry for one copy of one page, or for the end-of-job marker, as moved through its states
 * by the spooler.
 */
namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal class Image
    {
        /// <summary>
        /// The spooler advances Sending, Sent, Printing, Printed one step per tick. Canceling and
        /// Suspending each move to their final state in one step.
        /// </summary>
        public enum Status
        {
            Sending     = 0,
            Sent,
            Printing,
            Printed,
            Canceling,
            Canceled,
            Suspending,
            Suspended
        }

        public long JobID { get; set; }
        /// <summary>
        /// Zero marks the end-of-job marker rather than a page.
        /// </summary>
        public long ImageID { get; set; }
        /// <summary>
        /// One-based copy number, counted up to Copies.
        /// </summary>
        public long Copy { get; set; }
        public long Copies { get; set; }
        public Status State { get; set; }
    }
}
