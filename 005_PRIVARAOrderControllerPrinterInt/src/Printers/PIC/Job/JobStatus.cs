namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC.Job
{
    /// <summary>
    /// Values are explicit, so reordering members does not change the numbers they map to.
    /// </summary>
    internal enum JobStatus
    {
        // ジョブの状態
        None = 0, // ジョブ状態未設定
        Spooling = 1, // スプールされた
        Sending = 2, // 送信中
        Printing = 3, // 印刷中
        Printed = 4, // 印刷済み
        Canceling = 5, // キャンセル中
        Canceled = 6, // キャンセル完了
        Error = 7, // エラー発生
    }
}
