/*
 * Hosts PrinterInterfaceServerImpl as the IPrinterInterfaceServer service on a named-pipe endpoint
 * whose address comes from settings, opening it on construction and closing it in the finalizer.
 */
using System;
using System.Net.Sockets;
using System.ServiceModel;
using PRIVARA.OrderController.Logging;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Xml.Serialization;
using System.ServiceModel.Configuration;

namespace PRIVARA.OrderController.PrinterInterface
{
    // PrinterInterfaceの通信サーバサービス開始および停止
    //
    // constructor   : PrinterInterfaceServerImpl を実体としたサービスの開始
    // Finalize      : サービスの停止
    
    internal class PrinterInterfaceService
    {
        // サービスへの通信のエンドポイントを保持
        private ServiceHost _selfHost = new ServiceHost(typeof(PrinterInterfaceServerImpl));

        // コンストラクタ
        public PrinterInterfaceService()
        {
            try
            {
                // No pipe security is applied, and the unlimited ReceiveTimeout keeps an idle
                // client channel from being dropped by the host.
                _selfHost.AddServiceEndpoint(
                    typeof(IPrinterInterfaceServer), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { ReceiveTimeout = TimeSpan.MaxValue }, new Uri(PrinterInterfaceServerDef.EndpointAddress));
                _selfHost.Open();
                Log.OutputLog(LogLevel.Verbose, "PrinterInterfaceService: The service is ready.");
            }
            catch (Exception ex)
            {
                // A failed add or open aborts the host and is logged instead of thrown, so the
                // object is still created but no service is listening.
                _selfHost.Abort();
                Log.OutputLog(LogLevel.Error, ex);
            }
        }

        // ファイナライザー
        ~PrinterInterfaceService()
        {
            _selfHost.Close();
            Log.OutputLog(LogLevel.Verbose, "PrinterInterfaceService: The service is closed.");
        }
    }
}
