
namespace PRIVARA.OrderController
{
    /// <summary>
    /// 注文ステータス
    /// </summary>
    public enum MainWndOrderStatus
    {
        /// <summary>
        /// None is first and so equals 0; an unset status reads as None. Later members are numbered
        /// by declaration order, so inserting one shifts every value after it.
        /// </summary>
        None,
        /// <summary>登録中</summary>
        Registration,
        /// <summary>保留中</summary>
        Hold,
        /// <summary>処理中</summary>
        Processing,
        /// <summary>印刷待</summary>
        WaitingPrinter,
        /// <summary>スプール中</summary>
        Spooling,
        /// <summary>印刷中</summary>
        Printing,
        /// <summary>エラー発生中</summary>
        Error,
        /// <summary>一時停止</summary>
        Suspend,
        /// <summary>一時停止指示</summary>
        Suspending,
        /// <summary>一時停止済</summary>
        Suspended,
        /// <summary>再開中</summary>
        Resume,
        /// <summary>インフォメーション</summary>
        Information,
    }
}
