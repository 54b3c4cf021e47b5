/*
 * P/Invoke declarations for user32 functions that synthesize mouse input, move and read the
 * cursor, and read or change a window's screen rectangle. The nested structs mirror the Win32
 * layouts so they can be passed by reference or as out parameters. TwainView.RefreshWindow
 * combines GetWindowRect, SetWindowPos, GetCursorPos, SendInput and SetCursorPos from here.
 */
using System;

using System.Runtime.InteropServices;   // DllImport

namespace PRIVARA.OrderController
{
    class MouseAPI
    {
        #region ---------- SendInput ----------

        /// <summary>
        /// These are values for INPUT.type, which selects the member of the union at offset 4 that
        /// SendInput reads.
        /// </summary>
        internal const int INPUT_MOUSE = 0;
        internal const int INPUT_KEYBOARD = 1;
        internal const int INPUT_HARDWARE = 2;

        /// <summary>
        /// Mouse flags are bit masks combined with |. With MOUSEEVENTF_ABSOLUTE set, dx and dy are
        /// read as coordinates normalized to 0–65535 across the screen instead of relative moves.
        /// </summary>
        internal const int MOUSEEVENTF_MOVE = 0x0001;
        internal const int MOUSEEVENTF_ABSOLUTE = 0x8000;
        internal const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        internal const int MOUSEEVENTF_LEFTUP = 0x0004;
        internal const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        internal const int MOUSEEVENTF_RIGHTUP = 0x0010;
        internal const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        internal const int MOUSEEVENTF_MIDDLEUP = 0x0040;
        internal const int MOUSEEVENTF_WHEEL = 0x0800;
        internal const int WHEEL_DELTA = 120;

        internal const int KEYEVENTF_KEYDOWN = 0x0000;
        internal const int KEYEVENTF_KEYUP = 0x0002;
        internal const int KEYEVENTF_EXTENDEDKEY = 0x0001;

        internal const int VK_SHIFT = 0x10;

        /// <summary>
        /// cbsize must be the size of one INPUT. pInputs is the first of nInputs contiguous
        /// structs, so callers pass ref to element 0 of an array.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern void SendInput(int nInputs, ref INPUT pInputs, int cbsize);

        /// <summary>
        /// Explicit layout makes mi, ki and hi overlap at offset 4, like the C union; only the
        /// member matching type is meaningful.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct INPUT
        {
            [FieldOffset(0)]
            public int type;
            [FieldOffset(4)]
            public MOUSEINPUT mi;
            [FieldOffset(4)]
            public KEYBDINPUT ki;
            [FieldOffset(4)]
            public HARDWAREINPUT hi;
        }

        internal struct MOUSEINPUT
        {
            public int dx;
            public int dy;
            public int mouseData;
            public int dwFlags;
            public int time;
            public int dwExtraInfo;
        }
        internal struct KEYBDINPUT
        {
            public short wVk;
            public short wScan;
            public int dwFlags;
            public int time;
            public int dwExtraInfo;
        }
        internal struct HARDWAREINPUT
        {
            public int uMsg;
            public short wParamL;
            public short wParamH;
        }
        #endregion

        #region ---------- SetCursorPos ----------

        [DllImport("User32.dll")]
        internal static extern bool SetCursorPos(int X, int Y);
        #endregion

        #region ---------- GetCursorPos ----------

        /// <summary>
        /// Fills lpPoint with the pointer position in screen pixels; it is paired with SetCursorPos
        /// to put the pointer back after synthetic input.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool GetCursorPos(
            out POINT lpPoint
            );

        internal struct POINT
        {
            public int X, Y;

            public POINT(int x, int y)
            {
                this.X = x;
                this.Y = y; 
            }
        }
        #endregion

        #region ---------- SetWindowPos ----------

        /// <summary>
        /// These SetWindowPos flags are OR-ed together to keep the current Z order and show the
        /// window.
        /// </summary>
        internal const short SWP_NOZORDER = 0x0004;
        internal const int SWP_SHOWWINDOW = 0x0040;

        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowPos(
            IntPtr hWnd,                // WindowのWnd
            int hWndInsertAfter,
            int x,
            int Y,
            int cx,
            int cy,
            int wFlags
            );
        #endregion

        #region ---------- GetWindowRect ----------

        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Fills lpRect with the window's outer bounds in screen coordinates; right minus left and
        /// bottom minus top give its size.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int GetWindowRect(
            IntPtr hwnd,
            out RECT lpRect
            );
        #endregion

    }
}
