/*
 * Keeps the launcher's view of printer errors in step with the error handler. The constructor
 * subscribes to occurrence, update and release notifications; each one refetches the Replied and
 * Occurred errors and diffs them against the LastError snapshot by PrinterID and ErrorID, adding
 * new ones and removing vanished ones. Printer-level errors are grouped per printer in
 * PrinterInfos and announced through ErrorListChanged, while third-party ink errors go to the
 * application's ink alert. InitialErrorCheck must run before the first notification because the
 * diff reads LastError.
 */
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIVARA.OrderController.ErrorLauncher.Model
{
    /// <summary>
    /// Tells ErrorListChanged subscribers whether an error was added or removed; the parameterless
    /// constructor means Add.
    /// </summary>
    public class ErrorListChangedEventArgs : EventArgs
    {
        public ErrorListChangedEventArgs() { Action = ErrorChangeType.Add; }
        public ErrorListChangedEventArgs(ErrorChangeType type) { Action = type; }
        public ErrorChangeType Action { get; set; }
    }

    // （全）エラー情報
    public class ErrorController : BaseLibrary.Common.BindableBase
    {
        private ErrorHandler _errorHandler;

        // エラーリストに変化があった
        public delegate void ErrorListChangedHandler(object sender, ErrorListChangedEventArgs e);
        public event ErrorListChangedHandler ErrorListChanged;

        /// <summary>
        /// Called with no argument it passes null to handlers; every call in this class supplies
        /// arguments.
        /// </summary>
        protected virtual void OnErrorListChanged(ErrorListChangedEventArgs e = null)
        {
            if (ErrorListChanged != null)
            {
                ErrorListChanged(this, e);
            }
        }

        /// <summary>
        /// One lock serializes update notifications, the initial check and replies so those calls
        /// do not interleave.
        /// </summary>
        private object syncObject = new object();

        // プリンタ別エラー情報
        // エラー有り
        private ObservableCollection<PrinterErrorInfo> printerInfos;
        public ObservableCollection<PrinterErrorInfo> PrinterInfos
        {
            get { return printerInfos; }
            set { SetProperty(ref printerInfos, value); }
        }
        // インク別エラー情報
        private ObservableCollection<ErrorInfo> inkErrorInfos;
        public ObservableCollection<ErrorInfo> InkErrorInfos
        {
            get { return inkErrorInfos; }
            set { SetProperty(ref inkErrorInfos, value); }
        }
        // 前回のエラー状態
        public IEnumerable<ErrorInfo> LastError { get; private set; }

        // コンストラクタ
        public ErrorController()
        {
            PrinterInfos = new ObservableCollection<PrinterErrorInfo>();
            InkErrorInfos = new ObservableCollection<ErrorInfo>();

            _errorHandler = new ErrorHandler("");
            // The flags are ORed so UpdateNotify fires on occurrence, update and release; the
            // handler refetches in every case and does not look at the type.
            ErrorHandler.EventType type = ErrorHandler.EventType.Undefined;
            type |= ErrorHandler.EventType.Occure;
            type |= ErrorHandler.EventType.Update;
            type |= ErrorHandler.EventType.Release;
            _errorHandler.UpdateNotifyType = type;
            _errorHandler.UpdateNotify += OnErrorUpdated;
        }

        /////////////////////////////////////////////////////////////
        // エラー更新通知

        private void OnErrorUpdated(ErrorHandler.EventType in_type)
        {
            lock (syncObject)
            {
                // Fetches errors in the Replied and Occurred states, the same query as
                // the initial check, so the diff compares like with like.
                var newError = _errorHandler.Get(ErrorState.Replied, ErrorState.Occurred);
                // 前回と比較して追加された
                var notExist = newError.Where(o => !LastError.Any(s => s.PrinterID == o.PrinterID && s.ErrorID == o.ErrorID));
                foreach (var item in notExist)
                {
                    AddError(item);
                }
                // 前回と比較して削除された
                var removed = LastError.Where(o => !newError.Any(s => s.PrinterID == o.PrinterID && s.ErrorID == o.ErrorID));
                foreach (var item in removed)
                {
                    RemoveError(item);
                    Log.OutputLog(LogLevel.DEBUG, "Removed:\tPrinterID={0}, ErrorID={1}", item.PrinterID, item.ErrorID);
                }
                // The snapshot is replaced only after both passes, so each pass compares against
                // the previous fetch.
                LastError = newError;
            }
        }

        /////////////////////////////////////////////////////////////
        // エラー初期化

        public void InitialErrorCheck()
        {
            lock (syncObject)
            {
                // Adds every fetched error without comparing to a snapshot; the result becomes the
                // baseline for later diffs.
                var newError = _errorHandler.Get(ErrorState.Replied, ErrorState.Occurred);
                foreach (var item in newError)
                {
                    AddError(item);
                }
                LastError = newError;
            }
        }

        /////////////////////////////////////////////////////////////
        // ユーザー操作のリプライ処理

        public void ReplyError(ErrorInfo error)
        {
            lock (syncObject)
            {
                // ButtonReply is nullable and read with Value, so it must be set first;
                // ReplyError(error, info) does that.
                _errorHandler.Reply(error.ButtonReply.Value, error.PrinterID, error.ErrorID);
                Log.OutputLog(LogLevel.DEBUG, "Reply: \tPrinterID={0}, ErrorID={1}, ButtonReply={2}", error.PrinterID, error.ErrorID, error.ButtonReply);
            }
        }

        public void RequestError(ErrorInfo error)
        {
            lock (syncObject)
            {
                // Sent through Request instead of Reply; this is the path used by the HoldMessage
                // action.
                _errorHandler.Request(error.ButtonReply.Value, error.PrinterID, error.ErrorID);
                Log.OutputLog(LogLevel.DEBUG, "Request:\tPrinterID={0}, ErrorID={1}, ButtonReply={2}", error.PrinterID, error.ErrorID, error.ButtonReply);
            }
        }

        /// <summary> 
        /// エラーの追加.
        /// </summary>
        /// <param name="error"></param>
        private void AddError(ErrorInfo error)
        {
            // The printer levels are grouped per printer; the third-party ink levels above them
            // only raise an ink alert and are never put into PrinterInfos.
            switch (error.ErrorLevel)
            {
                case ErrorLevel.Information:	//情報表示.
                case ErrorLevel.Attention:		//プリンタ続行可能なWarning.
                case ErrorLevel.Error:			//プリンタ停止するError
                case ErrorLevel.FatalError:		//致命的なエラー
                    AddNormalError(error);
                    break;
                case ErrorLevel.ThirdPartyInkError1:	//サードパーティインク
                case ErrorLevel.ThirdPartyInkError2:
                case ErrorLevel.ThirdPartyInkError3:
                case ErrorLevel.ThirdPartyInkAttention:
                    AddInkError(error);
                    break;
            }
        }

        /// <summary>
        /// プリンタ系エラーの追加.
        /// </summary>
        /// <param name="error"></param>
        public bool AddNormalError(ErrorInfo error)
        {
            // Errors are grouped by PrinterID; the first error for a printer creates its group,
            // taking the printer name from that error.
            var info = PrinterInfos.FirstOrDefault(o => o.PrinterID == error.PrinterID);
            if (info == null)
            {
                // Setting List in the initializer hooks its CollectionChanged, so the group's
                // PrinterErrorLevel follows later adds and removes.
                var newInfo = new PrinterErrorInfo()
                {
                    PrinterID = error.PrinterID,
                    PrinterName = error.PrinterName,
                    List = new ObservableCollection<ErrorInfo>()
                };
                PrinterInfos.Add(newInfo);
                info = newInfo;
            }
            // No duplicate check here; the diff in OnErrorUpdated only passes keys absent from the
            // last snapshot.
            info.List.Add(error);
            Log.OutputLog(LogLevel.DEBUG, "Add Error:\tPrinterID={0}, ErrorID={1}", error.PrinterID, error.ErrorID);

            OnErrorListChanged(new ErrorListChangedEventArgs(ErrorChangeType.Add));
            return true;
        }

        /// <summary>
        /// インク系エラーの追加.
        /// </summary>
        /// <param name="error"></param>
        public bool AddInkError(ErrorInfo error)
        {
            // Ink errors are never added to PrinterInfos, and nothing in this class withdraws the
            // alert when they are released.
            var app = App.Current as App;
            app.ShowInkAlert(error);
            return true;
        }
 
        /// <summary>
        /// エラーの削除.
        /// </summary>
        /// <param name="error"></param>
        public bool RemoveError(ErrorInfo error)
        {
            var info = PrinterInfos.FirstOrDefault(o => o.PrinterID == error.PrinterID);
            if (info == null)
            {
                return false;
            }
            // Within the printer's group the match is by ErrorID only; if either lookup fails the
            // method returns false and raises no event.
            var target = info.List.FirstOrDefault(o => o.ErrorID == error.ErrorID);
            if (target == null)
            {
                return false;
            }
            info.List.Remove(target);
            // An emptied group is dropped so the printer no longer appears in PrinterInfos.
            if (info.List.Count == 0)
            {
                PrinterInfos.Remove(info);
            }
            OnErrorListChanged(new ErrorListChangedEventArgs(ErrorChangeType.Remove));
            return true;
        }

        public bool ReplyError(ErrorInfo error, ButtonInfo info)
        {
            // The chosen button's code becomes the reply value sent by ReplyError or RequestError;
            // it is stored even when the action sends nothing, and the method returns true in
            // every case.
            error.ButtonReply = info.ButtonCode;
            switch (info.ReplyAction)
            {
                case ErrorReplyAction.Normal:
                    ReplyError(error);
                    break;
                case ErrorReplyAction.HoldMessage:
                    RequestError(error);
                    break;
            }
            return true;
        }

    }
}
