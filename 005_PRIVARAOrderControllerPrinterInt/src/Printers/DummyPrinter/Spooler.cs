/*
 * Fakes a print queue. Public calls add Image entries for each copy of each page, plus an
 * end-of-job marker with image ID 0. A DispatcherTimer then moves every queued entry one state
 * forward each 100 ms, raising an image event per change. Finished entries are removed from the
 * front of the queue, and a spooler event fires when the Ready/Printing state flips. All queue and
 * counter access runs under one lock, and the events are raised while that lock is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal class Spooler : IDisposable
    {
        public delegate void ImageStatusChangedEventHandler (long in_printerID, long in_jobID, long in_imageID, long in_copy, long in_copies, Image.Status in_status);
        public delegate void SpoolerStatusChangedEventHandler (long in_printerID, SpoolerState.Status in_current, SpoolerState.Status in_previous);

        /// <summary>
        /// Guards the queue, the spooling job ID and the image count against callers on other
        /// threads and the timer tick.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Queue<Image> _queue = new Queue<Image>();
        private readonly SpoolerState _spoolerState = new SpoolerState();
        private readonly DispatcherTimer _printTimer = new DispatcherTimer();
        private readonly int _printTimerSpan = 100; // [msec]

        private event ImageStatusChangedEventHandler ImageStatusChangedNotify;
        private event SpoolerStatusChangedEventHandler SpoolerStatusChangedNotify;

        public long PrinterID { get; private set; }
        /// <summary>
        /// Zero means no task is open; BeginSpool sets it and EndSpool clears it.
        /// </summary>
        public long SpoolingJobID { get; private set; }
        /// <summary>
        /// Counts pages spooled in the open task and serves as the next page's image ID.
        /// </summary>
        public long SpoolingImageCount { get; private set; }


        public Spooler (long in_printerID, ImageStatusChangedEventHandler in_imageEventHandler, SpoolerStatusChangedEventHandler in_printerEventHandler)
        {
            PrinterID               = in_printerID;
            ImageStatusChangedNotify= in_imageEventHandler;
            SpoolerStatusChangedNotify = in_printerEventHandler;

            // DispatcherTimerはUIスレッドで動き，
            // tickイベントはそのスレッドで発生する
            // （別スレッドからTick = xxでイベントハンドラを登録した場合 
            //   ハンドラはUIスレッドで実行される）
            _printTimer.Interval      = new TimeSpan(0,0,0,0, _printTimerSpan);
            _printTimer.Tick         += PrintTimer_Tick;
            _printTimer.Start();
        }

        ~Spooler ()
        {
            Dispose();
        }

        public void Dispose ()
        {
            lock (_lock)
            {
                _queue.Clear();
                _printTimer.Stop();
            }
        }

        /// <summary>
        /// Keeps an existing job ID, so repeated calls without EndSpool stay on the same task.
        /// </summary>
        public void BeginSpool ()
        {
            lock (_lock)
            {
                if (SpoolingJobID == 0)
                    SpoolingJobID = KeyGenerator.UniqueID();
            }
        }

        public void EndSpool ()
        {
            lock (_lock)
            {
                if (SpoolingJobID != 0)
                {
                    // The marker has image ID 0 and one copy, so it passes through the same states
                    // and reports the task's own result.
                    _queue.Enqueue(new Image {
                        JobID   = SpoolingJobID,
                        ImageID = 0,
                        Copy    = 1,
                        Copies  = 1,
                        State   = Image.Status.Sending
                    });

                    // Resetting here means later Spool calls are ignored until BeginSpool opens a
                    // new task.
                    SpoolingJobID = 0;
                    SpoolingImageCount = 0;
                }
            }
        }

        /// <summary>
        /// Spooling without an open task does nothing. With in_copies of 0 the page number still
        /// advances but no entries are queued. For example, copies 2 on page 1 queues (page 1, copy
        /// 1 of 2) and (page 1, copy 2 of 2).
        /// </summary>
        public void Spool (long in_copies)
        {
            lock (_lock)
            {
                if (SpoolingJobID != 0)
                {
                    ++SpoolingImageCount;
                    for (int copy = 1; copy <= in_copies; ++copy)
                    {
                        _queue.Enqueue(new Image {
                            JobID   = SpoolingJobID,
                            ImageID = SpoolingImageCount,
                            Copy    = copy,
                            Copies  = in_copies,
                            State   = Image.Status.Sending
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Entries already Printing are left alone and still finish as Printed. Only Sending or
        /// Sent entries, including the end marker, switch to Canceling or Suspending.
        /// </summary>
        public void Cancel (long in_jobID, bool in_requestsSuspend = false)
        {
            lock (_lock)
            {
                // If the task is still open and has no end marker, EndSpool runs first, so the
                // marker is queued and canceled too and later Print calls add nothing. The lock is
                // re-entrant, so this nested call does not deadlock.
                if (SpoolingJobID == in_jobID && _queue.Where(i => i.JobID == in_jobID && i.ImageID == 0).Count() == 0)
                    EndSpool();

                var targets = _queue
                    .Where(i => i.JobID == in_jobID &&
                        (i.State == Image.Status.Sending || i.State == Image.Status.Sent))
                    .ToArray();

                foreach (var image in targets)
                    image.State = in_requestsSuspend ? Image.Status.Suspending : Image.Status.Canceling;
            }
        }


        /// <summary>
        /// The order matters: states advance, finished entries at the head are removed, then the
        /// Ready/Printing state is recomputed from what remains.
        /// </summary>
        private void PrintTimer_Tick (object sender, EventArgs e)
        {
            lock(_lock)
            {
                UpdateImageStatus();
                Cleanup();
                UpdateSpoolerStatus();
            }
        }

        /// <summary>
        /// Each entry advances one step per tick. A page goes from Sending to Printed in three
        /// ticks, about 300 ms, and all copies advance together.
        /// </summary>
        private void UpdateImageStatus ()
        {
            foreach (var image in _queue)
            {
                var current = image.State;
                var next    = GetNextStatus(image.State);

                if (current != next)
                {
                    image.State = next;
                    ImageStatusChangedNotify(PrinterID, image.JobID, image.ImageID, image.Copy, image.Copies, image.State);
                }
            }
        }

        private Image.Status GetNextStatus (Image.Status in_status)
        {
            switch (in_status)
            {
                case Image.Status.Sending   : return Image.Status.Sent;
                case Image.Status.Sent      : return Image.Status.Printing;
                case Image.Status.Printing  : return Image.Status.Printed;
                case Image.Status.Canceling : return Image.Status.Canceled;
                case Image.Status.Suspending: return Image.Status.Suspended;
            }

            // Final states map to themselves, so no event is raised for them again.
            return in_status;
        }

        /// <summary>
        /// Stops at the first unfinished entry. A finished entry behind it stays queued until
        /// everything ahead of it is done.
        /// </summary>
        private void Cleanup ()
        {
            while (_queue.Count != 0)
            {
                var image = _queue.Peek();
                if (image.State != Image.Status.Printed &&
                    image.State != Image.Status.Canceled &&
                    image.State != Image.Status.Suspended)
                {
                    break;
                }
                _queue.Dequeue();
            }
        }

        private void UpdateSpoolerStatus ()
        {
            var imageCount = _queue.Where(i => i.ImageID != 0).Count(); // Image.ImageID=0は印刷終了を示す疑似Image
            // A queue holding only end markers counts as Ready.
            _spoolerState.Current = imageCount == 0 ? SpoolerState.Status.Ready : SpoolerState.Status.Printing;

            // The event fires only when SpoolerState reports a change, not on every tick.
            if(_spoolerState.IsChanged)
            {
                SpoolerStatusChangedNotify(PrinterID, _spoolerState.Current, _spoolerState.Previous);
            }
        }
    }
}
