using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;

namespace PRIVARA.OrderController.IndexSheetService
{
    /// <summary>
    /// 索引作成処理サービスクライアント: each call opens its own channel to the service. A Create
    /// or Cancel that cannot reach the service restarts it through the onRestart action.
    /// </summary>
    public class IndexSheetClient : IDisposable
    {
        /// <summary>
        /// How long WaitForConnect waits for a starting service.
        /// </summary>
        private const int TimeOutMsec = 30000;

        private readonly ChannelFactory<IIndexSheetServer> _factory;

        private readonly Action _onRestart;

        /// <param name="in_callbackInstance">004 passes null; the service calls nothing back.</param>
        /// <param name="in_onRestart">再起動処理</param>
        public IndexSheetClient(object in_callbackInstance, Action in_onRestart)
        {
            _onRestart = in_onRestart;
            // A call waits as long as the service takes: ShutdownRequest returns only when the
            // work in hand is done.
            _factory = new ChannelFactory<IIndexSheetServer>(
                new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { SendTimeout = TimeSpan.MaxValue },
                new EndpointAddress(IndexSheetServerDef.EndpointAddress));
        }

        /// <summary>
        /// Waits until the service takes connections, or gives up after TimeOutMsec.
        /// </summary>
        public void WaitForConnect()
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                IClientChannel channel = (IClientChannel)_factory.CreateChannel();
                try
                {
                    channel.Open();
                    channel.Close();
                    return;
                }
                catch (CommunicationException ex)
                {
                    channel.Abort();
                    if (TimeOutMsec < sw.ElapsedMilliseconds)
                    {
                        Trace.WriteLine(ex);
                        return;
                    }
                }
                Thread.Sleep(100);
            }
        }

        public void Create()
        {
            Call(s => s.Create(), true);
        }

        public void Cancel(long in_orderID, bool in_wait)
        {
            Call(s => s.Cancel(in_orderID, in_wait), true);
        }

        /// <summary>
        /// Returns once the service has finished its work in hand. A service that is gone is
        /// not restarted: IndexSheetApp.Restart calls this itself.
        /// </summary>
        public void ShutdownRequest()
        {
            Call(s => s.ShutdownRequest(), false);
        }

        public void Dispose()
        {
            _factory.Abort();
        }

        private void Call(Action<IIndexSheetServer> in_call, bool in_isRestart)
        {
            IIndexSheetServer server = _factory.CreateChannel();
            try
            {
                in_call(server);
                ((IClientChannel)server).Close();
            }
            catch (CommunicationException ex)
            {
                ((IClientChannel)server).Abort();
                Trace.WriteLine(ex);
                if (in_isRestart)
                {
                    _onRestart();
                }
            }
        }
    }
}
