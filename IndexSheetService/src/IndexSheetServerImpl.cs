using System;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using PRIVARA.OrderController.SummarySheet;

namespace PRIVARA.OrderController.IndexSheetService
{
    /// <summary>
    /// 索引作成処理サービスのサーバ実装: each call goes to 006's ContactSheet, whose windows run on
    /// threads of their own, so no call needs this program's dispatcher thread.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false)]
    public class IndexSheetServerImpl : IIndexSheetServer
    {
        /// <summary>
        /// Set while no ContactSheet run is in hand.
        /// </summary>
        private static readonly ManualResetEvent _idle = new ManualResetEvent(true);

        public void Create()
        {
            // ContactSheet raises the complete handler with a null sender when no order is left,
            // and the error handler when a run stops on a failed sheet: either ends the run.
            _idle.Reset();
            ContactSheet.Create(OnComplete, OnError);
        }

        public void Cancel(long in_orderID, bool in_wait)
        {
            ContactSheet.Cancel(in_orderID, in_wait);
        }

        public void ShutdownRequest()
        {
            // The run in hand finishes before the program ends.
            _idle.WaitOne();
            Application app = Application.Current;
            app.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => app.Shutdown()));
        }

        private static void OnComplete(object in_sender, EventArgs in_e)
        {
            // Each sheet window also raises it, with itself as sender.
            if (null == in_sender)
            {
                _idle.Set();
            }
        }

        private static void OnError(object in_sender, EventArgs in_e)
        {
            _idle.Set();
        }
    }
}
