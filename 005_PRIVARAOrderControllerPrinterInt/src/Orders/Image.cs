/*
 * Holds the print data for one image: its number, its target printer, its front-print settings,
 * and print parameters built by `PrintParameterFactory` from the order's print setting and the
 * image's database row. `UpdatePrinterID` records a move to another printer and sets a flag so the
 * change can be detected.
 */
using System;
using System.Windows;

using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Marshalling;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.Properties;

namespace PRIVARA.OrderController.PrinterInterface.Orders {
    internal class Image {
        public Int64 ImageNo { get; private set; }
        public Int64 PrinterID { get; private set; }
        public bool IsPrinterChanged { get; private set; }
        public FrontPrintInfo FrontPrint { get; private set; }
        public PrintParameter PrintParam { get; private set; }

        public Image(OrderPrintSetting in_dbOrderPrintSetting, ImageInfo in_dbImage) {
            ImageNo = in_dbImage.ImageNo;
            PrinterID = in_dbImage.PrinterID;
            FrontPrint = new FrontPrintInfo {
                IsEnabled = in_dbImage.FrontPrintEnabled,
                Format = in_dbImage.FrontPrintFormat,
                DateTime = in_dbImage.ImageDateTime
            };
            PrintParam = PrintParameterFactory.Create(in_dbOrderPrintSetting, in_dbImage);
        }

        /// <summary>
        /// Only a different ID sets `IsPrinterChanged`. Nothing here clears the flag, so it stays
        /// true even if the original ID is set back.
        /// </summary>
        public void UpdatePrinterID(Int64 in_printerID) {
            if (in_printerID != PrinterID) {
                PrinterID = in_printerID;
                IsPrinterChanged = true;
            }
        }

        /// <summary>
        /// Front-print values copied as-is from the image's database row.
        /// </summary>
        public struct FrontPrintInfo {
            public bool IsEnabled;
            public string Format;
            public DateTime DateTime;
        }
    }
}
