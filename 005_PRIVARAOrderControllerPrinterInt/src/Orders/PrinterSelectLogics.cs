/*
 * Picks one printer for one image. GetTargetPrinterIDs narrows the given printers to candidate IDs
 * through a series of ever looser paper matches. LoadBalance then ranks those candidates by a
 * status weighting, and after that by how many jobs each already holds. It returns null when no
 * candidate remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace PRIVARA.OrderController.PrinterInterface.Orders
{
    using PRIVARA.OrderController.Logging;
    using PRIVARA.OrderController.PrinterInterface.DB;
    using PRIVARA.OrderController.PrinterInterface.Printers;
    using PRIVARA.OrderController.PrinterInterface.Utilities;


    internal static class PrinterSelectLogics
    {
        /// <summary>
        /// Returns a single candidate without any database access. With several candidates,
        /// LoadBalance sorts by weighting before load. For example, a Ready printer with Total=5
        /// beats a Printing printer with Total=0, because weighting 0 &lt; 1 decides first.
        /// </summary>
        public static long? LoadBalance(long in_orderID, Image in_Image, Printer.PrinterSystemInfo[] in_sysInfos, PrinterSelector.AutoTypes in_autoType)
        {
            long[] IDs = GetTargetPrinterIDs(in_Image, in_sysInfos, in_autoType);

            if ((IDs == null) || (IDs.Length == 0))
            {
                return null;
            }

            if (IDs.Length == 1)
            {
                return IDs[0];
            }

            var dbPath = new DBAccessAdapter("");
            var dictionary = new Dictionary<long, dynamic>(IDs.Length);
            foreach (var ID in IDs)
            {
                // First always finds a match, since IDs were taken from in_sysInfos. If two
                // entries share an ID, dictionary.Add throws on the second one.
                var sysInfo = in_sysInfos.First(i => i.Printer.ID == ID);

                int weighting = GetWeightingForSort(ID, sysInfo.Status);
                // The third argument is true when UpdateEachImage is not set, so the count query
                // depends on whether printers are chosen per image.
                var requested = dbPath.GetRequestedCount(in_orderID, ID, (in_autoType.HasFlag(PrinterSelector.AutoTypes.UpdateEachImage) == false));
                var received = sysInfo.Print.ReceivedCountFromOtherClients;
                var total = requested + received;
                dictionary.Add(ID, new { Weighting = weighting, Total = total });

                Log.OutputLog(LogLevel.Normal, "+ LoadBalance<{0}-{1}>[{2}] \"{3}\"({4}) : Total={5}, Requested={6}, Received={7}", in_orderID, in_Image.ImageNo, ID, sysInfo.Status, weighting, total, requested, received);
            }
            return dictionary.OrderBy(i => i.Value.Weighting).ThenBy(i => i.Value.Total).First().Key;
        }

        /// <summary>
        /// Each tier runs only when every earlier tier found nothing, so the strictest match that
        /// hits anything wins.
        /// </summary>
        private static long[] GetTargetPrinterIDs(Image in_Image, Printer.PrinterSystemInfo[] in_sysInfos, PrinterSelector.AutoTypes in_autoType)
        {
            var paperSurface = in_Image.PrintParam.Surface;
            var mmPrintSize = in_Image.PrintParam.mmPaper;
            // Rotation is allowed unless CheckNoRotation is set.
            var autoRotationEnabled = (in_autoType.HasFlag(PrinterSelector.AutoTypes.CheckNoRotation) == false);

            long[] IDs = null;

            // First tier: loaded paper with the same surface on which the print size passes
            // FitWidth.
            IDs = in_sysInfos
                .Where(i => (i.Paper.Count(p => ((paperSurface == p.AppSurface) && mmPrintSize.FitWidth(p.Loaded, autoRotationEnabled))) != 0))
                .Select(i => i.Printer.ID).ToArray();
            if (0 < IDs.Length)
            {
                return IDs;
            }


            // When CheckNearestSetting is off, there is no fallback, and LoadBalance turns null
            // into "no printer".
            if (in_autoType.HasFlag(PrinterSelector.AutoTypes.CheckNearestSetting) == false)
            {
                return null;
            }

            // Same surface with loaded paper Within the print size, then a supported surface plus
            // any loaded paper Within, then any supported surface, then any loaded paper Within.
            IDs = in_sysInfos
                .Where(i => (i.Paper.Count(p => ((paperSurface == p.AppSurface) && mmPrintSize.Within(p.Loaded, autoRotationEnabled))) != 0))
                .Select(i => i.Printer.ID).ToArray();
            if (0 < IDs.Length)
            {
                return IDs;
            }

            IDs = in_sysInfos
                .Where(i => ((i.Supported.Count(s => (paperSurface == s.AppSurface)) != 0)) && (i.Paper.Count(p => (mmPrintSize.Within(p.Loaded, autoRotationEnabled))) != 0))
                .Select(i => i.Printer.ID).ToArray();
            if (0 < IDs.Length)
            {
                return IDs;
            }

            IDs = in_sysInfos
                .Where(i => (i.Supported.Count(s => (paperSurface == s.AppSurface)) != 0))
                .Select(i => i.Printer.ID).ToArray();
            if (0 < IDs.Length)
            {
                return IDs;
            }

            IDs = in_sysInfos
                .Where(i => i.Paper.Count(p => (mmPrintSize.Within(p.Loaded, autoRotationEnabled))) != 0)
                .Select(i => i.Printer.ID).ToArray();
            if (0 < IDs.Length)
            {
                return IDs;
            }

            // Last resort is every printer. This is empty only when in_sysInfos is empty, and
            // LoadBalance then returns null.
            IDs = in_sysInfos
                .Select(i => i.Printer.ID).ToArray();

            return IDs;
        }

        /// <summary>
        /// Unavailable printers get int.MaxValue, so they sort after even the unknown statuses at
        /// int.MaxValue - 1. They are still chosen if nothing else is left.
        /// </summary>
        private static int GetWeightingForSort(long in_printerID, Printer.Status in_status)
        {
            if (PrinterAccessor.IsUnavailable(in_printerID))
            {
                return int.MaxValue;
            }

            if (in_status == Printer.Status.Ready)
            {
                return 0;
            }
            else if (in_status == Printer.Status.Printing)
            {
                return 1;
            }
            else
            {
                return (int.MaxValue - 1);
            }
        }
    }
}
