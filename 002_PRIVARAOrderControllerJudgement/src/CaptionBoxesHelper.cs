/*
 * Shows or hides a window's minimize box, maximize box and system menu by editing its Win32 style
 * bits through an attached property. Setting ControlBoxes on a Window raises controlBoxesChanged.
 * That handler applies the value at once, or waits for Loaded if the window is not loaded yet.
 * updateStyleOfWindow reads the style word, updateFlags sets or clears each of the three bits, and
 * the word is written back only when it changed. Targets that are not a Window are ignored.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace PRIVARA.OrderController.Judgement
{
    public static class CaptionBoxesHelper
    {
        #region public methods
        public static void SetControlBoxes(DependencyObject dp, ControlBoxes value)
        {
            dp.SetValue(ControlBoxesProperty, value);
        }

        public static ControlBoxes GetControlBoxes(DependencyObject dp)
        {
            return (ControlBoxes)dp.GetValue(ControlBoxesProperty);
        }
        #endregion

        #region private methods
        private static void controlBoxesChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            Window window = o as Window;
            if (window == null) return;

            ControlBoxes cb = (ControlBoxes)e.NewValue;

            // Deferring to Loaded means the window is connected to a presentation source, so
            // updateStyleOfWindow can get an HwndSource and its handle. Each change made before
            // loading adds its own handler, and each handler applies the value it captured.
            if (!window.IsLoaded)
            {
                window.Loaded += (sender, ea) =>
                {
                    updateStyleOfWindow(cb, window);
                };
            }
            else
            {
                updateStyleOfWindow(cb, window);
            }
        }

        private static void updateStyleOfWindow(ControlBoxes cb, Window window)
        {
            HwndSource source = (HwndSource)PresentationSource.FromVisual(window);
            IntPtr handle = source.Handle;
            // Starts from the current style word so that bits other than the three handled here
            // are kept as they are.
            uint long1 = GetWindowLong(handle, GWL_STYLE);
            uint long2 = updateFlags(cb, long1);
            // Writes the style only when a bit actually changed.
            if (long1 != long2)
            {
                SetWindowLong(handle, GWL_STYLE, long2);
            }
        }

        /// <summary>
        /// Each of the three bits is set if its ControlBoxes member is present and cleared
        /// otherwise. For example, cb holding only Minimize turns WS_MINIMIZEBOX on and turns
        /// WS_MAXIMIZEBOX and WS_SYSMENU off.
        /// </summary>
        private static uint updateFlags(ControlBoxes cb, uint flags)
        {
            if (cb.HasFlag(ControlBoxes.Minimize))
            {
                flags |= WS_MINIMIZEBOX;
            }
            else
            {
                flags &= ~WS_MINIMIZEBOX;
            }
            if (cb.HasFlag(ControlBoxes.Maximize))
            {
                flags |= WS_MAXIMIZEBOX;
            }
            else
            {
                flags &= ~WS_MAXIMIZEBOX;
            }
            if (cb.HasFlag(ControlBoxes.Control))
            {
                flags |= WS_SYSMENU;
            }
            else
            {
                flags &= ~WS_SYSMENU;
            }
            return flags;
        }
        #endregion

        #region private methods for P / Invoke
        [DllImport("user32", EntryPoint = "GetWindowLong")]
        private static extern uint GetWindowLong(IntPtr hWnd, int index);
 
        [DllImport("user32", EntryPoint = "SetWindowLong")]
        private static extern uint SetWindowLong(IntPtr hWnd, int index, uint dwLong);

        private const uint WS_SYSMENU = 0x00080000;
        private const uint WS_MINIMIZEBOX = 0x00020000;
        private const uint WS_MAXIMIZEBOX = 0x00010000;
        private const int GWL_STYLE = -16;
        #endregion

        #region public attached property
        /// <summary>
        /// The default is None, and the change callback runs only when the value changes, so a
        /// Window that never sets the property keeps its style.
        /// </summary>
        public static readonly DependencyProperty ControlBoxesProperty =
        DependencyProperty.RegisterAttached("ControlBoxes", typeof(ControlBoxes),
            typeof(CaptionBoxesHelper), new PropertyMetadata(ControlBoxes.None, controlBoxesChanged));
        #endregion
    }
}
