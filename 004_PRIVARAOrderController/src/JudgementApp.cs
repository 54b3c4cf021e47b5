/*
 * Starts and stops a separate judgement program through a kicker object and talks to it over a
 * local named pipe. Startup creates the kicker at most once and launches the executable, and
 * Shutdown stops it and clears the field so a later Startup can launch it again. Activate,
 * GetJudgingOrder and KillJudgement each build a fresh channel factory per call and dispose it
 * when the call ends. They swallow any exception: Activate only traces it, GetJudgingOrder traces
 * it and returns null, and KillJudgement reports true. Every public member takes the same static
 * lock, so process control and pipe calls never overlap.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using PRIVARA.OrderController.Judgement;

namespace PRIVARA.OrderController
{
    internal static class JudgementApp
    {
        public static void Startup(bool in_isAnotherProcess)
        {
            // The null check and the creation run under the lock, so two concurrent callers cannot
            // both launch the executable.
            lock (_lock)
            {
                if (null == _kicker)
                {
                    _kicker = AppKicker.GetKicker(in_isAnotherProcess);
                    _kicker.Startup("PRIVARAJudgement.exe");
                }
            }
        }

        public static void Shutdown()
        {
            lock (_lock)
            {
                if (null != _kicker)
                {
                    _kicker.Shutdown(false);
                    // Clearing the field lets a later Startup build a new kicker and relaunch the
                    // program.
                    _kicker = null;
                }
            }
        }

        private static ChannelFactory<IJudgementServer> GetJudgementServerFactory()
        {
            // The pipe uses no transport security, and this address must match the one the
            // judgement server listens on.
            return new ChannelFactory<IJudgementServer>(
                new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                new EndpointAddress(new Uri("net.pipe://localhost/IJudgementServer")));
        }

        public static void Activate()
        {
            lock (_lock)
            {
                try
                {
                    using (var factory = GetJudgementServerFactory())
                    {
                        factory.CreateChannel().Activate();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
        }

        public static Int64? GetJudgingOrder()
        {
            lock (_lock)
            {
                try
                {
                    using (var factory = GetJudgementServerFactory())
                    {
                        // The result is returned before the using block disposes the factory; a
                        // null result means the server reported no order.
                        return factory.CreateChannel().GetJudgingOrder();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    return null;
                }
            }
        }

        public static bool KillJudgement()
        {
            lock (_lock)
            {
                try
                {
                    using (var factory = GetJudgementServerFactory())
                    {
                        return factory.CreateChannel().Kill();
                    }
                }
                catch (Exception)
                {
                    return true;  // おそらく、かならず>接続不可>エラー>終了なので、ここに入ってきた時点で終了している。
                }
            }
        }

        private static readonly object _lock = new object();
        /// <summary>
        /// Null until Startup runs and again after Shutdown.
        /// </summary>
        private static IAppKicker _kicker = null;
    }
}
