/*
 * Starts a separate printer-interface program through an IAppKicker and forwards calls to it as a
 * WCF client over a named pipe with no transport security. Each public call takes the shared lock,
 * builds a new ChannelFactory, makes one remote call and disposes the factory. Any exception is
 * traced and turned into ExceptionOccurred, or into false for Close, so callers get a code instead
 * of an exception. Startup has to run first so that a server is listening. Shutdown asks the
 * server to Close, shuts the kicker down and clears it so that Startup can run again.
 */
using PRIVARA.OrderController.PrinterInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows;
using System.Windows.Interop;

namespace PRIVARA.OrderController
{
    internal static class PrinterInterfaceApp
    {
        /// <summary>
        /// Returned in place of the server's result when a call throws; every other value comes
        /// straight from the server.
        /// </summary>
        public enum Error
        {
            ExceptionOccurred = -101,
        }

        /// <summary>
        /// Guards _kicker and serializes every remote call, so only one request is in flight at a
        /// time; the lock is reentrant, which lets Shutdown call Close while holding it.
        /// </summary>
        private static object _lock = new object();
        private static IAppKicker _kicker = null;

        public static void Startup(bool in_isAnotherProcess)
        {
            lock (_lock)
            {
                // Startup runs once; later calls do nothing until Shutdown sets _kicker back to
                // null.
                if (_kicker == null)
                {
                    _kicker = AppKicker.GetKicker(in_isAnotherProcess);
                    // In the separate-process case the name has no extension; ProcessKicker uses
                    // the same string both to find running processes by name and to start the new
                    // one.
                    if (in_isAnotherProcess == true)
                    {
                        _kicker.Startup("PRIVARAPrinterInterface", "/oc");
                    }
                    else
                    {
                        _kicker.Startup("PRIVARAPrinterInterface.exe", "/oc");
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
                    // The server gets a Close request before the kicker closes its window; the
                    // result of Close is ignored, so Shutdown goes ahead even if the server is
                    // unreachable.
                    Close();
                    _kicker.Shutdown(false);
                    _kicker = null;
                }
            }
        }

        private static ChannelFactory<IPrinterInterfaceServer> GetPrinterInterfaceServerFactory()
        {
            // The endpoint address comes from PrinterInterfaceServerDef, and the binding must
            // match the server's for the connection to work.
            ChannelFactory<IPrinterInterfaceServer> factory = new ChannelFactory<IPrinterInterfaceServer>(
                   new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                   new EndpointAddress(new Uri(PrinterInterfaceServerDef.EndpointAddress)));
            return factory;
        }

        public static int GetPrinterModels(out IEnumerable<Tuple<string, long>> out_models)
        {
            lock (_lock)
            {
                int ret;
                // Cleared first so that callers get null when the call throws before the server
                // fills it.
                out_models = null;
                try
                {
                    using (ChannelFactory<IPrinterInterfaceServer> factory = GetPrinterInterfaceServerFactory())
                    {
                        ret = factory.CreateChannel().GetPrinterModels(out out_models);
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    ret = (int)Error.ExceptionOccurred;
                }
                return ret;
            }
        }

        public static int UpdatePrinters()
        {
            lock (_lock)
            {
                int ret;
                try
                {
                    using (ChannelFactory<IPrinterInterfaceServer> factory = GetPrinterInterfaceServerFactory())
                    {
                        ret = factory.CreateChannel().UpdatePrinters();
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    ret = (int)Error.ExceptionOccurred;
                }
                return ret;
            }
        }

        public static int StartUpExternalApp(long in_printerID, StartUpType in_type)
        {
            lock (_lock)
            {
                int ret;
                try
                {
                    using (ChannelFactory<IPrinterInterfaceServer> factory = GetPrinterInterfaceServerFactory())
                    {
                        ret = factory.CreateChannel().StartUpExternalApp(in_printerID, in_type);
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    ret = (int)Error.ExceptionOccurred;
                }
                return ret;
            }
        }

        public static int CallPrinterDriverDialog(Window in_owner, long in_printerID, string in_printSetting, string in_printSettingEx, out AppPresetData out_preset)
        {
            lock (_lock)
            {
                int ret;
                out_preset = null;
                try
                {
                    using (ChannelFactory<IPrinterInterfaceServer> factory = GetPrinterInterfaceServerFactory())
                    {
                        // WindowInteropHelper.Handle is IntPtr.Zero if in_owner has no native
                        // window yet, so the owner should already be shown.
                        IntPtr hwnd = new WindowInteropHelper(in_owner).Handle;
                        // The channel timeout is raised to unlimited below because the call waits
                        // on a dialog the user closes, which can take longer than the binding's
                        // default send timeout.
                        IPrinterInterfaceServer server = factory.CreateChannel();
                        ((IContextChannel)server).OperationTimeout = TimeSpan.MaxValue;
                        ret = server.CallPrinterDriverDialog(hwnd, in_printerID, in_printSetting, in_printSettingEx, out out_preset);
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    ret = (int)Error.ExceptionOccurred;
                }
                return ret;
            }
        }

        public static int GetAppPresetData(long in_printerID, string in_printSetting, string in_printSettingEx, out AppPresetData out_preset)
        {
            lock (_lock)
            {
                int ret;
                out_preset = null;
                try
                {
                    using (ChannelFactory<IPrinterInterfaceServer> factory = GetPrinterInterfaceServerFactory())
                    {
                        ret = factory.CreateChannel().GetAppPresetData(in_printerID, in_printSetting, in_printSettingEx, out out_preset);
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    ret = (int)Error.ExceptionOccurred;
                }
                return ret;
            }
        }

        /// <summary>
        /// Unlike the other calls, a failure here yields false rather than an error code; Shutdown
        /// relies on this and never throws from it.
        /// </summary>
        public static bool Close()
        {
            lock (_lock)
            {
                bool ret;
                try
                {
                    using (ChannelFactory<IPrinterInterfaceServer> factory = GetPrinterInterfaceServerFactory())
                    {
                        IPrinterInterfaceServer server = factory.CreateChannel();
                        ret = server.Close();
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc);
                    ret = false;
                }
                return ret;
            }
        }
    }
}
