/*
 * Keeps the last queue status of each added printer and polls them all on a timer while any
 * printer is added. A poll raises StatusChanged only for printers whose status differs from the
 * stored one. Reads that fail keep the stored status, so they never raise the event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Printing;
using System.Timers;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.Status
{
    /// <summary>
    /// Watches the queue status of the added printers and reports each change, with the status
    /// before it, through StatusChanged. The queues are read every StatusMonitorInterval.
    /// </summary>
    internal class StatusMonitor : IDisposable
    {
        public delegate void StatusChangedEventHandler(string in_printerName, PrintQueueStatus in_current, PrintQueueStatus in_previous);

        public event StatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Concurrent because the timer callback reads and writes it on a thread-pool thread while
        /// Add and Remove may run elsewhere.
        /// </summary>
        private readonly IDictionary<string, PrintQueueStatus> _status = new ConcurrentDictionary<string, PrintQueueStatus>();

        private readonly Timer _timer = new Timer();

        public int Count
        {
            get { return _status.Count; }
        }

        public StatusMonitor()
        {
            _timer.Interval = Properties.Settings.Default.StatusMonitorInterval.TotalMilliseconds;
            _timer.Elapsed += (sender, e) =>
            {
                // A ConcurrentDictionary's Keys is a snapshot, so printers added during a poll
                // wait until the next one.
                foreach (var name in _status.Keys)
                {
                    var previous = _status[name];
                    var current = ReadStatus(name, previous);
                    if (current != previous)
                    {
                        _status[name] = current;
                        // Handlers run on the timer's thread, not on the thread that called Add.
                        StatusChanged?.Invoke(name, current, previous);
                    }
                }
            };
        }

        public void Add(string in_printerName)
        {
            // Adding a printer again keeps its stored status. The first read never raises
            // StatusChanged.
            if (!_status.ContainsKey(in_printerName))
            {
                _status[in_printerName] = ReadStatus(in_printerName, PrintQueueStatus.None);
            }
            // Starting a timer that is already running leaves it running.
            _timer.Start();
        }

        public void Remove(string in_printerName)
        {
            _status.Remove(in_printerName);
            // Polling stops once the last printer is removed, and the next Add starts it again.
            if (_status.Count == 0)
            {
                _timer.Stop();
            }
        }

        /// <summary>
        /// The last status read for the printer; a printer not added is read now.
        /// </summary>
        public PrintQueueStatus GetStatus(string in_printerName)
        {
            PrintQueueStatus status;
            // A printer that has not been added is read now but not stored.
            return _status.TryGetValue(in_printerName, out status) ? status : ReadStatus(in_printerName, PrintQueueStatus.None);
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Close();
            _status.Clear();
            // Drops all handlers, so nothing is notified after disposal.
            StatusChanged = null;
        }

        /// <summary>
        /// A queue that cannot be read keeps the status it had.
        /// </summary>
        private static PrintQueueStatus ReadStatus(string in_printerName, PrintQueueStatus in_previous)
        {
            try
            {
                // The print server and queue are opened and disposed on every read.
                using (var server = new LocalPrintServer())
                using (var queue = server.GetPrintQueue(in_printerName))
                {
                    return queue.QueueStatus;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                // Returning the previous status means a queue that cannot be read shows no change.
                // A printer added while unreadable starts as None.
                return in_previous;
            }
        }
    }
}
