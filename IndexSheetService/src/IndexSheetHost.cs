/*
 * Hosts IndexSheetServerImpl as the IIndexSheetServer contract on a named pipe at
 * IndexSheetServerDef.EndpointAddress. The constructor opens it and Close shuts it down; any
 * failure aborts the host and is logged, not thrown.
 */
using System;
using System.ServiceModel;
using PRIVARA.OrderController.Logging;

namespace PRIVARA.OrderController.IndexSheetService
{
    // 索引作成処理サービスの開始および停止
    //
    // constructor   : IndexSheetServerImpl を実体としたサービスの開始
    // Close         : サービスの停止

    internal class IndexSheetHost
    {
        // サービスへの通信のエンドポイントを保持
        private ServiceHost _selfHost = new ServiceHost(typeof(IndexSheetServerImpl));

        // コンストラクタ
        public IndexSheetHost()
        {
            try
            {
                // With ReceiveTimeout at TimeSpan.MaxValue, an idle client session is never timed
                // out by the service.
                _selfHost.AddServiceEndpoint(
                    typeof(IIndexSheetServer), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { ReceiveTimeout = TimeSpan.MaxValue }, new Uri(IndexSheetServerDef.EndpointAddress));
                _selfHost.Open();
                Log.OutputLog(LogLevel.Verbose, "IndexSheetService: The service is ready.");
            }
            catch (Exception ex)
            {
                // After a failed open the host is aborted and the error only logged, so
                // construction still completes.
                _selfHost.Abort();
                Log.OutputLog(LogLevel.Error, ex);
            }
        }

        // サービスの停止: the pipe is freed when the program ends, also where its application
        // domain stays loaded.
        public void Close()
        {
            try
            {
                _selfHost.Close();
            }
            catch (Exception ex)
            {
                _selfHost.Abort();
                Log.OutputLog(LogLevel.Error, ex);
            }
            // Written even when Close failed and the host was aborted.
            Log.OutputLog(LogLevel.Verbose, "IndexSheetService: The service is closed.");
        }
    }
}
