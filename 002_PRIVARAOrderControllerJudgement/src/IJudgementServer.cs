using System.ServiceModel;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// 判定画面サーバー (net.pipe://localhost/IJudgementServer): JudgementServerImpl serves it,
    /// OrderController's JudgementApp calls it.
    /// </summary>
    [ServiceContract]
    public interface IJudgementServer
    {
        //判定画面を表示して再読込する
        [OperationContract]
        bool Activate();

        //判定中のオーダーID(なければnull)
        [OperationContract]
        long? GetJudgingOrder();

        //Serverを終了する
        [OperationContract]
        bool Kill();
    }
}
