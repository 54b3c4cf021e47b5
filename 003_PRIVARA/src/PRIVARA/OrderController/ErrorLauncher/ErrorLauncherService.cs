/*
 * Hosts ErrorLauncherServerImpl on a local named pipe so another process can call Close on this
 * application. The host opens in the constructor; if opening throws a CommunicationException it is
 * aborted and the error logged. The host is closed in the finalizer.
 */
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.Logging;
using System;
using System.ServiceModel;

namespace PRIVARA.OrderController.ErrorLauncher
{
    /// <summary>
    /// 監視ツール起動サーバー用ServiceHost
    /// </summary>
    /// 
    class ErrorLauncherService
    {
        private ServiceHost _selfHost = new ServiceHost(typeof(ErrorLauncherServerImpl));

        public ErrorLauncherService()
        {
            // エンドポイント設定
            var endpointAddr = new Uri("net.pipe://localhost/IErrorLauncherServer");
            // Security mode None turns off transport security on the pipe binding.
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            _selfHost.AddServiceEndpoint(typeof(IErrorLauncherServer), binding, endpointAddr);

            try
            {
                //ホスト開始
                _selfHost.Open();
                Log.OutputLog(LogLevel.DEBUG, "ErrorLauncherService: The service is ready.");
            }
            catch (CommunicationException ex)
            {
                //ホスト開始時に例外が起きたら、ホスト中断
                _selfHost.Abort();
                Log.OutputLog(LogLevel.ERROR, ex);
            }
        }
        /// <summary>
        /// Runs only when the garbage collector finalizes this object, so the pipe stays open while
        /// a reference is held.
        /// </summary>
        ~ErrorLauncherService()
        {
            //ホスト停止
            _selfHost.Close();
            Log.OutputLog(LogLevel.DEBUG, "ErrorLauncherService: The service is closed.");
        }
    }
}
/*-- File End --*/
