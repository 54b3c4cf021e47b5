using System;
using System.Windows;
using System.Windows.Controls;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// コントロールボックス状態
    /// </summary>
    [Flags]
    public enum ControlBoxes
    {
        /// <summary>
        /// None is zero and so means no boxes; the others are single bits, so Maximize | Minimize
        /// combines to 0x3.
        /// </summary>
        None = 0,
        Maximize = 0x1,
        Minimize = 0x2,
        Control = 0x4,
    }

    /// <summary>
    /// ドロップダウンメニューの表示位置
    /// </summary>
    public enum DropDownMenuPlacementMode
    {
        Left,
        Right,
        Top,
        Bottom,
    }
}
