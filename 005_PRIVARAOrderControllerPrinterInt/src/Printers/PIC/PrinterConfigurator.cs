using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC.SDK;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    /// <summary>
    /// The driver settings of one printer through the printer SDK: reads and writes the print
    /// setting, gives what follows from it (device mode, ICC profile, paper, margins, resolution,
    /// display texts) and opens the driver's own windows.
    /// </summary>
    internal class PrinterConfigurator : IDisposable
    {
        private readonly ManagedPicSDK _sdk = new ManagedPicSDK();
        private PrinterSpecifies _specifies;
        private bool? _restorable;

        public string PrinterName { get; private set; }

        public PrinterConfigurator(string in_printerName)
        {
            PrinterName = in_printerName;
            _sdk.GetNamedPrinterSpecifies(in_printerName, out _specifies);
        }

        /// <summary>
        /// The driver's current setting. Setting it writes the basic and extended items; the
        /// setting read afterwards is Restorable when the write succeeded and the driver holds
        /// what was written.
        /// </summary>
        public PrintDataInf CurrentPrintSetting
        {
            get
            {
                var inf = new PrintDataInfGetter(_sdk, _specifies.pExFunctions).GetPrintDataInf();
                inf.Restorable = _restorable;
                return inf;
            }
            set
            {
                _restorable = null;
                if (value == null || value.DataInf == null)
                {
                    return;
                }
                var error = new PrintDataInfSetter(_sdk, _specifies.pExFunctions).SetPrintDataInf(value);
                var current = new PrintDataInfGetter(_sdk, _specifies.pExFunctions).GetPrintDataInf();
                _restorable = (error == PRIVARA.OrderController.PIC.Error.ERROR_OK) && current.DataInf.EqualsEx(value.DataInf);
            }
        }

        public byte[] CurrentDevMode
        {
            get { return _sdk.GetCurrentDevMode(); }
        }

        public string CurrentICCProfilePath
        {
            get
            {
                var inf = _sdk.GetData();
                if (inf == null)
                {
                    return string.Empty;
                }
                return _specifies.GetICCProfilePath(inf.stMedia.lValue, inf.stColorManagementEx.lValue).First();
            }
        }

        public Thickness CurrentPrintMargin
        {
            get { return _sdk.GetCurrentPrintMargin(); }
        }

        /// <summary>
        /// X = horizontal, Y = vertical dpi of the output.
        /// </summary>
        public Point CurrentPrintDpi
        {
            get
            {
                var inf = _sdk.GetPrintingInfo();
                return (inf != null) ? new Point(inf.xyRealResolution.width, inf.xyRealResolution.height) : default(Point);
            }
        }

        /// <summary>
        /// The paper of the setting, in the units of CurrentPrintMargin.
        /// </summary>
        public Size GetPaperSize(PrintDataInf in_setting)
        {
            CurrentPrintSetting = in_setting;
            var inf = _sdk.GetPrintingInfo();
            if (inf == null || inf.xyRealResolution.width == 0 || inf.xyRealResolution.height == 0)
            {
                return Size.Empty;
            }
            var width = ((decimal)inf.xyRealPaperSize.width / inf.xyRealResolution.width).ToMM() * PicDef.RATIO;
            var height = ((decimal)inf.xyRealPaperSize.height / inf.xyRealResolution.height).ToMM() * PicDef.RATIO;
            return new Size((double)width, (double)height);
        }

        /// <summary>
        /// The driver's display text of the setting's value for the item (paper surface or print
        /// quality).
        /// </summary>
        public string GetString(StringItem in_item, PrintDataInf in_setting)
        {
            switch (in_item)
            {
                case StringItem.Media: return _sdk.GetString(in_item, in_setting.DataInf.stMedia.lValue);
                case StringItem.Quality: return _sdk.GetString(in_item, in_setting.DataInf.stQuality.lValue);
                case StringItem.Source: return _sdk.GetString(in_item, in_setting.DataInf.stSource.lValue);
                case StringItem.Page: return _sdk.GetString(in_item, in_setting.DataInf.stPage.lValue);
                case StringItem.Ink: return _sdk.GetString(in_item, in_setting.DataInf.stInk.lValue);
                case StringItem.RollAutocut: return _sdk.GetString(in_item, in_setting.DataInf.stRollAutocut.lValue);
            }
            return string.Empty;
        }

        /// <summary>
        /// The driver's printer window (status, maintenance).
        /// </summary>
        public void ShowPrinterWindow()
        {
            using (_specifies.PrinterWindow())
            {
            }
        }

        /// <summary>
        /// The driver's printing preferences, left open for the operator.
        /// </summary>
        public void ShowPrintingPreferences()
        {
            using (_sdk.PrintDialogModeless(PrinterName))
            {
            }
        }

        /// <summary>
        /// The driver's printing preferences until the operator closes them; the printer is then
        /// opened again, so the current setting is the one the operator left. Null when the window
        /// cannot be shown.
        /// </summary>
        public bool? ShowPrintingPreferencesDialog(IntPtr in_owner, DialogType in_type)
        {
            try
            {
                using (var process = _sdk.PrintDialogModeless(PrinterName))
                {
                    process.WaitForExit();
                }
                _sdk.GetNamedPrinterSpecifies(PrinterName, out _specifies);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return null;
            }
        }

        public void Dispose()
        {
            _sdk.Dispose();
        }
    }
}
