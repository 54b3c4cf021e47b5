using System;
using System.Diagnostics;
using System.ServiceModel;
using PRIVARA.OrderController.ErrorLauncher;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// Starts and stops the separate error launcher (PRIVARAErrorLauncher); every call holds one
    /// lock, so calls never overlap.
    /// </summary>
    internal static class ErrorLauncherApp
    {
        private static readonly object _lock = new object();
        private static IAppKicker _kicker = null;

        /// <summary>
        /// True from Startup until Shutdown.
        /// </summary>
        public static bool IsRunning
        {
            get
            {
                lock (_lock)
                {
                    return _kicker != null;
                }
            }
        }

        public static void Startup(bool in_isAnotherProcess)
        {
            lock (_lock)
            {
                // A second Startup is ignored until Shutdown has cleared the kicker.
                if (_kicker == null)
                {
                    _kicker = AppKicker.GetKicker(in_isAnotherProcess);
                    if (in_isAnotherProcess == true)
                    {
                        _kicker.Startup("PRIVARAErrorLauncher");
                    }
                    else
                    {
                        _kicker.Startup("PRIVARAErrorLauncher.exe");
                    }
                }
            }
        }

        public static void Shutdown()
        {
            lock (_lock)
            {
                if (_kicker != null)
                {
                    // Close is sent over the pipe before the kicker stops the process.
                    Close();
                    _kicker.Shutdown(false);
                    _kicker = null;
                }
            }
        }

        /// <summary>
        /// Returns false on any exception, so a launcher that is already gone gives false.
        /// </summary>
        public static bool Close()
        {
            lock (_lock)
            {
                try
                {
                    using (var factory = new ChannelFactory<IErrorLauncherServer>(
                        new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                        new EndpointAddress(new Uri("net.pipe://localhost/IErrorLauncherServer"))))
                    {
                        return factory.CreateChannel().Close();
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    return false;
                }
            }
        }
    }
}
