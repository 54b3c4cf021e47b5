namespace PRIVARA.OrderController.ErrorHandling
{
  /// <summary>
  /// エラーレベル
  /// </summary>
  public enum ErrorLevel
  {
    /// <summary>
    /// 情報
    /// </summary>
    Information,
    /// <summary>
    /// 注意
    /// </summary>
    Attention,
    /// <summary>
    /// エラー
    /// </summary>
    Error,
    /// <summary>
    /// 致命的なエラー
    /// </summary>
    FatalError,
    /// <summary>
    /// サードパーティインクエラー1
    /// </summary>
    ThirdPartyInkError1,
    /// <summary>
    /// サードパーティインクエラー2
    /// </summary>
    ThirdPartyInkError2,
    /// <summary>
    /// サードパーティインクエラー3
    /// </summary>
    ThirdPartyInkError3,
    /// <summary>
    /// サードパーティインク注意
    /// </summary>
    ThirdPartyInkAttention,
  }
}
