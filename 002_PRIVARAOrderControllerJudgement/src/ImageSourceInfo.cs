using System;
using PRIVARA.OrderController.Imaging;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// 画像管理情報
    /// </summary>
    public class ImageSourceInfo
    {
        /// <summary>
        /// 画像パス
        /// </summary>
        public Uri Path { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// ページ番号
        /// </summary>
        public long ImageNo { get; set; }
        /// <summary>
        /// オーダーID
        /// </summary>
        public long OrderID { get; set; }
        /// <summary>
        /// 補正ID
        /// </summary>
        public long CorrectionID { get; set; }
        /// <summary>
        /// 印刷可否
        /// </summary>
        public bool Print { get; set; }
        /// <summary>
        /// 画像操作用コントローラー
        /// </summary>
        public ImageSourceController ImageSourceController { get; set; }
    }
}
