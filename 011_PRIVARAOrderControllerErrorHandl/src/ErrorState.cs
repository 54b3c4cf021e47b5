namespace PRIVARA.OrderController.ErrorHandling
{
  /// <summary>
  /// エラー状態
  /// </summary>
  public enum ErrorState
  {
    /// <summary>
    /// 発生
    /// </summary>
    Occurred,
    /// <summary>
    /// 返答待ち
    /// </summary>
    Replied,
    /// <summary>
    /// 解除
    /// </summary>
    Released,
    /// <summary>
    /// 要求中
    /// </summary>
    Requested,
  }
}
