namespace PRIVARA.OrderController.IndexSheetService
{
    using System.ServiceModel;

    /// <summary>
    /// 索引作成処理サービス: the calls the order controller makes on the index-sheet service
    /// (006's ContactSheet run in this program).
    /// </summary>
    [ServiceContract]
    public interface IIndexSheetServer
    {
        /// <summary>
        /// Starts index sheets for every order that still wants one, unless a run is going.
        /// </summary>
        [OperationContract]
        void Create();

        /// <summary>
        /// Cancels the index sheets of one order in the making.
        /// </summary>
        /// <param name="in_orderID">整理番号</param>
        /// <param name="in_wait">キャンセル処理完了を待つか</param>
        [OperationContract]
        void Cancel(long in_orderID, bool in_wait);

        /// <summary>
        /// Returns once the work in hand is done; the service then shuts down.
        /// </summary>
        [OperationContract]
        void ShutdownRequest();
    }

    /// <summary>
    /// 索引作成処理サービスとのコネクションで必要なパラメータ
    /// </summary>
    internal static class IndexSheetServerDef
    {
        /// <summary>
        /// エンドポイントにバインドするURI文字列
        /// </summary>
        public const string EndpointAddress = "net.pipe://localhost/IIndexSheetServer";
    }
}
