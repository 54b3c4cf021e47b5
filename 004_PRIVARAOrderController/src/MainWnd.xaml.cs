using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DBAccessor;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.DBValue;
using PRIVARA.OrderController.DB.RTupleDef;

namespace PRIVARA.OrderController {
    internal static class MainWndOrderStatusExtensions {
        /// <summary>スプーラーの取得条件取得</summary>
        public static Tuple<OrderStat?, OrderSubStat?> GetOrderStat(this MainWndOrderStatus in_wndStatus) {
            // Each screen state maps to a stored order status plus an optional sub-status; a null
            // sub-status leaves the spooler query unfiltered by sub-status.
            switch (in_wndStatus) {
                case MainWndOrderStatus.None:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Inputing, null);
                case MainWndOrderStatus.Registration:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Waiting, null);
                case MainWndOrderStatus.Hold:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Hold, null);
                case MainWndOrderStatus.Processing:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, null);
                case MainWndOrderStatus.WaitingPrinter:
                    // Waiting for a printer, spooling, printing and the pause/resume states all
                    // share Operational and differ only in sub-status, so the second item is what
                    // tells them apart.
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.WaitingPrepare);
                case MainWndOrderStatus.Spooling:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.Preparing);
                case MainWndOrderStatus.Printing:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.Printing);
                case MainWndOrderStatus.Error:
                    // Errors are looked up by status alone, so every sub-status of a failed order
                    // matches.
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Failed, null);
                case MainWndOrderStatus.Suspend:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.PauseRequest);
                case MainWndOrderStatus.Suspending:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.Pausing);
                case MainWndOrderStatus.Suspended:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.Paused);
                case MainWndOrderStatus.Resume:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.Resuming);
                case MainWndOrderStatus.Information:
                    return Tuple.Create<OrderStat?, OrderSubStat?>(OrderStat.Operational, OrderSubStat.Other);
                default:
                    // An unmapped screen state yields two nulls, leaving both conditions open; a
                    // value added to the enum must be given a case here.
                    return Tuple.Create<OrderStat?, OrderSubStat?> (null, null);
            }
        }
    }
}
