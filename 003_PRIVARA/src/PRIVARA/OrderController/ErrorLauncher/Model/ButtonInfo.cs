/*
 * Describes one reply button of an error dialog: its caption, code, reply action and whether Enter
 * selects it, each raising PropertyChanged through SetProperty only when the value changes.
 */
using System;
using BaseLibrary.Common;
using PRIVARA.OrderController.ErrorHandling;

namespace PRIVARA.OrderController.ErrorLauncher.Model
{
    public class ButtonInfo : BindableBase
    {
        // ボタン表示名
        String buttonCaption;
        public String ButtonCaption
        {
            get { return buttonCaption; }
            set { SetProperty(ref buttonCaption, value); }
        }
        // ボタン対応Code
        int buttonCode;
        public int ButtonCode
        {
            get { return buttonCode; }
            set { SetProperty(ref buttonCode, value); }
        }
        // リプライ時の動作
        ErrorReplyAction replyAction;
        /// <summary>
        /// Normal sends a reply, HoldMessage a request (retry); any other value sends nothing.
        /// </summary>
        public ErrorReplyAction ReplyAction
        {
            get { return replyAction; }
            set { SetProperty(ref replyAction, value); }
        }
        // デフォルト(Enter時の)ボタンか
        bool isDefault;
        public bool IsDefault
        {
            get { return isDefault; }
            set { SetProperty(ref isDefault, value); }
        }
    }
}
