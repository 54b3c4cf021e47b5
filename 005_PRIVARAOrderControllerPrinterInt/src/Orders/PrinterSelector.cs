/*
 * Assigns printers to an order's images. Select collects system info for every registered printer
 * of the order's model that answers, and derives selection flags from the first such printer and
 * the order's print setting. It then asks PrinterSelectLogics for a printer per image and writes
 * each choice to the images and, through the shared static adapter, to the database. Results are 0
 * when done or stopped, -1 when no printer is connected or found, and -100 on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PRIVARA.OrderController.PrinterInterface.Orders
{
    using PRIVARA.OrderController.Logging;
    using PRIVARA.OrderController.PrinterInterface.DB;
    using PRIVARA.OrderController.PrinterInterface.Printers;
    
    
    internal class PrinterSelector
    {

        /// <summary>
        /// Values are bit flags combined with | and tested with HasFlag.
        /// </summary>
        [Flags()]
        public enum AutoTypes
        {
            
            Default = 0,
            
            UpdateEachImage = 16,
            
            CheckNearestSetting = 256,
            
            CheckNoRotation = 512,
        }

        /// <summary>
        /// The loop stops at the first image whose chosen printer is not in_printerID. That image
        /// and all later ones are left as they were, and the result is still 0.
        /// </summary>
        public static int Select(long in_printerID, Order io_Order)
        {
            try
            {
                var sysInfos = GetRegisteredSystemInfos(io_Order.PrinterModelName);
                if ((0 < sysInfos.Length) == false)
                {
                    Log.OutputLog(LogLevel.Normal, "+ Printer is not connected.");
                    return -1;
                }

                // The features are read from the first printer only, and they apply to every
                // image.
                var autoType = GetAutoType(sysInfos.First().Printer.Features, io_Order.OrderPrintSetting);
                foreach (var image in io_Order.Images)
                {
                    var printerID = GetPrinterID(io_Order.OrderID, image, sysInfos, autoType);
                    if ((printerID.HasValue == false))
                    {
                        Log.OutputLog(LogLevel.Normal, "+ Printer is not found.");
                        return -1;
                    }
                    if (printerID.Value != in_printerID)
                    {
                        break;
                    }

                    // With UpdateEachImage, each image is saved on its own, one database call per
                    // image.
                    if (autoType.HasFlag(AutoTypes.UpdateEachImage))
                    {
                        image.UpdatePrinterID(printerID.Value);
                        _DB.UpdatePrinterID(io_Order.OrderID, image.ImageNo, printerID.Value);
                        Log.OutputLog(LogLevel.Normal, "+ Printer is selected.<{0}-{1}>[{2}]", io_Order.OrderID, image.ImageNo, image.PrinterID);
                    }
                    else
                    {
                        // Otherwise the first image's choice is copied to all images. The database
                        // is updated once, with -1 given in place of an image number, and the loop
                        // ends.
                        foreach (var p in io_Order.Images)
                        {
                            p.UpdatePrinterID(printerID.Value);
                        }
                        _DB.UpdatePrinterID(io_Order.OrderID, -1, printerID.Value);
                        Log.OutputLog(LogLevel.Normal, "+ Printer is selected.<{0}>[{1}]", io_Order.OrderID, image.PrinterID);
                        break;
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Log.OutputLog(LogLevel.Error, e);
                return -100;
            }
        }

        #region configuration

        /// <summary>
        /// This adapter is shared by Select and GetRegisteredSystemInfos.
        /// </summary>
        private static DBAccessAdapter _DB = new DBAccessAdapter("");

        #endregion

        /// <summary>
        /// Printers whose GetPrinterSystemInfo returns nonzero are skipped. An empty array
        /// therefore means no printer of that model answered.
        /// </summary>
        private static Printer.PrinterSystemInfo[] GetRegisteredSystemInfos(string in_modelName)
        {
            var IDs = _DB.GetPrinterInfos().Where(i => i.PrinterModelName == in_modelName).Select(i => i.PrinterID);

            var sysInfos = new List<Printer.PrinterSystemInfo>();
            foreach (var id in IDs)
            {
                Printer.PrinterSystemInfo sysInfo = default(Printer.PrinterSystemInfo);
                int result = PrinterAccessor.GetPrinterSystemInfo(id, out sysInfo);
                if (result != 0)
                {
                    continue;
                }

                sysInfos.Add(sysInfo);
            }

            return sysInfos.ToArray();
        }

        /// <summary>
        /// PaperUndetectable enables the nearest-setting fallback tiers, and disabled auto rotation
        /// adds CheckNoRotation. UpdateEachImage is not set here, so with these flags Select
        /// applies the first image's printer to the whole order.
        /// </summary>
        private static AutoTypes GetAutoType(Printer.Features in_printerFeatures, OrderPrintSetting in_printSetting)
        {
            var type = AutoTypes.Default;

            if (in_printerFeatures.HasFlag(Printer.Features.PaperUndetectable))
            {
                type |= AutoTypes.CheckNearestSetting;
            }

            if (in_printSetting.AutoRotationEnabled == false)
            {
                type |= AutoTypes.CheckNoRotation;
            }

            return type;
        }

        private static long? GetPrinterID(long in_orderID, Image in_Image, Printer.PrinterSystemInfo[] in_sysInfos, AutoTypes in_autoType)
        {
            return PrinterSelectLogics.LoadBalance(in_orderID, in_Image, in_sysInfos, in_autoType);
        }
    }
}
