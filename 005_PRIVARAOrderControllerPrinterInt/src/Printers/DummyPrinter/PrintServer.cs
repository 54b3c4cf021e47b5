/*
 * Simulates a printer that saves each printed page as an image file instead of printing it. Print
 * calls queue copies in a Spooler and register a pending file write with FileSaver. The spooler's
 * timer later raises image status changes. OnImageStatusChanged turns these into Progress values,
 * writes the file when a page reaches PrintedPage, and forwards progress to the delegate from
 * Initialize. Most query methods return fixed values for the single printer ID defined in
 * PrintServerDef. Initialize must run before the spooler raises events, because the handlers
 * invoke the stored delegates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    /// <summary>
    /// Printer IDs passed in are not checked; every call acts on the one spooler.
    /// </summary>
    internal class PrintServer : Printer
    {
        private readonly FileSaver _fileSaver = new FileSaver();
        /// <summary>
        /// Receives each page's source path on Print and drops it when the page is printed.
        /// </summary>
        private readonly FileContainer _container = new FileContainer();

        private ProgressDelegate     _progress;
        private StateChangeDelegate  _stateChange;
        private readonly Spooler     _spooler;
        /// <summary>
        /// Highest file number already present in the target folder. It is recomputed on page 1 of
        /// each task and reused for later pages.
        /// </summary>
        private long                 _fileNoOffset;

        /// <summary>
        /// The spooler's timer starts here, so status callbacks can begin before Initialize has
        /// stored the delegates.
        /// </summary>
        public PrintServer ()
        {
            _spooler = new Spooler(PrintServerDef.FILE_SAVE_PRINTER_ID,
                new Spooler.ImageStatusChangedEventHandler(OnImageStatusChanged),
                new Spooler.SpoolerStatusChangedEventHandler(OnSpoolerStatusChanged));
        }

        #region -- Printer --

        /// <summary>
        /// Only the progress and state-change delegates are kept; the error delegate and connection
        /// list are unused.
        /// </summary>
        public override int Initialize (ProgressDelegate in_Progress, StateChangeDelegate in_StateChange, ErrorNotifyDelegate in_ErrorNotify, IEnumerable<ConnectionInfo> in_connectPrinters)
        {
            _progress = in_Progress;
            _stateChange = in_StateChange;
            return (int)Error.NoError;
        }

        public override int Finalize ()
        {
            _progress = null;
            _stateChange = null;
            return (int)Error.NoError;
        }

        /// <summary>
        /// Reports no connected printers.
        /// </summary>
        public override int GetConnectedPrinters (out PrinterInfo[] out_PrinterInfo, IEnumerable<string> in_connectionPermissionModels)
        {
            out_PrinterInfo = new PrinterInfo [0];
            return (int)Error.NoError;
        }

        public override int GetPrinterStatus (long in_printerID, out Status out_status)
        {
            out_status = Status.Ready;
            return (int)Error.NoError;
        }

        public override int GetPrinterInfo(long in_printerID, out PrinterInfo out_PrinterInfo)
        {
            out_PrinterInfo = new PrinterInfo
                              {
                                  ID          = PrintServerDef.FILE_SAVE_PRINTER_ID,
                                  Name        = string.Empty,
                                  ModelName   = string.Empty,
                                  Type        = Type.FileSave,
                                  Features    = PrintServerDef.PRINTER_FEATURES,
                                  // "倍率"として扱う仕様にあわせてデフォルト値最大
                                  LengthRange = Tuple.Create(long.MinValue, long.MaxValue)
                              };
            return (int)Error.NoError;
        }

        public override int GetPaperInfo (long in_printerID, out PaperInfo[] out_PaperInfo)
        {
            out_PaperInfo = new PaperInfo [0];
            return (int)Error.NoError;
        }

        public override int GetPrintInfo(long in_printerID, out PrintInfo out_PrintInfo)
        {
            out_PrintInfo = new PrintInfo();
            return (int)Error.NoError;
        }

        /// <summary>
        /// One entry per profile in PrintServerDef, with the profile number used as both
        /// application and system surface.
        /// </summary>
        public override int GetSupportedInfo (long in_printerID, out SupportedInfo[] out_SupportedInfo)
        {
            out_SupportedInfo = PrintServerDef.Profiles
                .Select(p => new SupportedInfo ()
                             {
                                 AppSurface  = p.Item1,
                                 SysSurface  = p.Item1,
                                 Qualities   = PrintQualities.Normal,
                                 BackPrint   = false,
                                 SurfaceName = string.Empty
                             })
                .ToArray();

            return (int)Error.NoError;
        }

        public override int GetSupplyInfo (long in_printerID, out SupplyInfo out_SupplyInfo)
        {
            out_SupplyInfo = new SupplyInfo();
            return (int)Error.NoError;
        }

        /// <summary>
        /// Finds the ICC profile file whose number matches param.Surface.
        /// </summary>
        public override int GetProfilePath (long in_printerID, PrintParameter in_Param, out string out_profilePath)
        {
            var param = (FileSaveParameter)in_Param;
            out_profilePath = PrintServerDef.Profiles
                .FirstOrDefault(p => p.Item1 == param.Surface)
                .Item2;

            return (int)Error.NoError;
        }

        public override int ClosePrinter (long in_printerID)
        {
            return (int)Error.NoError;
        }

        #endregion

        #region -- Printer (Print) --

        /// <summary>
        /// If a task is already open, BeginSpool keeps its job ID, so the same task ID is returned
        /// again.
        /// </summary>
        public override int BeginTask (long in_printerID, out long out_taskID)
        {
            _spooler.BeginSpool();
            out_taskID = _spooler.SpoolingJobID;
            return (int)Error.NoError;
        }

        /// <summary>
        /// Queues the end-of-job marker, which later produces PrintedTask.
        /// </summary>
        public override int EndTask (long in_printerID, long in_taskID)
        {
            _spooler.EndSpool();
            return (int)Error.NoError;
        }

        public override int PrintCancel (long in_printerID, long in_taskID)
        {
            _spooler.Cancel(in_taskID);
            return (int)Error.NoError;
        }

        /// <summary>
        /// Suspend uses the same cancel path with a flag, so queued images end as Suspended instead
        /// of Canceled.
        /// </summary>
        public override int PrintSuspend (long in_printerID, long in_taskID)
        {
            _spooler.Cancel(in_taskID, in_requestsSuspend:true);
            return (int)Error.NoError;
        }

        /// <summary>
        /// The spooler's image counter is read after it is incremented, so page IDs run 1, 2, 3
        /// within a task.
        /// </summary>
        public override int Print (long in_printerID, long in_taskID, PrintParameter in_Param, out long out_pageID)
        {
            var fileParam = (FileSaveParameter)in_Param;

            _spooler.Spool(in_Param.Copies);
            out_pageID = _spooler.SpoolingImageCount;

            var converter = GetConverter(fileParam);
            var dstPath   = GetSavePath(fileParam, out_pageID);
            // The write is only registered here; it happens when the last copy reaches Printed.
            _fileSaver.Register(in_taskID, out_pageID, converter, dstPath);
            _container.Add(in_printerID, in_taskID, out_pageID, fileParam.Copies, fileParam.Path);

            return (int)Error.NoError;
        }

        /// <summary>
        /// Builds SaveDir/OrderName_yyMMddHHmmss/FilePrefix plus the number formatted by
        /// Settings.Default.FileSaveFormat.
        /// </summary>
        private string GetSavePath (FileSaveParameter in_param, long in_pageID)
        {
            var dirName = string.Format("{0}_{1}", in_param.OrderName, in_param.ReceptionTime.ToString("yyMMddHHmmss"));
            var dir     = Path.Combine(in_param.SaveDir, dirName);

            // On page 1 the folder is scanned, so new files continue after numbers already there
            // rather than overwriting them.
            if (in_pageID == 1)
                _fileNoOffset = GetFileNoOffset(dir, in_param.FilePrefix, Path.GetExtension(Settings.Default.FileSaveFormat));

            // For example, if the folder already holds prefix files numbered 4 and 7, the offset
            // is 7. Page 1 is then saved as number 8 and page 2 as 9.
            var no      = in_pageID + _fileNoOffset;
            var name    = in_param.FilePrefix + string.Format(Settings.Default.FileSaveFormat, no);
            var path    = Path.Combine(dir, name);

            return path;
        }

        /// <summary>
        /// Returns the largest number among files named prefix, digits, extension in the top folder
        /// only. It returns 0 when the folder is missing or nothing matches.
        /// </summary>
        private long GetFileNoOffset (string in_dir, string in_filePrefix, string in_fileExt)
        {
            if (Directory.Exists(in_dir))
            {
                var filePattern = string.Format("{0}*{1}", in_filePrefix, in_fileExt);
                // The wildcard search can also return names with non-digit text after the prefix,
                // so the regex keeps only names made of the prefix, digits and the extension
                // before long.Parse runs.
                var regex = new Regex(string.Format("^{0}[0-9]+{1}$", Regex.Escape(in_filePrefix ?? string.Empty), Regex.Escape(in_fileExt ?? string.Empty)));
                return Directory.GetFiles(in_dir, filePattern, SearchOption.TopDirectoryOnly)
                    .Where(f => regex.IsMatch(Path.GetFileName(f)))
                    .Select(f => long.Parse(Path.GetFileNameWithoutExtension(f).Substring(in_filePrefix.Length)))
                    .OrderBy(n => n)
                    .LastOrDefault();
            }

            return 0;
        }

        /// <summary>
        /// Pixel size comes from pixImage, so any rotation applied to the parameter must be done
        /// before Print. JPEG quality is fixed at 90.
        /// </summary>
        private IRgbConvertable GetConverter (FileSaveParameter in_param)
        {
            return new RgbToJpgConverter {
                RgbPath         = in_param.Path,
                PixWidth        = (int)in_param.pixImage.Width,
                PixHeight       = (int)in_param.pixImage.Height,
                Dpi             = in_param.DPI,
                Origin          = in_param.Origin,
                QualityLevel    = 90,
                EmbeddedProfile = in_param.EmbeddedProfile,
            };
        }

        #endregion

        #region -- Printer (Error) --

        public override bool IsUnavailable (long in_printerID)
        {
            return false;
        }

        public override bool IsBusy  (long in_printerID)
        {
            return false;
        }

        public override int ErrorReply (long in_printerID, ErrorReplyInfo in_info)
        {
            return (int)Error.NoError;
        }

        #endregion

        /// <summary>
        /// No operations are supported by this printer.
        /// </summary>
        public override int Operate (long in_printerID, OperationType in_operation, IEnumerable<object> in_args, out IEnumerable<object> out_retValues)
        {
            out_retValues = null;
            return (int)Error.NotSupportedOperation;
        }


        /// <summary>
        /// Runs from the spooler timer while the spooler's lock is held, so the file write here
        /// blocks the next tick.
        /// </summary>
        private void OnImageStatusChanged (long in_printerID, long in_taskID, long in_pageID, long in_copy, long in_copies, Image.Status in_status)
        {
            var progress = in_status.ToProgress(in_pageID, in_copy, in_copies);
            // Unknown marks transient or ignored states, which are not reported.
            if (progress != Progress.Unknown)
            {
                switch (progress)
                {
                    // PrintedPage comes only from a page's last copy, so each page is written
                    // once. A failed write is reported as AbortPage instead.
                    case Progress.PrintedPage:
                        try
                        {
                            _fileSaver.Save(in_taskID, in_pageID);
                        }
                        catch (Exception ex)
                        {
                            progress = Progress.AbortPage;
                            Trace.WriteLine(ex);
                        }
                        // The container entry is released whether or not the write succeeded.
                        _container.Remove(in_printerID, in_taskID, in_pageID);  break;
                    // Canceled or suspended pages discard their pending write without saving.
                    case Progress.CanceledPage:
                    case Progress.SuspendedPage:    _fileSaver.Remove(in_taskID, in_pageID);    break;
                    case Progress.PrintedTask:      /* 何もしない */  break;
                }

                _progress.Invoke(in_printerID, in_taskID, in_pageID, progress);
            }
        }

        /// <summary>
        /// Translates spooler states into printer states before forwarding.
        /// </summary>
        private void OnSpoolerStatusChanged (long in_printerID, SpoolerState.Status in_current, SpoolerState.Status in_previous)
        {
            _stateChange.Invoke(in_printerID, in_current.ToStatus(), in_previous.ToStatus());
        }
    }
}
