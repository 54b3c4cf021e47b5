/*
 * Wraps ManagedPicSDK calls so that several getters return null, an empty string or a default
 * Thickness instead of an Error code, and callers must test for those. SetData pushes a whole
 * DataInf to the SDK one settings group at a time. For each group it reads the current data,
 * merges that group from the caller's copy with DataExtensions.Merge, and writes back only when
 * the group reports a setting; it reads again before the next group after every write.
 * GetCurrentPrintMargin builds margins from GetPrintingInfo and ToMM, and PrintDialogModeless
 * starts the printer preferences window as a separate process.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using PRIVARA.OrderController.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.PIC
{
    using Error = PRIVARA.OrderController.PIC.Error;
    static class ManagedPicSDKExtensions
    {
        /// <summary>
        /// A null or empty name returns InvalidParameter with a null out value and never reaches
        /// the SDK; any other name passes the SDK's own Error through.
        /// </summary>
        public static Error GetNamedPrinterSpecifies(this ManagedPicSDK in_sdk, string in_printerName, out PrinterSpecifies out_printerSpecifies)
        {
            if (string.IsNullOrEmpty(in_printerName))
            {
                out_printerSpecifies = null;
                return Error.InvalidParameter;
            }
            return in_sdk.GetPrinterSpecifies(out out_printerSpecifies, in_printerName);
        }

        /// <summary>
        /// Any non-Success error gives string.Empty, so a failed lookup and a genuinely empty
        /// string look the same to the caller.
        /// </summary>
        public static string GetString<T>(this ManagedPicSDK in_sdk, StringItem in_item, T in_value) where T : struct
        {
            string outString;
            Error error = in_sdk.GetString<T>(out outString, in_item, in_value);
            if (error != Error.Success)
                return string.Empty;
            else
                return outString;
        }

        /// <summary>
        /// pData is only a scratch buffer for the SDK call and is thrown away; the DataInf is
        /// returned, or null on any failure.
        /// </summary>
        public static DataInf GetData(this ManagedPicSDK in_sdk)
        {
            string pData = string.Empty;
            DataInf out_data = null;
            Error error = in_sdk.GetData(ref pData, ref out_data);
            if (error != Error.Success)
                return null;
            else
                return out_data;
        }

        public static Error SetData(this ManagedPicSDK in_sdk, DataInf in_inf)
        {
            // The lambdas capture the variable inf, not its current value, so each one merges into
            // whatever DataInf the latest GetData stored there.
            DataInf inf = null;
            // Each entry merges one group of in_inf into inf and returns that group's bIsSetting
            // flag after the merge.
            var funcs = new Func<bool>[]
            {
                () => inf.stSource.Merge(in_inf.stSource),
                () => inf.stMargins.Merge(in_inf.stMargins),
                () => inf.stSourceOption.Merge(in_inf.stSourceOption),
                () => inf.stPage.Merge(in_inf.stPage),
                () => inf.stCopies.Merge(in_inf.stCopies),
                () => inf.stOrientation.Merge(in_inf.stOrientation),
                () => inf.stInk.Merge(in_inf.stInk),
                () => inf.stMedia.Merge(in_inf.stMedia),
                () => inf.stQuality.Merge(in_inf.stQuality),
                () => inf.stColorManagement.Merge(in_inf.stColorManagement),
                () => inf.stColorManagementEx.Merge(in_inf.stColorManagementEx),
                () => inf.stRollLength.Merge(in_inf.stRollLength),
                () => inf.stRollAutocut.Merge(in_inf.stRollAutocut),
                () => inf.stAdjustNoMargins.Merge(in_inf.stAdjustNoMargins),
                () => inf.stBiDirectional.Merge(in_inf.stBiDirectional),
                () => inf.stMultipage.Merge(in_inf.stMultipage),
                () => inf.stMultipageOption.Merge(in_inf.stMultipageOption),
                () => inf.stPIMPrintable.Merge(in_inf.stPIMPrintable),
                () => inf.stTrimMode.Merge(in_inf.stTrimMode),
            };

            string pData = string.Empty;
            Error error = Error.Success;
            // flg starts true so the first pass reads. When a group merges without a setting flag,
            // inf is left unchanged, and the next pass reuses it without another GetData.
            bool flg = true;
            for (int i = 0; i < funcs.Length; i++)
            {
                if (flg)
                {
                    error = in_sdk.GetData(ref pData, ref inf);
                    if (error != Error.Success)
                    {
                        Trace.WriteLine(string.Format("PIC GetData Failure.[{0}]", error), "----- Error -----");
                        return error;
                    }
                }
                // Example: stSource returns false and stMargins returns true. Pass 0 reads and
                // skips the write, pass 1 reuses inf, merges the margins and writes, and pass 2
                // reads fresh data.
                flg = funcs[i]();
                if (flg)
                {
                    // The pData filled by the last GetData is handed back together with the
                    // modified inf.
                    error = in_sdk.SetData(ref pData, inf);
                    if (error != Error.Success)
                    {
                        Trace.WriteLine(string.Format("PIC SetData Failure.[{0}]", error), "----- Error -----");
                        return error;
                    }
                }
            }
            // Also reached when no group needed writing; in that case the SDK saw only the first
            // GetData.
            return Error.Success;
        }

        public static PrintingInf GetPrintingInfo(this ManagedPicSDK in_sdk)
        {
            PrintingInf printInf = null;
            Error error = in_sdk.GetPrintingInfo(ref printInf);
            if (error != Error.Success)
                return null;
            else
                return printInf;
        }

        public static RangeInf GetRange(this ManagedPicSDK in_sdk)
        {
            RangeInf range = null;
            Error error = in_sdk.GetRange(ref range);
            if (error != Error.Success)
                return null;
            else
                return range;
        }

        /// <summary>
        /// Each side is a device-unit length divided by the matching real resolution, passed
        /// through ToMM (×2.54×RATIO) and multiplied by RATIO once more. Right and bottom are the
        /// paper size minus the printable size minus the left or top offset. Example: paper width
        /// 1000, print width 900 and offset X 40 give 40 units on the left and 60 on the right
        /// before scaling. Without printing info the result is default(Thickness), with all four
        /// sides zero.
        /// </summary>
        public static Thickness GetCurrentPrintMargin(this ManagedPicSDK in_sdk)
        {
            var prtinf = ManagedPicSDKExtensions.GetPrintingInfo(in_sdk);
            if (prtinf != null)
            {
                var left = ((decimal)prtinf.PhysicalOffsetX / prtinf.xyRealResolution.width).ToMM() * PicDef.RATIO;
                var top = ((decimal)prtinf.PhysicalOffsetY / prtinf.xyRealResolution.height).ToMM() * PicDef.RATIO;
                var right = ((decimal)(prtinf.xyRealPaperSize.width - prtinf.xyPrintSize.width - prtinf.PhysicalOffsetX) / prtinf.xyRealResolution.width).ToMM() * PicDef.RATIO;
                var bottom = ((decimal)(prtinf.xyRealPaperSize.height - prtinf.xyPrintSize.height - prtinf.PhysicalOffsetY) / prtinf.xyRealResolution.height).ToMM() * PicDef.RATIO;
                return new Thickness((double)left, (double)top, (double)right, (double)bottom);
            }
            return default(Thickness);
        }

        /// <summary>
        /// Returns null on any SDK failure; otherwise returns the array filled by GetDevMode.
        /// </summary>
        public static byte[] GetCurrentDevMode(this ManagedPicSDK in_sdk)
        {
            byte[] devmode = null;
            Error error = in_sdk.GetDevMode(ref devmode);
            if (error != Error.Success)
                return null;
            else
                return devmode;
        }

        public static Process PrintDialogModeless(this ManagedPicSDK in_sdk, string in_printerName)
        {
            // Double quotes are stripped so the name cannot end the quoted /n argument early; null
            // counts as an empty name.
            string printerName = (in_printerName ?? string.Empty).Replace("\"", string.Empty);
            // printui's /e switch opens the printing preferences for the named printer in its own
            // rundll32 process.
            Process process = Process.Start("rundll32", string.Format("printui.dll,PrintUIEntry /e /n \"{0}\"", printerName));
            // Blocks only until the new process is idle for input, not until it exits, and then
            // returns the Process to the caller.
            process.WaitForInputIdle();
            return process;
        }

    }
}
