namespace PRIVARA.OrderController.ErrorHandling
{
  /// <summary>
  /// エラーリプライアクション
  /// </summary>
  public enum ErrorReplyAction
  {
    /// <summary>
    /// 通常
    /// </summary>
    Normal,
    /// <summary>
    /// 保留メッセージ
    /// </summary>
    HoldMessage,
  }
}
