using System;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// 画面最前列の最新情報
    /// </summary>
    public class CurrentPageInfo
    {
        /// <summary>
        /// 現在表示ページ
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// 総ページ数
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// オーダー情報
        /// </summary>
        public OrderInfo OrderInfo { get; set; }
    }

    /// <summary>
    /// オーダー情報
    /// </summary>
    public class OrderInfo
    {
        /// <summary>
        /// オーダーID(自IDのみしかない場合（元手配がない場合）
        /// </summary>
        public long OrderID { get; set; }
        /// <summary>
        /// 親オーダーID
        /// </summary>
        public long ParentID { get; set; }
        /// <summary>
        /// オーダー名
        /// </summary>
        public string OrderName { get; set; }
        /// <summary>
        /// 受付日時
        /// </summary>
        public DateTime AcceptedTime { get; set; }
        /// <summary>
        /// 用紙寸法
        /// </summary>
        public string PaperSize { get; set; }
        /// <summary>
        /// 用紙長
        /// </summary>
        public string PaperLength { get; set; }
        /// <summary>
        /// 用紙タイプ
        /// </summary>
        public string PaperType { get; set; }
        /// <summary>
        /// 出力品質
        /// </summary>
        public string PrintQuality { get; set; }
    }
}
