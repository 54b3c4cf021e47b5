/*
 * Holds one error record passed between ErrorHandler and its callers. Occur reads every property
 * into its insert arguments, and Get fills one instance per database row.
 */
using System;
using System.Collections.Generic;

namespace PRIVARA.OrderController.ErrorHandling
{
  /// <summary>
  /// エラー情報
  /// </summary>
  public class ErrorInfo
  {
    public long PrinterID { get; set; }
    public long ErrorID { get; set; }
    /// <summary>
    /// 0 is treated as "not given" by Reply and Release.
    /// </summary>
    public long ErrorSubID { get; set; }
    public DateTime Occurred { get; set; }
    public ErrorLevel ErrorLevel { get; set; }
    public ErrorState Status { get; set; }
    public string PrinterName { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorSubCode { get; set; }
    /// <summary>
    /// Sequence properties are stored as comma-joined text, and empty sequences read back as empty.
    /// </summary>
    public IEnumerable<string> FatalErrorCode { get; set; }
    public string Message1 { get; set; }
    public string Message2 { get; set; }
    public string Message3 { get; set; }
    public IEnumerable<string> ThirdPartyCartridge { get; set; }
    public IEnumerable<string> Button { get; set; }
    public int ButtonFocus { get; set; }
    public IEnumerable<ErrorReplyAction> ButtonReplyAction { get; set; }
    public IEnumerable<int> ButtonReplyCode { get; set; }
    /// <summary>
    /// Filled by Get only; Occur does not write it.
    /// </summary>
    public int? ButtonReply { get; set; }
    public string Option { get; set; }
  }
}
