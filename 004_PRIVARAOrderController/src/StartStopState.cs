
namespace PRIVARA.OrderController
{
    /// <summary>
    /// 開始停止ボタン状態
    /// </summary>
    public enum StartStopState
    {
        /// <summary>開始済</summary>
        Start,
        /// <summary>停止済</summary>
        Stop,
        /// <summary>開始押下不可</summary>
        StartDisable,
        /// <summary>停止押下不可</summary>
        StopDisable
    }
}
