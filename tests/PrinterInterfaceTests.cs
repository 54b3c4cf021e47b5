/*
 * Drives the print engine's database adapter, order and maintenance processors, change watcher,
 * printer SDK wrapper, file container and dummy spooler against one shared test database, with
 * most tests checking the result by reading rows back with SQL. xUnit makes a new class instance
 * for each test, so the constructor runs before every test: it points the app settings at the
 * fixture's database and clears orders, images, errors and utility values. Tests therefore share
 * the database file but not its rows. NewOrder builds an order with numbered images, and WaitFor
 * polls for effects that arrive on other threads, such as watcher notifications and SDK progress
 * callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.PrinterInterface;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Maintenance;
using PRIVARA.OrderController.PrinterInterface.Orders;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using Xunit;
using PrinterErrorInfo = PRIVARA.OrderController.PrinterInterface.Printers.Printer.ErrorInfo;

namespace OrderController.Tests
{
    /// <summary>
    /// One database for the class: the print engine keeps its database accessors in statics.
    /// </summary>
    public sealed class PrinterInterfaceDatabase : IDisposable
    {
        /// <summary>
        /// Built once by xUnit through IClassFixture, handed to every test instance of the class,
        /// and disposed after the class's last test.
        /// </summary>
        public TestDatabase Test { get; } = new TestDatabase();
        public void Dispose() => Test.Dispose();
    }

    /// <summary>
    /// 005 PrinterInterface, the print engine: the jobs that run without WPF, on a database made
    /// from sql/schema.sql with the statements of sql/PrinterInterface.xml, and on the printer
    /// stand-ins. Rendering and the file-save printer's JPEG writing need WPF and are followed
    /// through the code.
    /// </summary>
    public class PrinterInterfaceTests : IClassFixture<PrinterInterfaceDatabase>
    {
        /// <summary>
        /// The same database object for every test of the class, so anything one test writes must
        /// be removed by the constructor before the next test reads.
        /// </summary>
        readonly TestDatabase _test;

        public PrinterInterfaceTests(PrinterInterfaceDatabase in_db)
        {
            _test = in_db.Test;
            // Writes DBFilePath and SQLFolder into settings under the fixture's folder, so the
            // adapters the tests make with an empty argument reach this database.
            TestDatabase.UseAppSettings(_test.Folder, ("DBFilePath", _test.DBFile), ("SQLFolder", TestDatabase.SQLFolder));
            // Printer 1 is kept but loses its current order and task, printer rows with IDs above
            // 1 are deleted, and every utility value returns to 0, so no stop flag or trigger
            // carries over from an earlier test.
            _test.Run("delete from T_IMAGE; delete from T_ORDER; delete from T_ERROR_INFO; delete from T_PRINTER_INFO where PRINTER_ID > 1; update T_PRINTER_INFO set ORDER_ID = null, TASK_ID = null; update T_APP_UTILITY set VALUE = 0");
        }

        /// <summary>
        /// Inserts one order with preset 1 and status in_status (3 by default), then in_images
        /// image rows numbered from 1, each 3000 x 2000 with a path under folder 005. The new ID is
        /// read back as max(ORDER_ID), which is right only while no other order is inserted at the
        /// same moment.
        /// </summary>
        long NewOrder(long in_printerID, long in_status = 3, long? in_subStatus = null, int in_images = 2)
        {
            _test.Run("insert into T_ORDER(ORDER_NAME, ORDER_STATUS_ID, SUB_STATUS_ID, PRESET_ID, PRINTER_ID, RECEPTION_TIME) values('Order', @p1, @p2, 1, @p3, '2026-12-01 10:00:00')", in_status, in_subStatus, in_printerID);
            var order = (long)_test.Scalar("select max(ORDER_ID) from T_ORDER");
            for (int no = 1; no <= in_images; no++)
            {
                _test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH, IMAGE_WIDTH, IMAGE_HEIGHT) values(@p1, @p2, @p3, 3000, 2000)", order, no, "005\\" + no + ".jpg");
            }
            return order;
        }

        /// <summary>
        /// Polls every 50 ms for up to 10 seconds, then asserts the condition once more. A
        /// condition that turns true right at the deadline still passes, and one that never turns
        /// true fails the test.
        /// </summary>
        static void WaitFor(Func<bool> in_condition)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!in_condition() && DateTime.Now < until)
            {
                Thread.Sleep(50);
            }
            Assert.True(in_condition());
        }

        [Fact]
        public void AnOrderIsTakenPrintedAndCompletedAsItsPrinterReports()
        {
            var db = new DBAccessAdapter("");
            var order = NewOrder(1);
            // An order with printer -1, kept to show that printer 1's processing leaves it at
            // status 3 to the end.
            var other = NewOrder(-1);

            // The file printer takes its own order and its images, not the one left to the choice.
            Assert.Equal(order, db.GetProcessableOrder(1));
            // The images come back in IMAGE_NO order, all Ready. Their date equals the order's
            // reception time, because the image rows were inserted without a date of their own.
            var images = db.GetPrintableImages(order, 1);
            Assert.Equal(new long[] { 1, 2 }, images.Select(i => i.ImageNo));
            Assert.All(images, i => Assert.Equal((long)DBValue.ImageStat.Ready, i.ImageStatus));
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), images[0].ImageDateTime);

            // BeginOrder and PrintOrder: a task on the printer, each image a page of it.
            db.SetProcessingOrderInfo(1, order, 77);
            db.UpdateOrderStatus(order, DBValue.OrderStat.Processing, DBValue.OrderSubStat.Spooling);
            // Image 1 becomes page 1 and image 2 page 2 of task 77, so printer 1 has no Ready
            // image left in the order.
            db.UpdateToPrinting(order, 1, 77, 1);
            db.UpdateToPrinting(order, 2, 77, 2);
            Assert.Equal(0L, db.GetImageCount4Processing(order, 1, DBValue.ImageStat.Ready));

            // Reports are (printer, task, page, event). A sent page moves the order's sub-status
            // to 2.
            OrderProcessor.Progress(1, 77, 1, Printer.Progress.SentPage);
            Assert.Equal(2L, _test.Scalar("select SUB_STATUS_ID from T_ORDER where ORDER_ID = @p1", order));
            // Image 1 ends with PRINTED_NUM 1 after this repeat-page report and the printed-page
            // report below. Image 2, reported only after the task's first PrintedTask, ends with
            // 0.
            OrderProcessor.Progress(1, 77, 1, Printer.Progress.PrintedRepeatPage);
            OrderProcessor.Progress(1, 77, 1, Printer.Progress.PrintedPage);
            // The first PrintedTask leaves the order at status 3, because page 2 has not been
            // reported yet.
            OrderProcessor.Progress(1, 77, 0, Printer.Progress.PrintedTask);
            Assert.Equal(3L, _test.Scalar("select ORDER_STATUS_ID from T_ORDER where ORDER_ID = @p1", order));

            OrderProcessor.Progress(1, 77, 2, Printer.Progress.PrintedPage);
            // The second PrintedTask gives status 4 and sets PRINT_END_TIME. The "1" after the bar
            // is SQLite's true for "is not null".
            OrderProcessor.Progress(1, 77, 0, Printer.Progress.PrintedTask);
            Assert.Equal("4|1", _test.Scalar("select ORDER_STATUS_ID || '|' || (PRINT_END_TIME is not null) from T_ORDER where ORDER_ID = @p1", order));
            // Both images end at status 3 with TASK_ID cleared; coalesce turns the null task into
            // the empty text after the last colon.
            Assert.Equal("3:1:|3:0:", _test.Scalar("select group_concat(IMAGE_STATUS_ID || ':' || PRINTED_NUM || ':' || coalesce(TASK_ID, ''), '|') from T_IMAGE where ORDER_ID = @p1", order));
            Assert.Equal(3L, _test.Scalar("select ORDER_STATUS_ID from T_ORDER where ORDER_ID = @p1", other));
        }

        [Fact]
        public void APageLostOnThePrinterEndsTheOrderInErrorAndASuspendedTaskIsReadyAgain()
        {
            var db = new DBAccessAdapter("");
            var lost = NewOrder(1, in_images: 1);
            // The one image becomes page 1 of task 5.
            db.UpdateToPrinting(lost, 1, 5, 1);
            OrderProcessor.Progress(1, 5, 1, Printer.Progress.AbortPage);
            // AbortPage followed by AbortTask leaves the order at status 6 and its image at status
            // 4.
            OrderProcessor.Progress(1, 5, 0, Printer.Progress.AbortTask);
            Assert.Equal("6|4", _test.Scalar("select o.ORDER_STATUS_ID || '|' || i.IMAGE_STATUS_ID from T_ORDER o join T_IMAGE i on i.ORDER_ID = o.ORDER_ID where o.ORDER_ID = @p1", lost));

            var suspended = NewOrder(1);
            // Only image 1 of the two goes to task 6.
            db.UpdateToPrinting(suspended, 1, 6, 1);
            // SuspendedTask sets the order's sub-status to 6 and returns image 1 to status 1 with
            // no task, so it can be sent again once the order is resumed.
            OrderProcessor.Progress(1, 6, 0, Printer.Progress.SuspendedTask);
            Assert.Equal(6L, _test.Scalar("select SUB_STATUS_ID from T_ORDER where ORDER_ID = @p1", suspended));
            Assert.Equal("1:", _test.Scalar("select IMAGE_STATUS_ID || ':' || coalesce(TASK_ID, '') from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 1", suspended));
            // A suspended order waits until the operator resumes it.
            Assert.Equal(0L, db.GetProcessableOrder(1));
            // Sub-status 7 makes the suspended order the one GetProcessableOrder returns.
            _test.Run("update T_ORDER set SUB_STATUS_ID = 7 where ORDER_ID = @p1", suspended);
            Assert.Equal(suspended, db.GetProcessableOrder(1));
        }

        [Fact]
        public void AnOrderHeldForTheOperatorsAnswerIsNotPrintedUntilResumed()
        {
            // 004 holds an order in Information (8) until the operator answers: Yes resumes it (7).
            var db = new DBAccessAdapter("");
            // Status 3 with sub-status 8.
            var held = NewOrder(1, 3, 8);
            var other = NewOrder(1);
            // The second order is returned, not the held one inserted before it.
            Assert.Equal(other, db.GetProcessableOrder(1));
            Assert.False(db.IsOrderProcessable(held));
            _test.Run("update T_ORDER set SUB_STATUS_ID = 7 where ORDER_ID = @p1", held);
            Assert.True(db.IsOrderProcessable(held));
        }

        [Fact]
        public void OrdersToStopAreTheCancelledOnesStillPrintedAndTheSuspendRequests()
        {
            // ProcessOrder cancels or suspends what GetHandledOrders gives (OrderHandleOperations
            // holds print settings with a WPF colour, so its steps are taken here one by one).
            var db = new DBAccessAdapter("");
            // Sub-status 4 marks the request to suspend this order.
            var suspend = NewOrder(1, 3, 4);
            var done = NewOrder(1, 5);
            var held = NewOrder(1, 5);
            var printing = NewOrder(1, 5);
            // held is cancelled (status 5) but is still printer 1's current order, on task 9.
            db.SetProcessingOrderInfo(1, held, 9);
            // Image 2 of the cancelled order becomes page 1 of task 8.
            db.UpdateToPrinting(printing, 2, 8, 1);
            // The handled orders are the suspend request and the two cancelled orders that still
            // hold a printer or a task, with a null sub-status read as 0. done, cancelled with
            // nothing on a printer, is left out.
            Assert.Equal(new[] { suspend + ":3:4", held + ":5:0", printing + ":5:0" }, db.GetHandledOrders().Select(o => o.OrderID + ":" + o.OrderStatus + ":" + o.OrderSubStatus));
            // Tasks are grouped by printer: printer 1, the order's printer, holds task 8.
            Assert.Equal("1:8", string.Join(";", db.GetPrintingTasks(printing).Select(t => t.Key + ":" + string.Join(",", t.Value))));

            // CancelOrder: the printer's task ends, the images leave their task.
            db.SetProcessingOrderInfo(1, null, null);
            db.UpdateOrderSubStatus(printing, null);
            // Image 1, never sent, ends at status 0. Image 2, which was on task 8, ends at status
            // 4. Both lose their task.
            db.CompleteImages(printing);
            Assert.Equal("0:|4:", _test.Scalar("select group_concat(IMAGE_STATUS_ID || ':' || coalesce(TASK_ID, ''), '|') from T_IMAGE where ORDER_ID = @p1", printing));
            // SuspendOrder with nothing on a printer: suspended at once.
            db.UpdateOrderSubStatus(suspend, DBValue.OrderSubStat.Suspended);
            // With printer 1 freed and every sub-status cleared or set to Suspended, no order is
            // left to handle.
            Assert.Empty(db.GetHandledOrders());
            Assert.Equal(5L, _test.Scalar("select ORDER_STATUS_ID from T_ORDER where ORDER_ID = @p1", done));
        }

        [Fact]
        public void APrinterCountsTheImagesItHasOfTheOrdersAhead()
        {
            // Load balancing adds to what other clients sent a printer the images it has of the
            // orders ahead; with UpdateEachImage the order itself is left out.
            var db = new DBAccessAdapter("");
            // Both orders are on printer -1; the counts below come from the image rows alone.
            var first = NewOrder(-1, in_images: 3);
            var second = NewOrder(-1);
            _test.Run("update T_IMAGE set PRINTER_ID = 11, IMAGE_STATUS_ID = 1 where ORDER_ID = @p1", first);
            // Image 3 of the first order is set to status 3, which the counts below leave out.
            _test.Run("update T_IMAGE set IMAGE_STATUS_ID = 3 where ORDER_ID = @p1 and IMAGE_NO = 3", first);
            _test.Run("update T_IMAGE set PRINTER_ID = 11, IMAGE_STATUS_ID = 2 where ORDER_ID = @p1 and IMAGE_NO = 1", second);
            // Worked count: the first order's two status-1 images on printer 11, plus the second
            // order's status-2 image, give 3. With true, the second order's own image is dropped,
            // giving 2.
            Assert.Equal(3L, db.GetRequestedCount(second, 11, false));
            Assert.Equal(2L, db.GetRequestedCount(second, 11, true));
            // Printer 12 has no image of any order.
            Assert.Equal(0L, db.GetRequestedCount(second, 12, false));
        }

        /// <summary>
        /// An error with two buttons: Retry holds the message with reply code 1, and Cancel acts
        /// normally with reply code 2.
        /// </summary>
        static PrinterErrorInfo PrinterError(long in_id, DateTime in_occurred)
        {
            return new PrinterErrorInfo
            {
                ErrorID = in_id,
                Occurred = in_occurred,
                ErrorLevel = Printer.ErrorLevel.Error,
                ErrorCode = "E" + in_id,
                Message = new[] { "Paper end" },
                Button = new[] { Tuple.Create("Retry", Printer.ErrorReplyAction.HoldMessage, 1), Tuple.Create("Cancel", Printer.ErrorReplyAction.Normal, 2) },
                Option = "option",
            };
        }

        [Fact]
        public void APrinterErrorIsRecordedForTheOperatorAndReleasedWhenCleared()
        {
            var occurred = new DateTime(2026, 12, 1, 10, 0, 0);
            // true records a new row: sub-ID 0, status 0, level 2, captions joined by commas,
            // reply actions 1,0 and reply codes 1,2, in button order.
            MaintenanceProcessor.ErrorNotify(1, "File", PrinterError(30, occurred), true);
            Assert.Equal("1:30:0:0:2:File:E30:Paper end:Retry,Cancel:1,0:1,2:option",
                _test.Scalar("select PRINTER_ID || ':' || ERROR_ID || ':' || ERROR_SUB_ID || ':' || ERROR_STATUS_ID || ':' || ERROR_LEVEL || ':' || PRINTER_NAME || ':' || ERROR_CODE || ':' || ERROR_MESSAGE_1 || ':' || BUTTON_CAPTION || ':' || BUTTON_REPLY_ACTION || ':' || BUTTON_REPLY_CODE || ':' || OPTION from T_ERROR_INFO"));
            // false updates the same row to status 2 instead of adding a new one; the scalar below
            // reads the only row.
            MaintenanceProcessor.ErrorNotify(1, "File", PrinterError(30, occurred), false);
            Assert.Equal(2L, _test.Scalar("select ERROR_STATUS_ID from T_ERROR_INFO"));
        }

        [Fact]
        public void NewOrdersJudgedImagesAndRequestsReachThePrintEngine()
        {
            // MainController turns these changes into order, image and utility processing.
            var changes = new ConcurrentQueue<string>();
            // The frame keeps the watcher thread's dispatcher pumping until Continue is set to
            // false.
            var frame = new DispatcherFrame();
            var ready = new ManualResetEventSlim();
            var watcher = new DBAccessAdapter("");
            var started = -1;
            // StartWatching, the message loop and StopWatching all run on this one thread, which
            // owns the dispatcher the watcher uses.
            var thread = new Thread(() =>
            {
                watcher.OrderUpdate = (t, u) => changes.Enqueue(t + ":" + u);
                // A result of 0 means the watch started; ready lets the test thread go on only
                // after this.
                started = watcher.StartWatching();
                ready.Set();
                Dispatcher.PushFrame(frame);
                watcher.StopWatching();
            });
            thread.Start();
            try
            {
                // Waits up to 10 seconds for the watcher to start.
                Assert.True(ready.Wait(10000));
                Assert.Equal(0, started);
                // An order on printer -1 with no images, so the first change seen is the order's
                // insert.
                var order = NewOrder(-1, 3, null, 0);
                WaitFor(() => changes.Contains("T_ORDER:Regist"));
                _test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH) values(@p1, 1, 'a.jpg')", order);
                _test.Run("update T_IMAGE set IMAGE_STATUS_ID = 1 where ORDER_ID = @p1", order);
                // As 004 asks: stop printing, and read the printers' state again.
                _test.Run("update T_APP_UTILITY set VALUE = 2 where UTILITY_ID = 1");
                // Sets bit 1 of utility 2 and keeps any other bits.
                _test.Run("update T_APP_UTILITY set VALUE = VALUE | 1 where UTILITY_ID = 2");
                WaitFor(() => changes.Contains("T_IMAGE:Update") && changes.Contains("T_APP_UTILITY:Update"));
            }
            finally
            {
                // Continue is changed through the watcher thread's own dispatcher. This sits in
                // finally so that a failed assertion still ends the loop before Join.
                Dispatcher.FromThread(thread).BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false));
                thread.Join();
            }

            var db = new DBAccessAdapter("");
            Assert.True(db.IsPrintStopped());
            Assert.Equal(0, db.NotifyAppComReceived());
            // Worked value: 32770 is the 2 written to utility 1 above, plus 32768, after
            // NotifyAppComReceived.
            Assert.Equal(32770L, _test.Scalar("select VALUE from T_APP_UTILITY where UTILITY_ID = 1"));
            Assert.True(db.IsAppUtilTriggered(DBValue.AppTrigger.RequestUpdatePrinterState));
            // The trigger is reported once; the first read clears it, so the second read is false.
            Assert.False(db.IsAppUtilTriggered(DBValue.AppTrigger.RequestUpdatePrinterState));
            _test.Run("update T_APP_UTILITY set VALUE = 1 where UTILITY_ID = 1");
            // Utility 1 at 1 no longer reads as stopped.
            Assert.False(db.IsPrintStopped());
        }

        [Fact]
        public void TheKayakLibraryIsBoundAndItsPrinterPrintsATask()
        {
            // PrinterAccessor's Kayak (KayakDef) holds WPF margins, so its SDK wrapper is driven
            // as Kayak drives it; there is no Windows loader here, so the library's stand-in is
            // bound.
            var sdk = new PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.KayakSDK();
            var reports = new ConcurrentQueue<string>();
            // LoadLibrary returns 0 even for a path where no file exists.
            Assert.Equal(0, sdk.LoadLibrary(Path.Combine(_test.Folder, "missing.dll")));
            Assert.Equal(0, sdk.Initialize());
            PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct.SEMLPrinterInfo[] printers;
            Assert.Equal(0, sdk.GetPrinterList(out printers));
            // Single asserts that exactly one printer is listed.
            var serial = printers.Single().nPrinterID;
            object[] state;
            // Reading state fails before the printer is opened.
            Assert.NotEqual(0, sdk.GetPrinterInfo(serial, PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterState, out state));
            // The progress callback records task, page and kind. The other two callbacks do
            // nothing.
            Assert.Equal(0, sdk.OpenPrinter(serial, (p, t, g, k, x) => reports.Enqueue(t + ":" + g + ":" + k), (p, n, o, x) => { }, (p, on, e) => { }));
            Assert.True(sdk.EventHandleable(serial));
            Assert.Equal(0, sdk.GetPrinterInfo(serial, PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterState, out state));
            // The first state value is a uint, which the converter maps to Ready.
            Assert.Equal(Printer.Status.Ready, PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.KayakConverters.SysStatusToAppStatus((uint)state[0]));

            uint task, page;
            Assert.Equal(0, sdk.BeginTask(serial, out task));
            // The page is accepted in the task BeginTask opened.
            Assert.Equal(0, sdk.Print(serial, task, 0, "1_1.rdr", 0, 2, 0, 1, 1, 360, new System.Windows.Size(1500, 2100), new System.Windows.Size(1016, 1524), new System.Windows.Size(1440, 2160), new System.Windows.Rect(0, 0, 1440, 2160), true, 2, 0, "1", "", 0, 127, out page));
            // The same call on a task number that was never begun is refused.
            Assert.NotEqual(0, sdk.Print(serial, task + 1, 0, "1_2.rdr", 0, 1, 0, 1, 1, 360, new System.Windows.Size(1500, 2100), new System.Windows.Size(1016, 1524), new System.Windows.Size(1440, 2160), new System.Windows.Rect(0, 0, 1440, 2160), true, 2, 0, "1", "", 0, 127, out page));
            Assert.Equal(0, sdk.EndTask(serial, task, true));
            // Two page reports (page 1, kind 1) and one task report (page 0, kind 3) arrive on
            // another thread, so the test polls for them.
            WaitFor(() => reports.Count == 3);
            Assert.Equal(new[] { task + ":1:1", task + ":1:1", task + ":0:3" }, reports.ToArray());
            // The supply refresh (Kayak.GetSupplyInfo) reads what printed: two copies off the upper roll (surface 1) and each ink.
            Assert.Equal(0, sdk.GetPrinterInfo(serial, PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PaperSource, out state));
            // The first paper source reads 498 and the second 500.
            Assert.Equal(new[] { 498, 500 }, state.Select(r => ((PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct.SEMLPaperSourceInfo)r).stSetMagazine.nPaperRemain));
            Assert.Equal(0, sdk.GetPrinterInfo(serial, PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterOperation, out state));
            // Each of the six inks converts to its remaining amount.
            Assert.Equal(new long[] { 78, 68, 58, 48, 38, 28 }, PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.KayakConverters.SEMLInkInfoToAppInk(((PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct.SEMLPrinterOperationInfo)state[0]).stInk).Select(i => i.Remaining));
            Assert.Equal(0, sdk.ClosePrinter(serial));
            Assert.Equal(0, sdk.Terminate());
        }

        [Fact]
        public void ARenderedFileIsKeptUntilAllItsCopiesArePrinted()
        {
            // Only this file is created on disk; the second entry's path never exists.
            var file = Path.Combine(_test.Folder, "1_1.rdr");
            File.WriteAllText(file, "rgb");
            using (var container = new FileContainer())
            {
                // Under key (3, 8), entry 1 expects 2 copies and entry 2 expects 1.
                container.Add(3, 8, 1, 2, file);
                container.Add(3, 8, 2, 1, Path.Combine(_test.Folder, "1_2.rdr"));
                Assert.Equal(2, container.GetFileCount(3, 8));
                container.IncrementCopy(3, 8, 1);
                Assert.False(container.IsCompleted(3, 8, 1));
                container.IncrementCopy(3, 8, 1);
                // The second IncrementCopy reaches the 2 copies, so entry 1 is complete.
                Assert.True(container.IsCompleted(3, 8, 1));
                // A completed entry keeps its file until Remove is called.
                Assert.True(File.Exists(file));
                container.Remove(3, 8, 1);
                // Remove deletes the file and drops the entry, leaving one file under (3, 8).
                Assert.False(File.Exists(file));
                Assert.Equal(1, container.GetFileCount(3, 8));
            }
        }

        [Fact]
        public void CancellingATaskThatLeftTheDummyQueueKeepsTheSpoolingTaskOpen()
        {
            // No dispatcher is pumped, so the spooler's timer never ticks; only Cancel acts.
            var spooler = new PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter.Spooler(1, (p, j, i, c, n, s) => { }, (p, c, o) => { });
            try
            {
                spooler.BeginSpool();
                var spooling = spooler.SpoolingJobID;
                spooler.Spool(1);
                // A job ID 1000 below the current one, which this spooler is not spooling.
                spooler.Cancel(spooling - 1000);   // an earlier task, already printed and gone
                Assert.Equal(spooling, spooler.SpoolingJobID);
                spooler.Spool(1);
                // Both Spool calls count toward the same job, so the Cancel above neither closed
                // nor reset it.
                Assert.Equal(2, spooler.SpoolingImageCount);
            }
            finally
            {
                // Disposed in finally so the spooler is released even when an assertion fails.
                spooler.Dispose();
            }
        }
    }
}
