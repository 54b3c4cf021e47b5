/*
 * Drives a family of printers through a single shared SDK object. Initialize loads and starts the
 * SDK, stores the application's delegates and opens the listed printers. Finalize tears all of
 * this down. Nearly every per-printer call goes through GetSDK, which opens the printer the first
 * time its ID is used. Opening registers the SDK callbacks, stops the error module and replays
 * events already pending. Closing the last open printer starts the error module again. Print
 * records pages in the file container, and the suspend set marks tasks whose cancellation should
 * be reported as a suspend.
 */
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    /// <summary>
    /// Classed to control a printer of Kayak.
    /// </summary>
    internal partial class Kayak : Printer
    {
        /// <summary>
        /// A KayakDef instance.
        /// </summary>
        private readonly KayakDef _def;
        /// <summary>
        /// Builds reaction and error info from SDK event data, and starts and stops the error
        /// module when printers open and close.
        /// </summary>
        private readonly KayakErrorHelper _errorHelper;

        /// <summary>
        /// A control instance of EMLSLD700SDK32.
        /// </summary>
        private readonly KayakSDK _SDK = new KayakSDK();

        /// <summary>
        /// A set of printers that received an event of 'open'.
        /// </summary>
        private readonly ConcurrentHashSet<long> _OpenedPrinters = new ConcurrentHashSet<long>();

        /// <summary>
        /// temporary files for print control.
        /// </summary>
        private readonly FileContainer _Container = new FileContainer();

        /// <summary>
        /// A set of task for suspend.
        /// </summary>
        private readonly ConcurrentHashSet<Tuple<long, long>> _SuspendTasks = new ConcurrentHashSet<Tuple<long, long>>();

        /// <summary>
        /// Application delegates, set in Initialize after the SDK has started and set to null by
        /// Finalize. The callbacks check them for null before use.
        /// </summary>
        private Printer.ProgressDelegate _ProgressDelegate;
        private Printer.StateChangeDelegate _StateChangeDelegate;
        private Printer.ErrorNotifyDelegate _ErrorNotifyDelegate;
        /// <summary>
        /// Created once in Initialize and passed to every SDK OpenPrinter call. They are null
        /// before Initialize, so a printer opened earlier is registered with null callbacks.
        /// </summary>
        private KayakSDK.ProgressCallback _ProgressCallback;
        private KayakSDK.StateChangeCallback _StateChangeCallback;
        private KayakSDK.EventCallback _EventCallback;

        /// <summary>
        /// Opens the printer if needed, ignores the result of that open, and returns the one SDK
        /// instance that every printer shares.
        /// </summary>
        private KayakSDK GetSDK(long in_printerID)
        {
            OpenPrinter(in_printerID);
            return _SDK;
        }

        /// <summary>
        /// Initializes a new instance of the Kayak class with KayakDef.
        /// </summary>
        /// <param name="in_def"></param>
        public Kayak(KayakDef in_def, KayakErrorHelper in_errorHelper)
        {
            _def = in_def;
            _errorHelper = in_errorHelper;
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="in_Progress"></param>
        /// <param name="in_StateChange"></param>
        /// <param name="in_ErrorNotify"></param>
        /// <param name="in_connectPrinters"></param>
        /// <returns>The result of initialize.</returns>
        public override int Initialize(
            ProgressDelegate in_Progress,
            StateChangeDelegate in_StateChange,
            ErrorNotifyDelegate in_ErrorNotify,
            IEnumerable<ConnectionInfo> in_connectPrinters)
        {
            int result = 0;
            // The library must load before Initialize can be tried. A load failure is logged and
            // its code returned at once.
            result = _SDK.LoadLibrary(_def.SdkPath);
            if (result != (int)Error.NoError)
            {
                Log.OutputLog(LogLevel.Warn, "SDK load failure. result={0} [{1}]", result, _def.SdkPath);
                return result;
            }
            // Up to 10 tries, with a 1 s pause after each failure, including the last one, so a
            // printer that never starts takes about 10 s before its last error code is returned.
            for (int i = 0; i < 10; i++)
            {
                result = _SDK.Initialize();
                if (result == (int)Error.NoError)
                {
                    break;
                }
                Log.OutputLog(LogLevel.Warn, "SDK init failure. result={0}", new object[] { result });
                Thread.Sleep(1000);
            }
            if (result != (int)Error.NoError)
            {
                return result;
            }
            // Delegates and callbacks are stored only after the SDK has started. On failure the
            // earlier values stay in place.
            _ProgressDelegate = in_Progress;
            _StateChangeDelegate = in_StateChange;
            _ErrorNotifyDelegate = in_ErrorNotify;
            // The callback objects must exist before OpenPrinter below, since it hands them to the
            // SDK.
            _ProgressCallback = new KayakSDK.ProgressCallback(this.ProgressCallback);
            _StateChangeCallback = new KayakSDK.StateChangeCallback(this.StateChangeCallback);
            _EventCallback = new KayakSDK.EventCallback(this.EventCallback);
            if (in_connectPrinters != null)
            {
                // Only connections of type KayakB are opened here. Other printer types in the list
                // are ignored.
                in_connectPrinters.Where(p => p.Type == Type.KayakB)
                    .ForEach(p => OpenPrinter(p.ID));
            }
            return result;
        }

        /// <summary>
        /// Release resource.
        /// </summary>
        /// <returns>The result of finalize.</returns>
        public override int Finalize()
        {
            // Teardown clears the app's delegates before Terminate, so callbacks arriving during
            // shutdown find null delegates and only log a warning or do nothing. The callbacks
            // the SDK holds stay referenced until Terminate has returned.
            _Container.Dispose();
            _ProgressDelegate = null;
            _StateChangeDelegate = null;
            _ErrorNotifyDelegate = null;
            int result = _SDK.Terminate();
            _ProgressCallback = null;
            _StateChangeCallback = null;
            _EventCallback = null;
            _SDK.FreeLibrary();
            return result;
        }

        /// <summary>
        /// Get connected printers.
        /// </summary>
        /// <param name="out_PrinterInfo"></param>
        /// <returns>The result of get connected printers.</returns>
        public override int GetConnectedPrinters(out PrinterInfo[] out_PrinterInfo, IEnumerable<string> in_connectionPermissionModels)
        {
            // Starts empty, so a failed or null list still gives the caller an empty array rather
            // than null.
            out_PrinterInfo = new PrinterInfo[] { };
            Header.Struct.SEMLPrinterInfo[] printerList;
            var result = _SDK.GetPrinterList(out printerList);
            if (result == (int)Error.NoError && printerList != null)
            {
                // A null permission list lets every model through. Otherwise the model name must
                // match an entry exactly.
                var filteredPrinterInfo = printerList.Where(i => (in_connectionPermissionModels == null || in_connectionPermissionModels.Contains(i.strModelName)))
                                                     .ToArray();
                out_PrinterInfo = Array.ConvertAll(
                    filteredPrinterInfo,
                    i =>
                    {
                        // Listing a printer also opens it, so each reported printer has its
                        // callbacks registered.
                        OpenPrinter(i.nPrinterID);
                        return KayakConverters.SysPrinterInfoToAppPrinterInfo(i, _def);
                    });
            }
            return result;
        }

        /// <summary>
        /// Get Printer Status.
        /// </summary>
        /// <param name="in_printerID"></param>
        /// <param name="out_status"></param>
        /// <returns>The result of get printer status.</returns>
        public override int GetPrinterStatus(long in_printerID, out Status out_status)
        {
            // Stays Unknown when the query fails or returns no values. Otherwise the first value
            // is read as a raw status code.
            out_status = Status.Unknown;
            object[] retValue = null;
            var result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterState, out retValue);
            if (result == (int)Error.NoError && 0 < retValue.Length)
            {
                out_status = KayakConverters.SysStatusToAppStatus((uint)retValue[0]);
            }
            return result;
        }

        /// <summary>
        /// Get printer information.
        /// </summary>
        /// <returns>The result of get printer information.</returns>
        public override int GetPrinterInfo(long in_printerID, out PrinterInfo out_PrinterInfo)
        {
            out_PrinterInfo = new PrinterInfo();
            object[] retValue = null;
            var result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterInfo, out retValue);
            if (result == (int)Error.NoError && 0 < retValue.Length)
            {
                out_PrinterInfo = KayakConverters.SysPrinterInfoToAppPrinterInfo(retValue[0], _def);
            }
            return result;
        }

        /// <summary>
        /// Get paper information.
        /// </summary>
        /// <param name="out_PaperInfo"></param>
        /// <returns>The result of get paper information.</returns>
        public override int GetPaperInfo(long in_printerID, out PaperInfo[] out_PaperInfo)
        {
            out_PaperInfo = new PaperInfo[] { };
            int result = 0;
            object[] retValue = null;
            // One flag for each paper-source number, sized as the enum's member count minus one,
            // with all flags starting as true. For example, an enum of 4 members gives flags for
            // source numbers 0 to 2.
            var countOfPaperSources = System.Enum.GetValues(typeof(Header.Enum.PRIVARAPaperSourceNo)).Length - 1;
            var isPaperEnabled = Enumerable.Repeat(true, countOfPaperSources).ToArray();
            result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterOption, out retValue);
            if (result == (int)Error.NoError && 0 < retValue.Length)
            {
                var printerOption = (Header.Struct.SEMLPrinterOptionInfo)retValue[0];
                var isFrontRollPaperEnabled = (Header.Enum.PRIVARAFrontRollType)printerOption.eFrontRollType != Header.Enum.PRIVARAFrontRollType.PRIVARAFrontRoll_NonActive;
                // Source number 0 is turned off when the front-roll option reports NonActive, and
                // left on in every other case.
                isPaperEnabled[0] = isFrontRollPaperEnabled;
            }
            // Runs even if the option query failed. In that case every source stays enabled, and
            // the method returns the result of this second query.
            result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PaperSource, out retValue);
            if (result == (int)Error.NoError && 0 < retValue.Length)
            {
                var enabledPaper = Array.FindAll(retValue, o =>
                {
                    var paperSource = (Header.Struct.SEMLPaperSourceInfo)o;
                    // Keeps only the sources whose flag is true. The source number is used
                    // directly as the index into the flags.
                    return isPaperEnabled[(int)paperSource.ePaperSourceNo];
                });
                out_PaperInfo = KayakConverters.SysPaperInfoToAppPaperInfo(enabledPaper, _def.Papers);
            }
            return result;
        }

        /// <summary>
        /// Get printing information.
        /// </summary>
        /// <returns>The result of get printing information.</returns>
        public override int GetPrintInfo(long in_printerID, out PrintInfo out_PrintInfo)
        {
            out_PrintInfo = new PrintInfo();
            int result = 0;
            int nDoing, nRemaining, nCompleted, nAccepted;
            result = GetSDK(in_printerID).GetPrintCountInformation((uint)in_printerID, out nDoing, out nRemaining, out nCompleted, out nAccepted);
            if (result == (int)Error.NoError)
            {
                // Worked example: accepted 5 and doing 2 give 3. With remaining 4, ReceivedCount
                // is 4 and ReceivedCountFromOtherClients is max(0, 4 - 3) = 1. Math.Max keeps that
                // count from going below zero.
                var totalRemainingOfOthers = nAccepted - nDoing;
                out_PrintInfo.ReceivedCount = nRemaining;
                out_PrintInfo.ReceivedCountFromOtherClients = Math.Max(0, nRemaining - totalRemainingOfOthers);
            }
            else
            {
                // Used only when the count query fails. The returned result then comes from this
                // print-progress query.
                object[] retValue = null;
                result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrintProgress, out retValue);
                if (result == (int)Error.NoError && 0 < retValue.Length)
                {
                    out_PrintInfo = KayakConverters.SysPrintInfoToAppPrintInfo(retValue[0]);
                }
            }
            return result;
        }

        /// <summary>
        /// Get supported information.
        /// </summary>
        /// <returns></returns>
        public override int GetSupportedInfo(long in_printerID, out SupportedInfo[] out_SupportedInfo)
        {
            // Stays empty when the query fails or returns nothing. Print and GetProfilePath both
            // depend on this list.
            out_SupportedInfo = new SupportedInfo[] { };
            object[] retValue = null;
            var result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_LEDMediaProperty, out retValue);
            if (result == (int)Error.NoError && 0 < retValue.Length)
            {
                out_SupportedInfo = KayakConverters.SysMediaPropertyToAppSupportedInfo(retValue[0], _def.Papers);
            }
            return result;
        }

        /// <summary>
        /// Get supply information.
        /// </summary>
        /// <returns></returns>
        public override int GetSupplyInfo(long in_printerID, out SupplyInfo out_SupplyInfo)
        {
            out_SupplyInfo = new SupplyInfo();
            int result = 0;
            object[] retValue = null;
            result = GetSDK(in_printerID).GetPrinterInfo((uint)in_printerID, Header.Enum.PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterOperation, out retValue);
            // Operation info and paper info are both needed. If either query fails, the caller
            // gets a default SupplyInfo and that query's error code.
            if (result != (int)Error.NoError || retValue.Length == 0)
            {
                return result;
            }
            PaperInfo[] paper;
            // Reuses GetPaperInfo, so the same front-roll filtering applies to the paper in the
            // supply report.
            result = GetPaperInfo(in_printerID, out paper);
            if (result != (int)Error.NoError)
            {
                return result;
            }
            var printerOperation = (Header.Struct.SEMLPrinterOperationInfo)retValue[0];
            out_SupplyInfo.Ink = KayakConverters.SEMLInkInfoToAppInk(printerOperation.stInk);
            out_SupplyInfo.Paper = paper;
            return result;
        }

        /// <summary>
        /// Get profile path.
        /// </summary>
        /// <param name="in_printerID"></param>
        /// <param name="in_Param"></param>
        /// <param name="out_profilePath"></param>
        /// <returns></returns>
        public override int GetProfilePath(long in_printerID, PrintParameter in_Param, out string out_profilePath)
        {
            int result = 0;
            SupportedInfo[] supportedInfo;
            result = GetSupportedInfo(in_printerID, out supportedInfo);
            if (result != (int)Error.NoError)
            {
                out_profilePath = string.Empty;
                return result;
            }
            // The parameter must be a KayakPrintParameter, or the cast throws. Its surface is
            // mapped to the SDK surface through the supported-info list, and that SDK surface
            // selects the paper definition whose colour profile is returned.
            var param = (KayakPrintParameter)in_Param;
            var sysSurface = supportedInfo.FirstOrDefault(i => i.AppSurface == param.Surface).SysSurface;
            out_profilePath = _def.Papers.FirstOrDefault(p => p.SysSurface == sysSurface).ColorProfile;
            return 0;
        }

        #region #operation
        /// <summary>
        /// Open the printer.
        /// </summary>
        /// <returns></returns>
        private int OpenPrinter(long in_printerID)
        {
            // An ID that is already open returns at once. This is what lets GetSDK be called
            // before every SDK operation.
            if (_OpenedPrinters.Contains(in_printerID))
            {
                return (int)Error.NoError;
            }
            // The ID is added to the set only after a successful SDK open, so a failed open is
            // tried again on the next call for that printer.
            int result = _SDK.OpenPrinter((uint)in_printerID, _ProgressCallback, _StateChangeCallback, _EventCallback);
            if (result == (int)Error.NoError)
            {
                // The error module is stopped on each successful open. ClosePrinter starts it
                // again once no printer is left open.
                _errorHelper.ShutdownErrorModule(_def.ErrorModulePath);
                // Added before GetPrinterStatus is called below. That call goes back through
                // GetSDK to OpenPrinter, and the early return above stops it there.
                var addResult = _OpenedPrinters.TryAdd(in_printerID);
                var status = Status.Unknown;
                GetPrinterStatus(in_printerID, out status);
                if (status == Status.EventOccurs)
                {
                    var events = GetEventInfo(in_printerID);
                    byte isOccurs = 1;
                    // Events already pending when the printer opens are replayed to EventCallback,
                    // each with the active flag set to 1, on thread-pool tasks. The tasks are not
                    // awaited, and their order is not fixed.
                    events.ForEach(i =>
                        Task.Factory.StartNew(() => _EventCallback(
                        (uint)in_printerID,
                        isOccurs,
                        i)));
                }
            }
            // Logs every open that reaches the SDK, failed ones included, with whether event
            // handling is available. The early return above skips this log.
            Log.OutputLog(LogLevel.Trace, "* OpenPrinter[{0}] result={1}, event=\"{2}\"", in_printerID, result, _SDK.EventHandleable((uint)in_printerID));
            return result;
        }

        /// <summary>
        /// Close the printer.
        /// </summary>
        /// <returns></returns>
        public override int ClosePrinter(long in_printerID)
        {
            int result = (int)Error.NoError;
            // Tries again every second while the SDK returns -2003, with no limit on the number of
            // tries. GetSDK reopens the printer first if it is not in the opened set.
            while (true)
            {
                result = GetSDK(in_printerID).ClosePrinter((uint)in_printerID);
                if (result != -2003)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            if (result == (int)Error.NoError)
            {
                // The ID leaves the opened set only when the close succeeds.
                _OpenedPrinters.TryRemove(in_printerID);
            }
            // Checked after every close, failed ones included. The error module starts whenever no
            // printer remains in the set.
            if (_OpenedPrinters.Count == 0)
            {
                _errorHelper.StartupErrorModule(_def.ErrorModulePath, string.Empty);
            }
            Log.OutputLog(LogLevel.Trace, "* ClosePrinter[{0}] result={1}", in_printerID, result);
            return result;
        }

        /// <summary>
        /// Begin task.
        /// </summary>
        /// <returns></returns>
        public override int BeginTask(long in_printerID, out long out_taskID)
        {
            uint retTaskID;
            var result = GetSDK(in_printerID).BeginTask((uint)in_printerID, out retTaskID);
            // The SDK's unsigned task ID is widened to long. Later calls cast it back to uint.
            out_taskID = retTaskID;
            return result;
        }

        /// <summary>
        /// End task.
        /// </summary>
        /// <returns></returns>
        public override int EndTask(long in_printerID, long in_taskID)
        {
            return GetSDK(in_printerID).EndTask((uint)in_printerID, (uint)in_taskID, true);
        }

        /// <summary>
        /// Cancel the task.
        /// </summary>
        /// <returns></returns>
        public override int PrintCancel(long in_printerID, long in_taskID)
        {
            var result = GetSDK(in_printerID).PrintCancel((uint)in_printerID, (uint)in_taskID);
            return result;
        }

        /// <summary>
        /// Suspend the task.
        /// </summary>
        /// <param name="in_printerID"></param>
        /// <param name="in_taskID"></param>
        /// <returns></returns>
        public override int PrintSuspend(long in_printerID, long in_taskID)
        {
            // Makes the same SDK cancel call as PrintCancel. On success the (printer, task) pair
            // is recorded, so ProgressCallback reports the cancels that follow as suspended page
            // and task.
            var result = GetSDK(in_printerID).PrintCancel((uint)in_printerID, (uint)in_taskID);
            if (result == (int)Error.NoError)
            {
                _SuspendTasks.TryAdd(Tuple.Create<long, long>(in_printerID, in_taskID));
            }
            return result;
        }

        /// <summary>
        /// Print.
        /// </summary>
        /// <returns></returns>
        public override int Print(long in_printerID, long in_taskID, PrintParameter in_Param, out long out_pageID)
        {
            var param = (KayakPrintParameter)in_Param;
            SupportedInfo[] supportedInfo = null;
            // The supported list is used only to map the surface for the SDK. The result of this
            // query is not checked, so the mapping gets whatever list came back.
            GetSupportedInfo(in_printerID, out supportedInfo);
            uint unPageId;
            // The paper's pixel size comes from its millimetre size at the parameter's DPI. The
            // literal arguments are passed to the SDK as written.
            var result = GetSDK(in_printerID).Print(
                (uint)in_printerID,
                (uint)in_taskID,
                0,
                param.Path,
                0,
                (uint)param.Copies,
                0,
                KayakConverters.AppSurfaceToSysSurface(param.Surface, supportedInfo),
                (int)param.Quality,
                (uint)param.DPI,
                param.pixImage.Size,
                KayakConverters.ToSysMmSize(param.mmPaper),
                new Size(param.mmPaper.Width.ToPixel(param.DPI), param.mmPaper.Height.ToPixel(param.DPI)),
                KayakConverters.GetPrintArea(param),
                true,
                2,
                0,
                param.BackPrint1st,
                param.BackPrint2nd,
                0,
                127,
                out unPageId);
            out_pageID = unPageId;
            if (result == (int)Error.NoError)
            {
                // The page is recorded with its copy count and file path only when the SDK accepts
                // it. ProgressCallback later counts copies against this entry and removes it.
                _Container.Add(in_printerID, in_taskID, out_pageID, param.Copies, param.Path);
            }
            return result;
        }
        #endregion


        #region #usability
        /// <summary>
        /// Determines whether this printer is unavailable.
        /// </summary>
        /// <param name="in_printerID"></param>
        /// <returns></returns>
        public override bool IsUnavailable(long in_printerID)
        {
            // Checks run in a fixed order: SDK version, then event support, then status. The first
            // failing check logs and returns true.
            if (!_def.IsSdkVersionMatched)
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(_def.SdkPath);
                Log.OutputLog(LogLevel.Info, "SDK Version is mismatched. -> ver{0}", new object[] { versionInfo.FileVersion });
                return true;
            }
            // GetSDK opens the printer here if it is not yet open, so this check can register the
            // callbacks as a side effect.
            if (!GetSDK(in_printerID).EventHandleable((uint)in_printerID))
            {
                Log.OutputLog(LogLevel.Info, "Event handle not supported.[{0}]", in_printerID);
                return true;
            }
            // Only OffLine, Busy and Maintaining make the printer unavailable. Unknown, which is
            // also what a failed status query leaves, counts as available.
            var status = Status.Unknown;
            GetPrinterStatus(in_printerID, out status);
            switch (status)
            {
                case Status.OffLine:
                case Status.Busy:
                case Status.Maintaining:
                    Log.OutputLog(LogLevel.Info, "Status is not printable.[{0}] \"{1}\"", in_printerID, status);
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Determine whether this printer is busy.
        /// </summary>
        /// <param name="in_printerID"></param>
        /// <returns></returns>
        public override bool IsBusy(long in_printerID)
        {
            PrintInfo printInfo;
            var result = GetPrintInfo(in_printerID, out printInfo);
            // Busy only when the query succeeds and the count is strictly above the limit. For
            // example, with a limit of 3, a count of 3 is not busy and 4 is. A failed query gives
            // false.
            if (result == (int)Error.NoError && _def.ReceivedCountLimit < printInfo.ReceivedCount)
            {
                Log.OutputLog(LogLevel.Info, "Server count is over limit.[{0}] ReceivedCount={1}", in_printerID, printInfo.ReceivedCount);
                return true;
            }
            return false;
        }
        #endregion
    }
}
