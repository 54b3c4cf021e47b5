/*
 * Base window that reuses the size saved in application settings and stores its size when it
 * closes. OnSourceInitialized applies the saved width and height and centres the window in the
 * working area of the screen under its initial rectangle. OnClosing writes Width and Height back
 * and saves the settings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace PRIVARA.OrderController.Judgement
{
    public class SaveWindowPlacement : Window
    {
        #region protected methods
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // 起動時はウィンドウサイズを前回保存したサイズにし、画面中央に配置する
            if (0 != Properties.Settings.Default.WindowWidth
                && 0 != Properties.Settings.Default.WindowHeight)
            {
                // Runs only when both saved dimensions are non-zero; the window's current
                // rectangle decides which screen's working area is used.
                System.Drawing.Rectangle rectWindow = new System.Drawing.Rectangle((int)this.Left, (int)this.Top, (int)this.Width, (int)this.Height);
                System.Drawing.Rectangle rectScreen = System.Windows.Forms.Screen.GetWorkingArea(rectWindow);
                System.Drawing.Rectangle rectBounds = System.Windows.Forms.Screen.GetBounds(rectWindow);

                // For example, a working area 1920 wide starting at 0 with a saved width of 1200
                // gives Left = 360.
                this.Left = rectScreen.Left + (rectScreen.Width - Properties.Settings.Default.WindowWidth) / 2;
                this.Top = rectScreen.Top + (rectScreen.Height - Properties.Settings.Default.WindowHeight) / 2;
                this.Width = Properties.Settings.Default.WindowWidth;
                this.Height = Properties.Settings.Default.WindowHeight;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // The size is saved even if a Closing handler cancelled the close.
            Properties.Settings.Default.WindowWidth = this.Width;
            Properties.Settings.Default.WindowHeight = this.Height;

            Properties.Settings.Default.Save();
        }
        #endregion
    }
}
