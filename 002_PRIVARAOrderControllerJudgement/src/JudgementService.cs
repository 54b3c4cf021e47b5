using System;
using System.Windows;
using System.ServiceModel;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// Responsible for host communication with dll.
    /// </summary>
    internal class JudgementService
    {
        #region private members
        //SelfHost ServiceHost
        private ServiceHost _selfHost = new ServiceHost(typeof(JudgementServerImpl));
        #endregion

        /// <summary>
        /// Creates the JudgementService instance.
        /// </summary>
        public JudgementService()
        {
            // 起動
            // ServiceHost を作成
            Uri uri = new Uri("net.pipe://localhost/IJudgementServer");
            // Clients must use this exact address and a NetNamedPipeBinding with security mode
            // None.
            NetNamedPipeBinding tcpBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            
            _selfHost.AddServiceEndpoint(typeof(IJudgementServer), tcpBinding, uri);

            try
            {
                // If Open fails, for example because the pipe address is already in use, the host
                // is aborted, a message is shown and the app runs without the service.
                _selfHost.Open();
            }
            catch (CommunicationException err)
            {
                _selfHost.Abort();
                MessageBox.Show(err.Message);
            }
        }


        /// <summary>
        /// Destroys the JudgementService instance.
        /// </summary>
        ~JudgementService()
        {
            // This runs on the finalizer thread at collection or process exit, not at a fixed
            // point in shutdown.
            _selfHost.Close();
        }
    }
}
