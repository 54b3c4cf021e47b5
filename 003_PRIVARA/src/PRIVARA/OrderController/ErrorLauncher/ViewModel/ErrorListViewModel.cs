/*
 * Keeps one printer's error list and a selected error, and rebuilds the reply buttons whenever the
 * selection changes. The constructor subscribes to the list, so a newly added error becomes
 * selected. A removed selected error falls back to the newest remaining one. Reply forwards the
 * selected error and the pressed button to the ErrorController.
 */
using System.Collections.Generic;
using System.Linq;
using BaseLibrary.Common;
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.ErrorLauncher.Common;
using PRIVARA.OrderController.ErrorLauncher.Model;

namespace PRIVARA.OrderController.ErrorLauncher.ViewModel
{
    /// <summary>
    /// One printer's errors: the selected error and the reply buttons it offers.
    /// </summary>
    public class ErrorListViewModel : BindableBase
    {
        ErrorController model;
        PrinterErrorInfo info;
        ErrorInfo selectedError;
        IEnumerable<ButtonInfo> buttons;

        public ErrorListViewModel(ErrorController in_model, PrinterErrorInfo in_info)
        {
            model = in_model;
            info = in_info;
            info.List.CollectionChanged += List_CollectionChanged;
            // Starts on the newest error, or with no buttons when the list is empty.
            SelectedError = info.List.LastOrDefault();
        }

        public PrinterErrorInfo Info
        {
            get { return info; }
        }

        public ErrorInfo SelectedError
        {
            get { return selectedError; }
            set
            {
                // Null falls back to the newest error of the printer, as SelectedList does.
                ErrorInfo error = value ?? info.List.LastOrDefault();
                SetProperty(ref selectedError, error);
                if (error != null)
                {
                    // ボタン表示名, リプライ時の動作, 対応Code
                    var list = error.Button.Zip(error.ButtonReplyAction, error.ButtonReplyCode,
                        (caption, action, code) => new ButtonInfo { ButtonCaption = caption, ReplyAction = action, ButtonCode = code }).ToList();
                    // ElementAtOrDefault gives null when ButtonFocus is out of range, so then no
                    // button becomes the default; e.g. ButtonFocus 2 with two buttons marks none.
                    var focus = list.ElementAtOrDefault(error.ButtonFocus);
                    if (focus != null)
                    {
                        focus.IsDefault = true;
                    }
                    Buttons = list;
                }
                else
                {
                    Buttons = null;
                }
            }
        }

        public IEnumerable<ButtonInfo> Buttons
        {
            get { return buttons; }
            private set { SetProperty(ref buttons, value); }
        }

        // ボタン押下: 選択中のエラーにリプライする
        public bool Reply(ButtonInfo in_button)
        {
            return model.ReplyError(SelectedError, in_button);
        }

        void List_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Only the first new item is taken; it becomes the selection and its buttons
                // replace the old ones.
                SelectedError = (ErrorInfo)e.NewItems[0];
            }
            else if (!info.List.Contains(SelectedError))
            {
                // Setting null picks the list's last error, or clears the buttons if the list is
                // empty.
                SelectedError = null;
            }
        }
    }
}
