/*
 * Tests the error handler on a test database. The first test takes one error through occur, reply,
 * request, accept, release and cleanup, and checks what Get and Exists report after each step. The
 * second test checks that a handler on another thread is told only of the event kinds it asked
 * for. Both tests build their error with NewError and run their steps inside a TestDatabase using
 * block.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using PRIVARA.OrderController.ErrorHandling;
using Xunit;

namespace OrderController.Tests
{
    public class ErrorHandlingTests
    {
        /// <summary>
        /// Builds an error with every list field filled, so the storage round trip can be checked
        /// field by field. The later Reply, Request, Release and AcceptRequest calls pick it out by
        /// the same printer and error IDs. The printer name and error code are made from those IDs,
        /// so printerID 1 gives Printer1.
        /// </summary>
        internal static ErrorInfo NewError(long printerID, long errorID, ErrorLevel level) => new ErrorInfo
        {
            PrinterID = printerID,
            ErrorID = errorID,
            Occurred = new DateTime(2026, 12, 1, 10, 0, 0, 123),
            ErrorLevel = level,
            Status = ErrorState.Occurred,
            PrinterName = "Printer" + printerID,
            ErrorCode = "E" + errorID,
            FatalErrorCode = new[] { "F1", "F2" },
            Message1 = "Paper out",
            Button = new[] { "Retry", "Cancel" },
            ButtonFocus = 1,
            ButtonReplyAction = new[] { ErrorReplyAction.Normal, ErrorReplyAction.HoldMessage },
            ButtonReplyCode = new[] { 7, 8 },
        };

        [Fact]
        public void AnErrorIsStoredRepliedRequestedAcceptedReleasedAndCleanedUp()
        {
            using (new TestDatabase())
            {
                var handler = new ErrorHandler(TestDatabase.SQLFolder);
                Assert.Equal(ErrorHandler.Error.Success, handler.Occur(NewError(1, 10, ErrorLevel.Error)));

                // Single fails unless exactly one error is in Occurred state, so this line also
                // proves that Occur stored exactly one row.
                var stored = handler.Get(ErrorState.Occurred).Single();
                Assert.Equal("Printer1", stored.PrinterName);
                // The list fields come back as sequences and are compared as arrays, so both the
                // order and the values must survive storage.
                Assert.Equal(new[] { "F1", "F2" }, stored.FatalErrorCode.ToArray());
                Assert.Equal(new[] { ErrorReplyAction.Normal, ErrorReplyAction.HoldMessage }, stored.ButtonReplyAction.ToArray());
                Assert.Equal(new[] { 7, 8 }, stored.ButtonReplyCode.ToArray());
                // No button has been pressed yet, so the reply reads back as null, not zero.
                Assert.Null(stored.ButtonReply);
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, 123), stored.Occurred);

                // Reply takes the reply code first and then the printer and error IDs. Code 8 is
                // the second button's code, and the reply moves the error to Replied.
                handler.Reply(8, 1, 10);
                var replied = handler.Get(ErrorState.Replied).Single();
                Assert.Equal(8, replied.ButtonReply);

                // Request replaces the reply with 3 and moves the error to Requested. The stored
                // copy's occurred time is passed along with it.
                handler.Request(3, 1, 10, 0, stored.Occurred);
                Assert.Equal(3, handler.Get(ErrorState.Requested).Single().ButtonReply);

                // A requested error is never released: Release only touches errors in error state.
                handler.Release(1, 10);
                Assert.Single(handler.Get(ErrorState.Requested));

                // AcceptRequest returns the error to Occurred and clears its reply, so a Release
                // can take it now.
                handler.AcceptRequest(1, 10);
                Assert.Null(handler.Get(ErrorState.Occurred).Single().ButtonReply);

                // Exists with a level looks only at that level. The one stored error is an Error,
                // so FatalError finds nothing.
                Assert.True(handler.Exists(ErrorLevel.Error));
                Assert.False(handler.Exists(ErrorLevel.FatalError));
                handler.Release(1, 10);
                // After Release the error shows only under Released and under none of the three
                // open states given to Get together.
                Assert.Single(handler.Get(ErrorState.Released));
                Assert.Empty(handler.Get(ErrorState.Occurred, ErrorState.Replied, ErrorState.Requested));
                // A released error is resolved: closing asks about unresolved errors only.
                Assert.False(handler.Exists());

                handler.Cleanup();
                Assert.False(handler.Exists());

                // An error that offers no buttons stores empty lists and reads back as empty ones.
                var bare = NewError(2, 20, ErrorLevel.Information);
                // The lists are empty arrays, not nulls, so storage must handle lists of length
                // zero.
                bare.Button = new string[0];
                bare.ButtonReplyAction = new ErrorReplyAction[0];
                bare.ButtonReplyCode = new int[0];
                handler.Occur(bare);
                Assert.Empty(handler.Get(ErrorState.Occurred).Single().ButtonReplyCode);
            }
        }

        [Fact]
        public void UpdateNotifyIsRaisedForTheKindsAskedFor()
        {
            using (new TestDatabase())
            {
                // The watcher runs on another thread while this thread polls the count, so the
                // queue has to be safe for both threads.
                var raised = new System.Collections.Concurrent.ConcurrentQueue<ErrorHandler.EventType>();
                ErrorHandler watcher = null;
                // The watcher is made on its own thread, which keeps a Dispatcher loop running
                // until the InvokeShutdown call below.
                var thread = new Thread(() =>
                {
                    watcher = new ErrorHandler(TestDatabase.SQLFolder);
                    // The flags are combined with a bitwise or, so only Occure and Release are
                    // asked for. An update such as a reply must not be reported.
                    watcher.UpdateNotifyType = ErrorHandler.EventType.Occure | ErrorHandler.EventType.Release;
                    watcher.UpdateNotify += raised.Enqueue;
                    Dispatcher.Run();
                });
                thread.Start();
                while (watcher == null) Thread.Sleep(10);

                // The writer is a second handler on the same database. The short pause lets the
                // watcher finish its setup before the first write.
                var writer = new ErrorHandler(TestDatabase.SQLFolder);
                Thread.Sleep(100);
                writer.Occur(NewError(2, 20, ErrorLevel.Attention));
                WaitFor(() => raised.Count >= 1);
                // WaitFor never fails on its own. A missing or extra event is caught only by the
                // array comparison at the end.
                writer.Reply(1, 2, 20);       // an update: not asked for
                // The long pause gives any event from the reply time to arrive before cleanup, so
                // an unwanted event would show up ahead of Release.
                Thread.Sleep(3500);
                writer.Cleanup();
                WaitFor(() => raised.Count >= 2);
                // Ends the watcher's dispatcher loop so that its thread can finish.
                Dispatcher.FromThread(thread).InvokeShutdown();

                Assert.Equal(new[] { ErrorHandler.EventType.Occure, ErrorHandler.EventType.Release }, raised.ToArray());
            }
        }

        internal static void WaitFor(Func<bool> condition)
        {
            // Checks the condition every 100 ms, at most 100 times, which is about ten seconds. If
            // the condition is still false after that, the loop simply falls through.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        }
    }
}
