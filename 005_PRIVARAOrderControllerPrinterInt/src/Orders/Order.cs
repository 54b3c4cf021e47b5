/*
 * Holds one order for printing. The constructor marks the order and task IDs invalid using the
 * settings value and starts with no images. `Register` fills in the IDs, model name and print
 * setting, and builds one `Image` per database row, each sharing the same `OrderPrintSetting`.
 */
using System;
using System.Linq;

using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Properties;

namespace PRIVARA.OrderController.PrinterInterface.Orders {
    internal class Order {
        public Int64 OrderID { get; private set; }
        public Int64 TaskID { get; set; }
        public Image[] Images { get; private set; }
        public string PrinterModelName { get; private set; }
        public OrderPrintSetting OrderPrintSetting { get; private set; }

        public Order() {
            OrderID = Settings.Default.InvalidID;
            TaskID = Settings.Default.InvalidID;
            Images = new Image[0];
        }
        public void Register(Int64 in_orderID, Int64 in_taskID, OrderPrintSetting in_dbOrderPrintSetting, ImageInfo[] in_dbImages) {
            OrderID = in_orderID;
            TaskID = in_taskID;
            PrinterModelName = in_dbOrderPrintSetting.PrinterModelName;
            OrderPrintSetting = in_dbOrderPrintSetting;
            // A null image array becomes an empty array, so `Images` is never null.
            Images = (null != in_dbImages) ? in_dbImages.Select(i => new Image(OrderPrintSetting, i)).ToArray() : new Image[0];
        }
    }
}
