using System;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// コントロールボックス状態 (CaptionBoxesHelper). The one definition: OrderController (004),
    /// whose DropDownMenu.cs declares the same enum, references this program.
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
