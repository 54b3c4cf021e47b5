/*
 * Before the window is shown, it copies its owner's window state, position and size, so it opens
 * exactly over the owner; a window without an owner keeps its own placement.
 */
using System.Windows;

namespace PRIVARA.OrderController
{
    //*****************************************
    //共通コントロール：オーナーウィンドウ配置
    //*****************************************
    /// <summary>
    /// オーナーウィンドウ配置クラス
    /// </summary>
    public class OwnerWindowPlacement : Window
    {
        /// <summary>
        /// ソースの初期設定
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized( System.EventArgs e )
        {
            base.OnSourceInitialized( e );

            if( null != Owner )
            {
                // The state is copied before the bounds.
                this.WindowState = Owner.WindowState;
                this.Left = Owner.Left;
                this.Top = Owner.Top;
                this.Width = Owner.Width;
                this.Height = Owner.Height;
            }
        }
    }
}
