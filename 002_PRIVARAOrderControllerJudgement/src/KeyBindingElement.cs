using System.Windows.Input;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// キーバインディング用の付随要素
    /// </summary>
    public class KeyBindingElement
    {
        /// <summary>
        /// キー
        /// </summary>
        public KeyGesture Gesture { get; set; }

        /// <summary>
        /// 引数
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// 実行時ハンドラ
        /// </summary>
        public ExecutedRoutedEventHandler Handler { get; set; }
    }
}
