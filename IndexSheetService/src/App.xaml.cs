using System.Linq;
using System.Windows;

namespace PRIVARA.OrderController.IndexSheetService
{
    /// <summary>
    /// 索引作成処理サービス: shows no window of its own; it ends on ShutdownRequest.
    /// </summary>
    public partial class App : Application
    {
        private IndexSheetHost _service;
        private readonly string[] _args;

        /// <summary>
        /// The arguments AppMain was given, kept for OnStartup.
        /// </summary>
        internal App(string[] args)
        {
            _args = args;
        }

        private void OnStartup(object in_sender, StartupEventArgs in_e)
        {
            // The order controller starts it with "/oc"; any other start ends at once.
            if (_args.Contains("/oc"))
            {
                // The sheets still to make are set going at once, before any call can come:
                // IndexSheetApp.Restart starts the service anew after a call failed and asks it at
                // once to shut down once its work in hand is done, so this run does that call's work.
                new IndexSheetServerImpl().Create();

                _service = new IndexSheetHost();
            }
            else
            {
                this.Shutdown();
            }
        }

        private void OnExit(object in_sender, ExitEventArgs in_e)
        {
            if (null != _service)
            {
                _service.Close();
            }
        }
    }
}
