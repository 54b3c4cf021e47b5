/*
 * Groups the helpers for one named printer: its print queue and model, a configurator, a job
 * manager, a per-instance job monitor and a status monitor shared across instances. The
 * constructor reads the model through the queue, so PrinterName has to be set first, and it
 * attaches the progress and status handlers only when they are non-null. Jobs given to PrintJob go
 * to this instance's job monitor, while status reads and events use the shared monitor. Dispose
 * unsubscribes the status handler and replaces the shared monitor once it holds no names.
 */
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.Job;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.Status;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using System;
using System.Printing;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal class PrinterComponents : IDisposable
    {
        /// <summary>
        /// Each read opens a new LocalPrintServer, looks the queue up by PrinterName and disposes
        /// the server, so every access returns a fresh PrintQueue object.
        /// </summary>
        public PrintQueue PrintQueue
        {
            get
            {
                using (var printServer = new LocalPrintServer())
                    return printServer.GetPrintQueue(PrinterName);
            }
        }
        public string PrinterName { get; private set; }
        public string PrinterModel { get; private set; }
        public PrinterConfigurator PrinterConfigurator { get; private set; }
        public JobManager JobManager { get; private set; }
        /// <summary>
        /// Write-only: assigning a job adds it to this instance's job monitor, and nothing is kept
        /// to read back.
        /// </summary>
        public PrintSystemJobInfo PrintJob { set { _jobMonitor.Add(value); } }
        public PrintQueueStatus PrinterStatus { get { return _statusMonitor.GetStatus(PrinterName); } }

        private readonly JobMonitor _jobMonitor = new JobMonitor();
        /// <summary>
        /// Shared by all instances, so each printer name is registered and removed individually and
        /// the monitor is disposed and replaced with a new one only when no names remain.
        /// </summary>
        private static StatusMonitor _statusMonitor = new StatusMonitor();
        private readonly StatusMonitor.StatusChangedEventHandler _statusChangedEventHandler;

        public PrinterComponents( long in_printerID,
                                  string in_printerName,
                                  JobMonitor.ProgressEventHandler in_progressEventHandler,
                                  StatusMonitor.StatusChangedEventHandler in_statusChangedEventHandler )
        {
            PrinterName = in_printerName;
            // Depends on PrinterName being assigned on the line above, because the PrintQueue
            // getter looks the queue up by that name.
            PrinterModel = PrintQueue.GetModel();
            PrinterConfigurator = new PrinterConfigurator(PrinterName);
            JobManager = new JobManager(in_printerID);

            if ( in_progressEventHandler != null )
                _jobMonitor.Progress += in_progressEventHandler;
            // The name is registered on the shared monitor only when a status handler is given,
            // and the handler is kept so Dispose can unsubscribe that same delegate.
            if ( in_statusChangedEventHandler != null )
            {
                _statusMonitor.Add(PrinterName);
                _statusMonitor.StatusChanged += in_statusChangedEventHandler;
                _statusChangedEventHandler = in_statusChangedEventHandler;
            }
        }

        public void Dispose()
        {
            PrinterConfigurator.Dispose();
            _jobMonitor.Dispose();
            if ( _statusChangedEventHandler != null )
                _statusMonitor.StatusChanged -= _statusChangedEventHandler;
            _statusMonitor.Remove(PrinterName);
            // When the last name leaves the shared monitor, it is disposed and replaced, so
            // instances created later subscribe to a new, empty monitor.
            if ( _statusMonitor.Count == 0 )
            {
                _statusMonitor.Dispose();
                _statusMonitor = new StatusMonitor();
            }
        }
    }
}
