using System;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// コントロールボックス状態 (CaptionBoxesHelper). Moved here from OrderController's (004)
    /// DropDownMenu.cs, so that both programs use it: 004 references this one.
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
}
