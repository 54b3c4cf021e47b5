/*
 * Window base class that restores the last saved width and height from the application settings,
 * centres the window in the working area of its screen, and saves the size again when the window
 * closes. Only the size is persisted, not the position. A zero in either saved dimension, such as
 * before the first save, leaves the window as the XAML defines it.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.ComponentModel;

namespace PRIVARA.OrderController
{
    public class SaveWindowPlacement : Window
    {
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            if (0 != Properties.Settings.Default.WindowWidth && 0 != Properties.Settings.Default.WindowHeight)
            {
                // The current bounds pick the screen; GetWorkingArea returns the working area of
                // the screen that holds the largest part of this rectangle, which excludes the
                // taskbar.
                System.Drawing.Rectangle targetBounds = new System.Drawing.Rectangle((int)this.Left, (int)this.Top, (int)this.Width, (int)this.Height);
                var workingArea = System.Windows.Forms.Screen.GetWorkingArea(targetBounds);
                System.Windows.Forms.Screen.GetBounds(targetBounds);
                // Centring uses the saved size: a working area at 0,0 of 1920 by 1040 and a saved
                // 800 by 600 give Left 560 and Top 220.
                this.Left = workingArea.Left + (workingArea.Width - Properties.Settings.Default.WindowWidth) / 2;
                this.Top = workingArea.Top + (workingArea.Height - Properties.Settings.Default.WindowHeight) / 2;

                this.Width = Properties.Settings.Default.WindowWidth;
                this.Height = Properties.Settings.Default.WindowHeight;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            //本来は保存やめたいけど、SizeMode="CenterScreen"が機能してないので行かざるを得ず。
            Properties.Settings.Default.WindowWidth = this.Width;
            Properties.Settings.Default.WindowHeight = this.Height;
            // Writes the size to the user settings store, so the next window built on this class
            // opens at the same size.
            Properties.Settings.Default.Save();
        }
    }
}
