
namespace PRIVARA.OrderController
{
    /// <summary>
    /// メインウインドウ機能（一時停止など）
    /// </summary>
    public enum MainWndFuncType
    {
        /// <summary>一時停止</summary>
        SuspendResume,
        /// <summary>中断</summary>
        Interrupt,
        /// <summary>キャンセル</summary>
        Cancel,
    }
}
