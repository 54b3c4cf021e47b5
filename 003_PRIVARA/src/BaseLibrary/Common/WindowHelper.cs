/*
 * Strips a WPF window's system menu and blocks Alt+F4 so the user cannot close it from the title
 * bar or keyboard. RemoveSystemMenu clears WS_SYSMENU in the window style, which removes the
 * caption icon and buttons, then hooks the window's message processing. The window must already
 * have a handle, since WindowInteropHelper returns zero before it exists and the hook cannot be
 * added.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace BaseLibrary.Common
{
    internal static class WindowHelper
    {
        const int GWL_STYLE       = -16;
        const int WS_SYSMENU      = 0x00080000;
        const int WM_SYSKEYDOWN   = 0x0104;
        const int VK_F4           = 0x0073;

        [DllImport("user32.dll")]
        static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter,
            int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hwnd, uint msg,
            IntPtr wParam, IntPtr lParam);

        // ウィンドウのメニューを非表示にする
        public static void RemoveSystemMenu(Window window)
        {
            var hWnd = new WindowInteropHelper(window).Handle;
            //WS_SYSMENUスタイルを除去する
            var style = GetWindowLong(hWnd, GWL_STYLE);
            // Clearing only this bit keeps every other style flag.
            style &= ~WS_SYSMENU;
            SetWindowLong(hWnd, GWL_STYLE, style);

            // F4無効化
            var source = HwndSource.FromHwnd(hWnd);
            source.AddHook(WndProc);
        }

        static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Alt+F4 arrives as WM_SYSKEYDOWN with wParam VK_F4; marking it handled stops the
            // default processing that would close the window, while other keys pass through.
            if (msg == WM_SYSKEYDOWN)
            {
                if (wParam.ToInt32() == VK_F4)
                {
                    handled = true; // F4をキャンセル
                }
            }
            return IntPtr.Zero;
        }
    }
}
