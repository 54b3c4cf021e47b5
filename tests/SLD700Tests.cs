/*
 * Drives SLD700SDK, a managed wrapper over a native printer library, against a printer named
 * SLD700. Each test gets a new wrapper, and its InitInstance must succeed in the constructor;
 * Dispose calls ExitInstance before disposing the wrapper. Open calls OpenPrinterEx with only a
 * state-change handler, and every test closes its handles in finally. The tests check that
 * callbacks reach the handle that registered them, that information blocks round-trip through
 * native records, and that failed calls leave outputs and managed objects unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using PRIVARA.OrderController.SLD700;
using Xunit;

namespace OrderController.Tests
{
    public class SLD700Tests : IDisposable
    {
        private const string PrinterName = "SLD700";
        /// <summary>
        /// One wrapper per test, since xUnit constructs the class anew for each test.
        /// </summary>
        private readonly SLD700SDK _sdk = new SLD700SDK(@"C:\SDK\x64\PSM_SDKLib.dll");

        public SLD700Tests()
        {
            Assert.Equal(Error.SLD_NOERROR, _sdk.InitInstance());
        }

        public void Dispose()
        {
            // Undoes the constructor's InitInstance before the wrapper itself is disposed.
            _sdk.ExitInstance();
            _sdk.Dispose();
        }

        /// <summary>
        /// The four callback slots before the state handler are passed as null.
        /// </summary>
        private IntPtr Open(SLD700SDKCallBack.NotifyStateChangeDelegate in_stateChange = null)
        {
            IntPtr handle;
            // The returned handle is left for the caller to close.
            Assert.Equal(Error.SLD_NOERROR, _sdk.OpenPrinterEx(PrinterName, out handle, null, null, null, null, in_stateChange));
            return handle;
        }

        /// <summary>
        /// Polls every 10 ms up to 500 times, about 5 seconds, then asserts once more.
        /// </summary>
        private static void WaitFor(Func<bool> in_condition)
        {
            for (int i = 0; i < 500 && !in_condition(); i++) Thread.Sleep(10);
            Assert.True(in_condition());
        }

        [Fact]
        public void CallbacksReachTheHandlersOfTheirOwnPrinterHandle()
        {
            var states = new ConcurrentQueue<Tuple<string, IntPtr, PrinterStatus, PrinterStatus>>();
            // Two handles on the same printer, each with its own state handler that tags its
            // reports A or B.
            var handleA = Open((o, info) => { var s = (PrinterStateChangeInfo)info; states.Enqueue(Tuple.Create("A", s.pPrinterHandle, s.stOldStatus.Status, s.stNewStatus.Status)); });
            var handleB = Open((o, info) => { var s = (PrinterStateChangeInfo)info; states.Enqueue(Tuple.Create("B", s.pPrinterHandle, s.stOldStatus.Status, s.stNewStatus.Status)); });
            var reportsA = new ConcurrentQueue<PrintCompletionInfoEx>();
            var reportsB = new ConcurrentQueue<PrintCompletionInfoEx>();
            var file = Path.GetTempFileName();
            // The temporary file's path goes to the SDK as a BSTR, and a 64-byte unmanaged block
            // serves as the device mode; both are freed in finally.
            var image = Marshal.StringToBSTR(file);
            var devMode = Marshal.AllocHGlobal(64);
            try
            {
                uint jobA, jobB, page;
                Assert.Equal(Error.SLD_NOERROR, _sdk.BeginJob(handleA, IntPtr.Zero, out jobA, reportsA.Enqueue, IntPtr.Zero, null));
                // Both handles begin a job, but only A prints; B's job stays empty until it is
                // cancelled.
                Assert.Equal(Error.SLD_NOERROR, _sdk.BeginJob(handleB, IntPtr.Zero, out jobB, reportsB.Enqueue, IntPtr.Zero, null));
                // One page with 2 copies in A's job.
                Assert.Equal(Error.SLD_NOERROR, _sdk.PrintRequest(handleA, jobA, PrintImageSource.BSTR, image, null, 2, out page, devMode, false, null, IntPtr.Zero));
                Assert.Equal(Error.SLD_NOERROR, _sdk.EndJob(handleA, jobA));

                // Waits for A's job report and for two READY transitions, one seen by each handle.
                WaitFor(() => reportsA.Any(r => r.eCompleteObject == CompleteObject.Job) && states.Count(s => s.Item4 == PrinterStatus.READY) == 2);
                // B's completion callback receives nothing from A's job.
                Assert.Empty(reportsB);
                Assert.All(reportsA, r => Assert.Equal(handleA, r.pPrinterHandle));
                Assert.All(reportsA, r => Assert.Equal(jobA, r.nJobID));
                // Copy 1 of 2, copy 2 of 2, then the job.
                Assert.Equal(new[] { "1/2", "2/2" }, reportsA.Where(r => r.eCompleteObject == CompleteObject.Print && r.nPageID == page)
                                                             .Select(r => r.stPrintProgress.nNumerator + "/" + r.stPrintProgress.nDenominator));
                // The last report, the job's, is a success.
                Assert.Equal(CompleteResult.Success, reportsA.Last().eCompleteResult);
                // Both handles see the printer start and stop, each under its own handle.
                Assert.All(states, s => Assert.Equal(s.Item1 == "A" ? handleA : handleB, s.Item2));
                // Each handle sees exactly one change to PRINTING.
                Assert.Equal(new[] { "A", "B" }, states.Where(s => s.Item4 == PrinterStatus.PRINTING).Select(s => s.Item1).OrderBy(n => n));
                Assert.Equal(Error.SLD_NOERROR, _sdk.CancelJob(handleB, jobB));
                WaitFor(() => reportsB.Any());
                // Cancelling B's job gives a single report, with result Cancel.
                Assert.Equal(CompleteResult.Cancel, reportsB.Single().eCompleteResult);
            }
            finally
            {
                Marshal.FreeHGlobal(devMode);
                Marshal.FreeBSTR(image);
                File.Delete(file);
                _sdk.ClosePrinter(handleA);
                _sdk.ClosePrinter(handleB);
            }
        }

        [Fact]
        public void InformationBlocksAreWrittenAndReadBackThroughTheNativeRecords()
        {
            var handle = Open();
            try
            {
                using (var loaded = new InfoPaper())
                using (var paper = new InfoPaper { PaperType = 706, PaperRemaining = 1234, PaperWidth = 152 })
                using (var readPaper = new InfoPaper())
                {
                    // loaded keeps the printer's current paper block, and it is written back after
                    // the check.
                    Assert.Equal(Error.SLD_NOERROR, _sdk.GetPrinterInformation(handle, InfoID.PAPER, loaded));
                    Assert.Equal(Error.SLD_NOERROR, _sdk.SetPrinterInformation(handle, InfoID.PAPER, paper));
                    Assert.Equal(Error.SLD_NOERROR, _sdk.GetPrinterInformation(handle, InfoID.PAPER, readPaper));
                    // The values set are read back unchanged through a separate block object.
                    Assert.Equal(new[] { 706, 1234, 152 }, new[] { readPaper.PaperType, readPaper.PaperRemaining, readPaper.PaperWidth });
                    _sdk.SetPrinterInformation(handle, InfoID.PAPER, loaded);
                }
                using (var ink = new InfoInkCartridge())
                {
                    Assert.Equal(Error.SLD_NOERROR, _sdk.GetPrinterInformation(handle, InfoID.INK, ink));
                    // The ink block reads back with 8 remaining amounts.
                    Assert.Equal(8, ink.InkRemainingAmount.Length);
                }
                using (var stm = new InfoSTM())
                using (var read = new InfoPaper())
                {
                    // The four-byte STM block is read back into the first field of a paper block.
                    stm.StmState = STM._NO;
                    Assert.Equal(Error.SLD_NOERROR, _sdk.SetPrinterInformation(handle, InfoID.STM, stm));
                    Assert.Equal(Error.SLD_NOERROR, _sdk.GetPrinterInformation(handle, InfoID.STM, read));
                    // _NO reads back as OFF, and _YES as ON.
                    Assert.Equal((int)STM.OFF, read.PaperType);
                    stm.StmState = STM._YES;
                    _sdk.SetPrinterInformation(handle, InfoID.STM, stm);
                    _sdk.GetPrinterInformation(handle, InfoID.STM, read);
                    Assert.Equal((int)STM.ON, read.PaperType);
                }
            }
            finally
            {
                _sdk.ClosePrinter(handle);
            }
        }

        [Fact]
        public void FailedCallsLeaveTheManagedSideUntouched()
        {
            var handle = Open();
            try
            {
                // A block the printer does not have is not read back.
                using (var paper = new InfoPaper { PaperType = 7 })
                {
                    // The call fails, and the block's PaperType keeps the 7 set before it.
                    Assert.Equal(Error.NotGetInformation, _sdk.GetPrinterInformation(handle, InfoID.Gap, paper));
                    Assert.Equal(7, paper.PaperType);
                }
                PrinterStatusInfo status;
                Assert.Equal(Error.InvalidPrinter, _sdk.GetPrinterStatus(new IntPtr(9999), out status));
                // An unknown handle fails with InvalidPrinter, and status is left null.
                Assert.Null(status);
                IntPtr other;
                Assert.Equal(Error.InvalidPrinter, _sdk.OpenPrinterEx("unknown", out other, null, null, null, null, null));
                // An unknown printer name fails, and the handle is zero.
                Assert.Equal(IntPtr.Zero, other);
                // A page outside an open job is refused.
                uint page;
                // Job 12345 was never begun on this handle.
                Assert.Equal(Error.PrintSequenceError, _sdk.PrintRequest(handle, 12345, PrintImageSource.Stream, new IntPtr(1), null, 1, out page, new IntPtr(1), false, null, IntPtr.Zero));
            }
            finally
            {
                _sdk.ClosePrinter(handle);
            }
            // A wrapper over a different library path cannot initialize and returns
            // NotInitInstance.
            using (var other = new SLD700SDK("/opt/other/Other.dll"))
            {
                Assert.Equal(Error.NotInitInstance, other.InitInstance());
            }
        }
    }
}
