/*
 * Service object behind the named-pipe endpoint; a client's Close call shuts down the WPF
 * application.
 */
using System.ServiceModel;
using System.Windows;

namespace PRIVARA.OrderController.ErrorLauncher
{
    //サーバークラス()
    public class ErrorLauncherServerImpl : IErrorLauncherServer
    {
        //Serverを終了する（WPF固有処理）
        public bool Close()
        {
            Application.Current.Shutdown();
            return true;
        }
    }
}
