/*
 * Stores printer errors in the order database, moves them between states, and passes database
 * change notices on to subscribers. The constructor points an OrderDBAccessor at the SQL
 * definition file and starts watching the error table. OnOrderUpdate then turns changes to that
 * table into UpdateNotify events, filtered by UpdateNotifyType. Occur inserts an ErrorInfo as a
 * flat argument list with list fields joined by commas, and Get reads rows back and splits those
 * fields again. Request, AcceptRequest and Reply all go through one private Reply that sets a
 * state and an optional reply code, while Release and Cleanup run their own statements.
 */
using PRIVARA.OrderController.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace PRIVARA.OrderController.ErrorHandling
{
  /// <summary>
  /// エラーハンドラクラス
  /// </summary>
  public class ErrorHandler
  {
    /// <summary>
    /// 処理結果
    /// </summary>
    public enum Error
    {
      /// <summary>
      /// 成功
      /// </summary>
      Success,
      /// <summary>
      /// 失敗
      /// </summary>
      Failure,
    }

    /// <summary>
    /// イベント種別
    /// </summary>
    [Flags]
    public enum EventType
    {
      /// <summary>
      /// 未定義
      /// </summary>
      Undefined = 0,
      /// <summary>
      /// エラー発生
      /// </summary>
      Occure = 1,
      /// <summary>
      /// エラー更新
      /// <para>発生後の状態の更新通知用</para>
      /// </summary>
      Update = 2,
      /// <summary>
      /// エラー解除
      /// <para>発生していたエラーが解除された場合の通知用</para>
      /// </summary>
      Release = 4,
    }

    /// <summary>
    /// DB更新通知用デリゲート
    /// </summary>
    /// <param name="in_type">イベント種別</param>
    public delegate void UpdateNotifyEventHandler(EventType in_type);
    /// <summary>
    /// DB更新通知用イベント
    /// </summary>
    public event UpdateNotifyEventHandler UpdateNotify;
    /// <summary>
    /// 通知するイベント種別
    /// </summary>
    public EventType UpdateNotifyType { get; set; }

    /// <summary>
    /// Each ErrorHandler owns its own accessor, so the SQL file, the watch and the event
    /// subscription all belong to this instance.
    /// </summary>
    private readonly OrderDBAccessor _DB = new OrderDBAccessor();
    private readonly string _sql = "ErrorHandler.xml";

    /// <summary>
    /// Occur stores times in this form, and Reply and Release format their time arguments the same
    /// way, so the strings they send can be compared with the stored value.
    /// </summary>
    private readonly string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

    // 3rd-Party-Cartrigeは","で区切られて格納されている
    private readonly string Separator = ",";

    /// <summary>
    /// SQL定義ファイル名
    /// </summary>
    private enum ErrorHandlerSQL
    {
      /// <summary>
      /// 追加
      /// </summary>
      Add,
      /// <summary>
      /// 取得
      /// </summary>
      Get,
      /// <summary>
      /// 返答
      /// </summary>
      Reply,
      /// <summary>
      /// ステータス更新
      /// </summary>
      UpdateStatus,
      /// <summary>
      /// クリーンアップ
      /// <para>プリンタ電源オン時に呼び出す</para>
      /// </summary>
      Cleanup,
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="in_sqlFolder">SQLファイル格納場所</param>
    public ErrorHandler(string in_sqlFolder = "")
    {
      // With the default empty folder, Path.Combine returns just the file name, so the file is
      // found relative to the working directory.
      _DB.SQLDefFile = Path.Combine(in_sqlFolder, _sql);
      // The handler is attached before watching starts, so no change reported by the watch is
      // missed.
      _DB.OrderUpdate += OnOrderUpdate;
      _DB.StartWatchingUpdate(OrderDBAccessor.WatchingType.ERROR, 3000, null);
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~ErrorHandler()
    {
      // Watching only stops when the finalizer runs; there is no explicit way to stop it earlier.
      _DB.EndWatchingUpdate(OrderDBAccessor.WatchingType.ERROR);
    }

    /// <summary>
    /// クリーンアップ
    /// </summary>
    public void Cleanup()
    {
      // Runs the statement with no arguments, so it applies to every stored error rather than to
      // one printer or one error.
      _DB.Execute(ErrorHandlerSQL.Cleanup.ToString(), null);
    }

    /// <summary>
    /// エラーを発生させます
    /// </summary>
    /// <param name="in_error">エラー情報</param>
    /// <returns></returns>
    public Error Occur(ErrorInfo in_error)
    {
      // The array follows the property order of ErrorInfo, and ErrorInfo.ButtonReply is left out:
      // a null goes in its place. Empty optional strings become null, so empty and missing values
      // are stored the same way. ButtonReplyAction and ButtonReplyCode are projected before Join
      // sees them, so they must not be null. For example, {Normal, HoldMessage} becomes "0,1".
      var args = new object[] {
        in_error.PrinterID,
        in_error.ErrorID,
        in_error.ErrorSubID,
        in_error.Occurred.ToString(DateTimeFormat),
        (int)in_error.ErrorLevel,
        (int)in_error.Status,
        in_error.PrinterName,
        in_error.ErrorCode,
        string.IsNullOrEmpty(in_error.ErrorSubCode) ? null : in_error.ErrorSubCode,
        Join(in_error.FatalErrorCode),
        in_error.Message1,
        string.IsNullOrEmpty(in_error.Message2) ? null : in_error.Message2,
        string.IsNullOrEmpty(in_error.Message3) ? null : in_error.Message3,
        Join(in_error.ThirdPartyCartridge),
        Join(in_error.Button),
        in_error.ButtonFocus,
        Join(in_error.ButtonReplyAction.Select(i => ((int)i).ToString())),
        Join(in_error.ButtonReplyCode.Select(i => i.ToString())),
        null,
        in_error.Option
      };

      // The result is unboxed as bool, so Execute must return a boxed bool; false maps to Failure.
      var result = _DB.Execute(ErrorHandlerSQL.Add.ToString(), args);
      if (!(bool)result)
        return Error.Failure;

      return Error.Success;
    }

    /// <summary>
    /// 指定された文字列を区切り文字で結合して返します
    /// </summary>
    /// <param name="in_elements">結合する要素</param>
    /// <returns></returns>
    private string Join(IEnumerable<string> in_elements)
    {
      // A null collection gives null, but an empty collection gives an empty string. Both read
      // back through Split as no elements.
      if (in_elements != null)
        return string.Join(Separator, in_elements);
      else
        return null;
    }

    /// <summary>
    /// エラー情報一覧を取得します
    /// </summary>
    /// <param name="in_status">取得するエラー状態</param>
    /// <returns></returns>
    public IEnumerable<ErrorInfo> Get(params ErrorState[] in_status)
    {
      // A null or empty argument means every ErrorState. For example, Get(Occurred, Requested)
      // builds the list "0,3", while Get() lists all four states.
      var status = in_status != null && 0 < in_status.Length ? in_status.Clone() : Enum.GetValues(typeof(ErrorState));
      var args = new object[] { string.Join(",", ((ErrorState[])status).Select(s => (int)s)) };
      // The state list goes in as a format argument rather than as a bound parameter. Any result
      // that is not a DataView is treated the same as no data.
      var view = _DB.ExecFormattedSQL(ErrorHandlerSQL.Get.ToString(), null, args) as DataView;
      if (view != null)
      {
        // The Select is deferred, so rows are converted again each time the result is enumerated.
        // A conversion error surfaces at enumeration, not here.
        return view.Table.Rows.Cast<DataRow>()
          .Select(r =>
          {
            // Numeric columns are unboxed as long, so the database must return 64-bit integers. An
            // empty element in a reply list, such as "1,,2", makes int.Parse throw during
            // enumeration.
            return new ErrorInfo
            {
              PrinterID = (long)r["PRINTER_ID"],
              ErrorID = (long)r["ERROR_ID"],
              ErrorSubID = (long)r["ERROR_SUB_ID"],
              Occurred = (DateTime)r["ERROR_OCCURRED_TIME"],
              ErrorLevel = (ErrorLevel)(long)r["ERROR_LEVEL"],
              Status = (ErrorState)(long)r["ERROR_STATUS_ID"],
              PrinterName = r.Field<string>("PRINTER_NAME"),
              ErrorCode = r.Field<string>("ERROR_CODE"),
              ErrorSubCode = r.Field<string>("ERROR_SUB_CODE"),
              FatalErrorCode = Split(r["FATAL_ERROR_CODE"]),
              Message1 = r.Field<string>("ERROR_MESSAGE_1"),
              Message2 = r.Field<string>("ERROR_MESSAGE_2"),
              Message3 = r.Field<string>("ERROR_MESSAGE_3"),
              ThirdPartyCartridge = Split(r["THIRD_PARTY_CARTRIDGE"]),
              Button = Split(r["BUTTON_CAPTION"]),
              ButtonFocus = (int)(long)r["BUTTON_FOCUS_INDEX"],
              ButtonReplyAction = Split(r["BUTTON_REPLY_ACTION"]).Select(s => (ErrorReplyAction)int.Parse(s)),
              ButtonReplyCode = Split(r["BUTTON_REPLY_CODE"]).Select(s => int.Parse(s)),
              ButtonReply = r.Field<long?>("BUTTON_REPLY") is long reply ? (int?)reply : null,
              Option = r.Field<string>("OPTION"),
            };
          })
        ;
      }

      // データがない場合は空の配列を返す
      return new ErrorInfo[] { };
    }

    /// <summary>
    /// 指定された要素を区切り文字で分割して返します
    /// </summary>
    /// <param name="in_obj">分割する要素</param>
    /// <returns></returns>
    private IEnumerable<string> Split(object in_obj)
    {
      // DBNull and an empty string both count as empty and yield no elements.
      if (!(in_obj is DBNull) && !string.IsNullOrEmpty((string)in_obj))
        return ((string)in_obj).Split(new[] { Separator }, StringSplitOptions.None);
      else
        return new string[] { };
    }

    /// <summary>
    /// プリンタに対してエラーの状態を問い合わせます
    /// </summary>
    /// <param name="in_requestCode">プリンタに送信するリクエストコード</param>
    /// <param name="in_printerID">プリンタ識別子</param>
    /// <param name="in_errorID">エラー識別子</param>
    /// <param name="in_errorSubID">エラーサブ識別子</param>
    /// <param name="in_occurred">エラー発生時刻</param>
    /// <returns></returns>
    public Error Request(int in_requestCode, long in_printerID, long in_errorID, long in_errorSubID = 0L, DateTime in_occurred = default(DateTime))
    {
      // Same as Reply, but the error is marked Requested instead of Replied.
      return Reply(ErrorState.Requested, in_requestCode, in_printerID, in_errorID, in_errorSubID, in_occurred);
    }

    /// <summary>
    /// プリンタから要求された対応待ちのエラー情報を検索して、対応中の状態に更新します
    /// </summary>
    /// <param name="in_printerID">プリンタ識別子</param>
    /// <param name="in_errorID">エラー識別子</param>
    /// <param name="in_errorSubID">エラーサブ識別子</param>
    /// <param name="in_occurred">エラー発生時刻</param>
    /// <returns></returns>
    public Error AcceptRequest(long in_printerID, long in_errorID, long in_errorSubID = 0L, DateTime in_occurred = default(DateTime))
    {
      // No reply code is sent, and the state is set back to Occurred.
      return Reply(ErrorState.Occurred, null, in_printerID, in_errorID, in_errorSubID, in_occurred);
    }

    /// <summary>
    /// プリンタに対してエラーの対処を送信します
    /// </summary>
    /// <param name="in_replyCode">プリンタに送信するリプライコード</param>
    /// <param name="in_printerID">プリンタ識別子</param>
    /// <param name="in_errorID">エラー識別子</param>
    /// <param name="in_errorSubID">エラーサブ識別子</param>
    /// <param name="in_occurred">エラー発生時刻</param>
    /// <returns></returns>
    public Error Reply(int in_replyCode, long in_printerID, long in_errorID, long in_errorSubID = 0L, DateTime in_occurred = default(DateTime))
    {
      return Reply(ErrorState.Replied, in_replyCode, in_printerID, in_errorID, in_errorSubID, in_occurred);
    }

    /// <summary>
    /// プリンタに対してエラーの対処を送信します
    /// </summary>
    /// <param name="in_errorState">エラーの状態</param>
    /// <param name="in_replyCode">プリンタに送信するリプライコード</param>
    /// <param name="in_printerID">プリンタ識別子</param>
    /// <param name="in_errorID">エラー識別子</param>
    /// <param name="in_errorSubID">エラーサブ識別子</param>
    /// <param name="in_occurred">エラー発生時刻</param>
    /// <returns></returns>
    private Error Reply(ErrorState in_errorState, int? in_replyCode, long in_printerID, long in_errorID, long in_errorSubID = 0L, DateTime in_occurred = default(DateTime))
    {
      // A sub ID of 0 or a default time is sent as null, meaning not given. A real sub ID of 0
      // therefore cannot be matched explicitly.
      long? errorSubID = 0L == in_errorSubID ? (long?)null : in_errorSubID;
      var occurred = in_occurred != default(DateTime) ? in_occurred.ToString(DateTimeFormat) : null;

      // The sub ID and the time each appear twice, so the Reply statement receives each of them in
      // two positions, in this order.
      var args = new object[] { (int)in_errorState, in_replyCode, in_printerID, in_errorID, errorSubID, errorSubID, occurred, occurred };
      // As in Occur, a false result from Execute becomes Failure.
      var result = _DB.Execute(ErrorHandlerSQL.Reply.ToString(), args);
      if (!(bool)result)
        return Error.Failure;

      return Error.Success;
    }

    /// <summary>
    /// 指定したエラー情報を解除済に更新します
    /// <para>エラー状態のエラーを対象に実行するため、要求中のエラーが解除された状態になることはありません</para>
    /// </summary>
    /// <param name="in_printerID">プリンタ識別子</param>
    /// <param name="in_errorID">エラー識別子</param>
    /// <param name="in_errorSubID">エラーサブ識別子</param>
    /// <param name="in_occurred">エラー発生時刻</param>
    /// <returns></returns>
    public Error Release(long in_printerID, long in_errorID, long in_errorSubID = 0L, DateTime in_occurred = default(DateTime))
    {
      // This uses the same mapping as the private Reply: 0 and the default time become null.
      long? errorSubID = 0L == in_errorSubID ? (long?)null : in_errorSubID;
      var occurred = in_occurred != default(DateTime) ? in_occurred.ToString(DateTimeFormat) : null;

      // The arguments follow the private Reply's layout without the reply code, with the target
      // state first.
      var args = new object[] { (int)ErrorState.Released, in_printerID, in_errorID, errorSubID, errorSubID, occurred, occurred };
      var result = _DB.Execute(ErrorHandlerSQL.UpdateStatus.ToString(), args);
      if (!(bool)result)
        return Error.Failure;

      return Error.Success;
    }

    /// <summary>
    /// 存在するエラーレベルを判定して返します
    /// <para>指定がない場合はエラーの有無を判定します</para>
    /// </summary>
    /// <param name="in_level">判定するエラーレベル</param>
    /// <returns></returns>
    public bool Exists(params ErrorLevel[] in_level)
    {
      // Released errors are resolved, so only the errors still in hand count.
      var errors = Get(ErrorState.Occurred, ErrorState.Replied, ErrorState.Requested);
      // With levels given, the result is true if any unreleased error has one of them. For
      // example, Exists(ErrorLevel.FatalError) ignores Attention errors.
      if (in_level != null && 0 < in_level.Length)
      {
        return errors.Any(i => in_level.Any(s => s == i.ErrorLevel));
      }

      // This counts the whole sequence. Because Get is lazy, this is a separate enumeration that
      // converts every row.
      return errors.Count() > 0;
    }

    /// <summary>
    /// DB更新通知用イベント通知処理
    /// </summary>
    /// <param name="table">DB更新テーブル</param>
    /// <param name="type">DB通知種別</param>
    private void OnOrderUpdate(OrderDBAccessor.TableID table, OrderDBAccessor.UpdateType type)
    {
      // With no subscribers, changes are dropped without checking the table.
      if (UpdateNotify == null)
        return;

      // Changes to any other table are ignored.
      if (table == OrderDBAccessor.TableID.T_ERROR_INFO)
      {
        switch (type)
        {
          // A new row is reported as Occure, but only if that flag is set. UpdateNotifyType starts
          // as Undefined (0), so nothing is raised until it is assigned.
          case OrderDBAccessor.UpdateType.Regist:
            if (UpdateNotifyType.HasFlag(EventType.Occure))
              UpdateNotify(EventType.Occure);
            break;
          // For example, with UpdateNotifyType = Occure | Release (5), row updates are ignored
          // here.
          case OrderDBAccessor.UpdateType.Update:
            if (UpdateNotifyType.HasFlag(EventType.Update))
              UpdateNotify(EventType.Update);
            break;
          // A deleted row is reported as Release.
          case OrderDBAccessor.UpdateType.Delete:
            if (UpdateNotifyType.HasFlag(EventType.Release))
              UpdateNotify(EventType.Release);
            break;
        }
      }
    }
  }
}
