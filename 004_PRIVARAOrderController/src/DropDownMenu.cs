/*
 * Enumerates the four sides where a drop-down menu can appear, with implicit values 0 to 3.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PRIVARA.OrderController
{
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
