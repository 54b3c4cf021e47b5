using System.Windows.Controls;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// ヘッダーテキストエリア表示項目を取得するProxy
    /// </summary>
    internal interface ISupplyData
    {
        /// <summary>
        /// データ
        /// </summary>
        System.Data.DataRowView SupplyData { get; set; }

        /// <summary>
        /// 用紙名
        /// </summary>
        System.Data.DataView PaperType { get; set; }
    }
}
