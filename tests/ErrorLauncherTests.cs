/*
 * Drives ErrorController with errors raised through an ErrorHandler on the same test database. The
 * controller loads the handler's errors in InitialErrorCheck, and later changes reach it through
 * the handler's polling. The first test therefore runs it on its own dispatcher thread, records
 * each ErrorListChanged as text and waits for a count of changes. The second test calls the
 * controller directly and checks the states and codes that replies leave in the handler.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.ErrorLauncher.Model;
using Xunit;

namespace OrderController.Tests
{
    /// <summary>
    /// 003's ErrorController on a database made from sql/schema.sql; the printer side (005) is an
    /// ErrorHandler of 011. Errors of the third-party ink levels go to App.ShowInkAlert (WPF) and
    /// are not run here.
    /// </summary>
    public class ErrorLauncherTests
    {
        [Fact]
        public void ErrorsAreListedPerPrinterUntilReleasedARepliedOneStaying()
        {
            using (new TestDatabase())
            {
                var printer = new ErrorHandler(TestDatabase.SQLFolder);
                printer.Occur(ErrorHandlingTests.NewError(1, 10, ErrorLevel.Error));

                // The controller lives on a dispatcher thread, where ErrorHandler's polling calls it
                // back; each list change is recorded there as "printer:errors;...".
                ErrorController controller = null;
                ErrorInfo first = null;
                string initial = null;
                var changes = new ConcurrentQueue<string>();
                // Renders each printer as id:errorIds/level, with printers joined by ';'. For
                // example, errors 10 (Error) and 11 (FatalError) show as 1:10,11/FatalError, and
                // the level goes back to Error once 11 is released.
                Func<string> list = () => string.Join(";", controller.PrinterInfos.Select(p =>
                    p.PrinterID + ":" + string.Join(",", p.List.Select(e => e.ErrorID)) + "/" + p.PrinterErrorLevel));
                // ready holds the test thread until the controller exists and its first state is
                // captured. The handler is attached only after InitialErrorCheck, so the initial
                // load adds nothing to changes.
                var ready = new ManualResetEventSlim();
                // Its own frame: under Mono a Dispatcher.InvokeShutdown (another test's) stops the
                // frame that Dispatcher.Run of every thread pushes.
                var frame = new DispatcherFrame();
                var thread = new Thread(() =>
                {
                    controller = new ErrorController();
                    controller.InitialErrorCheck();
                    controller.ErrorListChanged += (s, e) => changes.Enqueue(e.Action + " " + list());
                    initial = list();
                    first = controller.PrinterInfos.SelectMany(p => p.List).FirstOrDefault();
                    ready.Set();
                    Dispatcher.PushFrame(frame);
                });
                thread.Start();
                try
                {
                    // The ten-second bound turns a failed start into a failed test instead of a
                    // hang.
                    Assert.True(ready.Wait(10000));
                    Assert.Equal("1:10/Error", initial);

                    printer.Occur(ErrorHandlingTests.NewError(2, 20, ErrorLevel.Attention));
                    printer.Occur(ErrorHandlingTests.NewError(1, 11, ErrorLevel.FatalError));
                    // Error 20 on printer 2 and error 11 on printer 1 each give one Add; waiting
                    // for two keeps the queue from being read half filled.
                    ErrorHandlingTests.WaitFor(() => changes.Count >= 2);

                    // A replied error stays until the printer releases it; an empty printer is dropped.
                    controller.ReplyError(first, new ButtonInfo { ButtonCode = 1, ReplyAction = ErrorReplyAction.Normal });
                    printer.Release(1, 11);
                    printer.Release(2, 20);
                    ErrorHandlingTests.WaitFor(() => changes.Count >= 4);
                    Assert.Equal(new[]
                    {
                        "Add 1:10,11/FatalError",
                        "Add 1:10,11/FatalError;2:20/Attention",
                        "Remove 1:10/Error;2:20/Attention",
                        "Remove 1:10/Error",
                    }, changes.ToArray());
                }
                finally
                {
                    // Clearing Continue through the thread's own dispatcher ends PushFrame so Join
                    // can return. Doing it in finally keeps a failed assertion from leaving the
                    // thread running.
                    Dispatcher.FromThread(thread).BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false));
                    thread.Join();
                }
            }
        }

        [Fact]
        public void AButtonRepliesOrRequestsByItsActionWithItsCode()
        {
            using (new TestDatabase())
            {
                var printer = new ErrorHandler(TestDatabase.SQLFolder);
                printer.Occur(ErrorHandlingTests.NewError(1, 10, ErrorLevel.Error));
                printer.Occur(ErrorHandlingTests.NewError(1, 11, ErrorLevel.Error));
                var controller = new ErrorController();
                controller.InitialErrorCheck();
                var errors = controller.PrinterInfos.Single().List;

                // ButtonCode comes back as ButtonReply, and ReplyAction picks the recorded state:
                // Normal gives Replied and HoldMessage gives Requested.
                controller.ReplyError(errors[0], new ButtonInfo { ButtonCode = 8, ReplyAction = ErrorReplyAction.Normal });
                controller.ReplyError(errors[1], new ButtonInfo { ButtonCode = 3, ReplyAction = ErrorReplyAction.HoldMessage });

                var replied = printer.Get(ErrorState.Replied).Single();
                Assert.Equal(10, replied.ErrorID);
                Assert.Equal(8, replied.ButtonReply);
                var requested = printer.Get(ErrorState.Requested).Single();
                Assert.Equal(11, requested.ErrorID);
                Assert.Equal(3, requested.ButtonReply);
            }
        }
    }
}
