using System.ServiceModel;

namespace PRIVARA.OrderController.ErrorLauncher
{
    /// <summary>
    /// 監視ツール起動サーバー (net.pipe://localhost/IErrorLauncherServer)
    /// </summary>
    [ServiceContract]
    public interface IErrorLauncherServer
    {
        //Serverを終了する
        [OperationContract]
        bool Close();
    }
}
