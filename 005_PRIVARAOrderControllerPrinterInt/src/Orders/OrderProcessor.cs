/*
 * Moves print orders through their database statuses as printers report back, and drives each
 * round of printing. Progress and StateChange are static callbacks that turn page and task events
 * and printer state changes into database writes; StateChange also raises UpdatePrinterStateProc
 * on a worker task. ProcessOrder first applies pending cancel or suspend requests. ProcessImage
 * then builds one Order per printer in parallel and hands it to Print, which selects the printer
 * and begins, prints and ends the order through OrderPrintOperations. All members share one static
 * DBAccessAdapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.Properties;
using static PRIVARA.OrderController.DB.DBValue;
using PRIVARA.OrderController.Logging;

namespace PRIVARA.OrderController.PrinterInterface.Orders
{
    internal class OrderProcessor
    {
        /// <summary>
        /// One adapter is shared by the static callbacks and by every instance, and ProcessImage
        /// uses it from several Parallel.ForEach threads at once.
        /// </summary>
        private static readonly DBAccessAdapter _DB = new DBAccessAdapter("");

        /// <summary>
        /// Raised with the printer ID after StateChange has written that printer's new status.
        /// </summary>
        public static event Action<long> UpdatePrinterStateProc;

        /// <summary>
        /// The event carries no order data, so the order and image numbers are looked up by
        /// printer, task and page ID. Any exception, including a failed lookup, is logged and
        /// swallowed, so the printer callback never sees it.
        /// </summary>
        public static void Progress(long in_printerID, long in_taskID, long in_pageID, PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress in_Progress)
        {
            try
            {
                var imageInfo = _DB.GetImageInfo(in_printerID, in_taskID, in_pageID);
                long orderid = imageInfo.OrderID;
                long imageid = imageInfo.ImageNo;
                Log.OutputLog(LogLevel.Debug, "--> Progress[{0}-{1}-{2}] <{3}-{4}> \"{5}\"",
                        in_printerID, in_taskID, in_pageID, orderid, imageid, in_Progress);

                switch (in_Progress)
                {
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.SentPage:
                        // Only a page sent while the order is Spooling moves it to Printing.
                        // Other sub statuses are left as they are.
                        var suborder = _DB.GetOrderStatus(orderid).Item2;
                        if ((suborder == OrderSubStat.Spooling) && suborder.HasValue)
                        {
                            _DB.UpdateOrderSubStatus(orderid, OrderSubStat.Printing);
                        }
                        break;
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.PrintedRepeatPage:
                        // A repeated page raises the printed count instead of changing the image
                        // status.
                        _DB.CountUpPrintedNum(orderid, imageid);
                        break;
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.PrintedPage:
                        _DB.UpdateImageStatus(orderid, imageid, ImageStat.Printed);
                        break;
                    // AbortPage marks the order Error, and that turns the order Error instead
                    // of Printed when its task ends.
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.AbortPage:
                        _DB.UpdateImageStatus(orderid, imageid, ImageStat.Error);
                        _DB.UpdateOrderSubStatus(orderid, OrderSubStat.Error);
                        break;
                    // The four task-ending events share one path. A completed order is finalised.
                    // Otherwise only Canceled and Suspended change anything, and PrintedTask or
                    // AbortTask on an unfinished order leave it as it is.
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.PrintedTask:
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.CanceledTask:
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.AbortTask:
                    case PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.SuspendedTask:
                        if (_DB.IsOrderCompleted(orderid))
                        {
                            var stat = _DB.GetOrderStatus(orderid);
                            // The sub status is read before CompleteImages runs, so an earlier
                            // Error still decides between Error and Printed.
                            if (stat.Item2 == OrderSubStat.Error)
                            {
                                _DB.UpdateOrderStatus(orderid, OrderStat.Error);
                            }
                            else
                            {
                                _DB.UpdateOrderStatus(orderid, OrderStat.Printed);
                            }
                            GC.Collect();
                            // CompleteImages runs only after the final order status has been
                            // written.
                            _DB.CompleteImages(orderid);
                            // stat was read before the update, so this line logs the status and
                            // sub status the order had before it completed.
                            Log.OutputLog(LogLevel.Info, "Order({0}) is completed.[{1}({2})]",
                                orderid, stat.Item1, stat.Item2);
                        }
                        else if(in_Progress == PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.CanceledTask)
                        {
                            _DB.UpdateOrderStatus(orderid, OrderStat.Canceled);
                        }
                        else if (in_Progress == PRIVARA.OrderController.PrinterInterface.Printers.Printer.Progress.SuspendedTask)
                        {
                            // RevertToReady is given this printer and task, and the sub status
                            // becomes Suspended only after it returns.
                            _DB.RevertToReady(orderid, in_printerID, in_taskID);
                            _DB.UpdateOrderSubStatus(orderid, OrderSubStat.Suspended);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// The new state is stored as its integer value. Listeners run on a thread-pool task so a
        /// handler does not hold up the printer's callback. An exception thrown inside that task
        /// stays in the task and is not caught by this try block.
        /// </summary>
        public static void StateChange(long in_printerID, PRIVARA.OrderController.PrinterInterface.Printers.Printer.Status in_newState, PRIVARA.OrderController.PrinterInterface.Printers.Printer.Status in_oldState)
        {
            try
            {
                Log.OutputLog(LogLevel.Debug, "--> StateChange[{0}] \"{1}\"->\"{2}\"", in_printerID, in_oldState, in_newState);
                _DB.UpdatePrinterStatus(in_printerID, (int)in_newState);

                if (null != UpdatePrinterStateProc)
                {
                    Task.Factory.StartNew(() =>
                        {
                            UpdatePrinterStateProc(in_printerID);
                        });
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// 画像処理を継続するか(外部からの削除命令で継続の判断が変わる)
        /// </summary>
        public bool IsContinueImageProcessing { private set; get; }

        /// <summary>
        /// 注文処理を開始する
        /// </summary>
        public void ProcessOrder()
        {
            // Cancel requests take priority: while any handled order is Canceled, suspend requests
            // wait for a later call. Both queries are deferred LINQ over the same array, so
            // Count() and the later loop each enumerate it.
            HandledOrderInfo[] orders = _DB.GetHandledOrders();
            var cancel_orders = orders.Where(i => i.OrderStatus == (long)OrderStat.Canceled);
            // Selects Processing orders whose sub status is Suspend, which is a different member
            // from the Suspended that Progress writes.
            var suspend_orders = orders.Where(i => i.OrderStatus == (long)OrderStat.Processing && i.OrderSubStatus == (long)OrderSubStat.Suspend);

            if (cancel_orders.Count() != 0)
            {
                Cancel(cancel_orders);
            }
            else if (suspend_orders.Count() != 0)
            {
                Suspend(suspend_orders);
            }

            // Set whether or not anything was canceled or suspended.
            IsContinueImageProcessing = true;
        }
        /// <summary>
        /// Each order gets its own OrderHandleOperations, and the orders are handled one after
        /// another.
        /// </summary>
        private void Cancel(IEnumerable<HandledOrderInfo> in_canceledOrders)
        {
            foreach (var order in in_canceledOrders)
            {
                var ordOperations = new OrderHandleOperations(order.OrderID);
                ordOperations.CancelOrder();
            }
        }
        private void Suspend(IEnumerable<HandledOrderInfo> in_suspendedOrders)
        {
            foreach (var order in in_suspendedOrders)
            {
                var ordOperations = new OrderHandleOperations(order.OrderID);
                ordOperations.SuspendOrder();
            }
        }

        /// <summary>
        /// 画像処理を開始する
        /// </summary>
        public void ProcessImage()
        {
            // Cleared before the loop. Any Print call that receives an order with a valid ID sets
            // it back to true, so it stays false only when no printer got an order.
            IsContinueImageProcessing = false;
            PrinterInfo[] printers = _DB.GetPrinterInfos();
            // Printers run concurrently, each with its own Order and OrderPrintOperations. Only
            // the shared adapter and this property are touched by all of them.
            Parallel.ForEach(printers, i =>
            {
                var order = CreateOrder(i.PrinterID, i.OrderID, i.TaskID);
                Print(i.PrinterID, order);
            });
        }
        private void Print(long in_printerID, Order in_order)
        {
            // An OrderID equal to InvalidID means there is nothing for this printer, so only a log
            // line is written.
            if(Settings.Default.InvalidID == in_order.OrderID)
            {
                Log.OutputLog(LogLevel.Info, "Order is requested.[{0}]", in_printerID);
                return;
            }
            IsContinueImageProcessing = true;
            var pntOperations = new OrderPrintOperations(in_printerID, in_order);

            if (0 < in_order.Images.Length)
            {
                // Only the first image's printer is compared. SelectPrinter is skipped when the
                // printer ID is 1.
                if (in_order.Images[0].PrinterID != in_printerID &&
                        1 != in_printerID)
                {
                    pntOperations.SelectPrinter();
                }

                if (in_order.Images[0].PrinterID == in_printerID)
                {
                    // An order without a task gets BeginOrder. The next check is a separate if,
                    // not an else, so it reads TaskID again after BeginOrder has run.
                    if (in_order.TaskID == Settings.Default.InvalidID)
                    {
                        pntOperations.BeginOrder();
                    }
                    if (in_order.TaskID != Settings.Default.InvalidID)
                    {
                        pntOperations.PrintOrder();
                    }
                }
            }

            // EndOrder runs whenever the order holds a valid task ID, even when it has no images.
            if (in_order.TaskID != Settings.Default.InvalidID)
            {
                pntOperations.EndOrder();
            }
        }
        /// <summary>
        /// 処理用のOrderを作成する
        /// </summary>
        private Order CreateOrder(long in_printerID, long? in_processingOrderID, long? in_processingTaskID)
        {
            // Whichever path runs, the log below reads newOrder.Images.Length, so every path must
            // return an Order whose Images is set.
            Order newOrder = null;
            if (null == in_processingOrderID && null == in_processingOrderID)
            { // 新規注文
                newOrder = CreateNewOrder(in_printerID);
            }
            else if (OrderCreatable(in_processingOrderID.Value))
            { // 未処理の注文
                // A processing order keeps the task ID the printer already reports.
                newOrder = CreateProcessingOrder(in_printerID, in_processingOrderID.Value, in_processingTaskID.Value);
            }
            else
            { // nullオブジェクト
                newOrder = new Order();
            }
            Log.OutputLog(LogLevel.Info, "Register.[{0}] OrderID={1}, TaskID={2}, Images={3}",
                in_printerID, newOrder.OrderID, newOrder.TaskID, newOrder.Images.Length);

            return newOrder;
        }
        private bool OrderCreatable(long in_processingOrderID)
        {
            // Printed and Error (finished) orders count as creatable without asking the DB.
            // Every other status is decided by IsOrderProcessable.
            var status = _DB.GetOrderStatus(in_processingOrderID);
            switch (status.Item1)
            {
                case OrderStat.Printed:
                case OrderStat.Error:
                    return true;
                default:
                    return _DB.IsOrderProcessable(in_processingOrderID);
            }
        }
        /// <summary>
        /// The order ID comes from GetProcessableOrder for this printer, and the task ID starts as
        /// InvalidID. If the first image belongs to this printer, Print therefore calls BeginOrder
        /// for it.
        /// </summary>
        private Order CreateNewOrder(long in_printerID)
        {
            long orderID = _DB.GetProcessableOrder(in_printerID);
            long taskID = Settings.Default.InvalidID;
            var printSetting = _DB.GetOrderPrintSetting(orderID);
            var images = _DB.GetPrintableImages(orderID, in_printerID);

            Order newOrder = new Order();
            newOrder.Register(orderID, taskID, printSetting, images);

            return newOrder;
        }

        private Order CreateProcessingOrder(long in_printerID, long in_processingOrderID, long in_processingTaskID)
        {
            // A print setting held in memory by OrderOperations takes precedence. The database
            // setting is read only when no setting is held.
            var setting = OrderOperations.GetMemoryPrintSetting(in_processingOrderID);
            if (null == setting)
            {
                setting = _DB.GetOrderPrintSetting(in_processingOrderID);
            }
            var images = _DB.GetPrintableImages(in_processingOrderID, in_printerID);

            Order newOrder = new Order();
            newOrder.Register(in_processingOrderID, in_processingTaskID, setting.Value, images);

            return newOrder;
        }
    }
}
