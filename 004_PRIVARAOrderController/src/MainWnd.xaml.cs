/*
 * Translates the main window's order status filter into the pair of order status and optional
 * sub-status used as the spooler's query condition. The single extension method is a pure switch
 * with no shared state, so it can be called at any time and in any order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using PRIVARA.OrderController.DB;
using static PRIVARA.OrderController.DB.DBValue;

namespace PRIVARA.OrderController {
    internal static class MainWndOrderStatusExtensions {
        /// <summary>スプーラーの取得条件取得</summary>
        public static Tuple<OrderStat?, OrderSubStat?> GetOrderStat(this MainWndOrderStatus in_wndStatus) {
            // Statuses that have no sub-state return null as the second item, meaning no
            // sub-status is paired with the main status.
            switch (in_wndStatus) {
                case MainWndOrderStatus.None:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.None, null);
                case MainWndOrderStatus.Registration:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Registration, null);
                case MainWndOrderStatus.Hold:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Hold, null);
                case MainWndOrderStatus.Processing:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, null);
                case MainWndOrderStatus.WaitingPrinter:
                    // Waiting for the printer, spooling, printing, the suspend and resume family,
                    // and information are all sub-states of Processing. For example, Spooling
                    // yields (Processing, Spooling), while plain Processing yields (Processing,
                    // null), so only the second item tells them apart.
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.WaitingPrinter);
                case MainWndOrderStatus.Spooling:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Spooling);
                case MainWndOrderStatus.Printing:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Printing);
                case MainWndOrderStatus.Error:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Error, null);
                case MainWndOrderStatus.Suspend:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Suspend);
                case MainWndOrderStatus.Suspending:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Suspending);
                case MainWndOrderStatus.Suspended:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Suspended);
                case MainWndOrderStatus.Resume:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Resume);
                case MainWndOrderStatus.Information:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Processing, OrderSubStat.Information);
                // Any value not listed above, such as an integer cast to the enum, yields (null,
                // null) instead of throwing.
                default:
                    return Tuple.Create<OrderStat?, OrderSubStat?> (null, null);
            }
        }
    }
}
