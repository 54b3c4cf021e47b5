/*
 * Connects one family of printers to the shared Printer interface by combining an SLD700 SDK
 * instance (`_sdk`, for job control, status and events) with a PIC SDK instance (`_pic`, for
 * media, quality, paper length, DEVMODE and ICC profiles). Each printer ID maps to a PrinterKeys
 * entry in `_printers` that holds the SDK handle and printer name. Almost every method resolves
 * that entry through GetPrinter, which reopens a missing handle and returns an empty entry when
 * the ID is unknown or the SDK version check fails. Methods mostly return 0 on success, -1 when an
 * SDK or PIC call fails and -99 when no handle is open. A print job runs BeginTask, then Print
 * once per page, then EndTask. SDK callbacks find the printer ID from the handle and pass
 * progress, state changes and errors to the delegates stored by Initialize.
 */
using PRIVARA.OrderController.PIC;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using PRIVARA.OrderController.PrinterInterface.Utilities.PIC;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.SLD700;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Management;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Printers.Clipper
{
    using Error = PRIVARA.OrderController.SLD700.Error;
    using PicError = PRIVARA.OrderController.PIC.Error;
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling.", Justification = "reviewed")]
    internal class ClipperB : Printer
    {
        /// <summary>
        /// The delegates are stored before any handle is opened, so the callbacks registered in
        /// OpenSDK see them set. Connections of any other type are skipped, a null list opens
        /// nothing, and the result is 0 even when an open fails.
        /// </summary>
        public override int Initialize(Printer.ProgressDelegate in_Progress, Printer.StateChangeDelegate in_StateChange, Printer.ErrorNotifyDelegate in_ErrorNotify, IEnumerable<Printer.ConnectionInfo> in_connectPrinters)
        {
            _progress = in_Progress;
            _stateChange = in_StateChange;
            _errorNotify = in_ErrorNotify;

            _sdk.InitInstance();

            if (in_connectPrinters != null)
            {
                in_connectPrinters.Where(p => p.Type == Printer.Type.ClipperB).ForEach(p => OpenSDK(p.ID, p.Name));
            }

            return 0;
        }

        /// <summary>
        /// The delegates are cleared first, so callbacks that arrive while handles close are
        /// ignored by their null checks. ClosePrinter goes through GetPrinter, so an entry with no
        /// handle may be opened and then closed. Clear then drops any entries whose close failed
        /// before ExitInstance runs.
        /// </summary>
        public override int Finalize()
        {
            _progress = null;
            _stateChange = null;
            _errorNotify = null;

            _printers.Keys.ForEach(id => ClosePrinter(id));
            _printers.Clear();

            _sdk.ExitInstance();

            return 0;
        }

        /// <summary>
        /// Each registered printer becomes a ConnectionInfo with only Name (the model name) and
        /// Type set.
        /// </summary>
        public override int GetConnectedPrinterModels(out IEnumerable<Printer.ConnectionInfo> out_printerModels)
        {
            RegisteredPrinter[] registeredPrinters = null;
            var error = _sdk.EnumRegisteredPrinters(out registeredPrinters);

            // The model list is built before the SDK error is checked. A failed enumeration that
            // leaves registeredPrinters null yields an empty list.
            out_printerModels = (registeredPrinters ?? new RegisteredPrinter[0]).Select(p => new Printer.ConnectionInfo() { Name = p.szModelName, Type = Printer.Type.ClipperB }).ToArray();

            if (error != Error.SLD_NOERROR)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// IDs come from GetPrinterID, so a printer name already in `_printers` keeps its ID across
        /// calls.
        /// </summary>
        public override int GetConnectedPrinters(out Printer.PrinterInfo[] out_PrinterInfo, IEnumerable<string> in_connectionPermissionModels)
        {
            RegisteredPrinter[] registeredPrinters = null;
            var error = _sdk.EnumRegisteredPrinters(out registeredPrinters);
            out_PrinterInfo = (registeredPrinters ?? new RegisteredPrinter[0]).Select(p => new Printer.PrinterInfo()
            {
                ID = GetPrinterID(p.szPrinterName),
                Name = p.szPrinterName,
                ModelName = p.szModelName,
                Type = Printer.Type.ClipperB,
                Features = Printer.Features.BitmapPrint,
                LengthRange = _pic.GetPaperLengthRange(p.szPrinterName)
            })
            .ToArray();

            // OpenSDK runs for every enumerated printer before the enumeration error is checked.
            // It creates an entry for a new ID and leaves entries that already have a handle
            // unchanged.
            out_PrinterInfo.ToList().ForEach(p => OpenSDK(p.ID, p.Name));

            if (error != Error.SLD_NOERROR)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The search is linear over `_printers` and matches on Name. Example: if "P1" is stored
        /// under ID 5, a later enumeration reports "P1" as ID 5 again, while an unseen name gets a
        /// new KeyGenerator.UniqueID().
        /// </summary>
        private long GetPrinterID(string in_printerName)
        {
            var samePrinters = _printers.Where(p => p.Value.Name == in_printerName);
            if (samePrinters.Count() != 0) return samePrinters.First().Key;
            return KeyGenerator.UniqueID();
        }

        /// <summary>
        /// The SDK status is converted with ToStatus. With no open handle the result is Unknown and
        /// -99.
        /// </summary>
        public override int GetPrinterStatus(long in_printerID, out Printer.Status out_status)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                PrinterStatusInfo statusInfo = null;
                var error = _sdk.GetPrinterStatus(printerKeys.Handle, out statusInfo);

                // A failed status query or a missing status is reported as Unknown.
                if (error != Error.SLD_NOERROR || statusInfo == null)
                {
                    out_status = Printer.Status.Unknown;
                    return -1;
                }
                out_status = statusInfo.Status.ToStatus();
            }
            else
            {
                out_status = Printer.Status.Unknown;
                return -99;
            }

            return 0;
        }

        /// <summary>
        /// The data comes from the local Windows print server queue found by the stored name, not
        /// from the SDK handle, so IsSdkOpened is not checked. The result is -99 only when the
        /// queue lookup yields null.
        /// </summary>
        public override int GetPrinterInfo(long in_printerID, out Printer.PrinterInfo out_PrinterInfo)
        {
            var printerKeys = GetPrinter(in_printerID);
            using (var server = new LocalPrintServer())
            {
                var printQueue = server.GetPrintQueue(printerKeys.Name);

                if (printQueue != null)
                {
                    out_PrinterInfo = new Printer.PrinterInfo()
                    {
                        ID = in_printerID,
                        Name = printQueue.Name,
                        ModelName = printQueue.GetModel(),
                        Type = Printer.Type.ClipperB,
                        Features = Printer.Features.BitmapPrint,
                        LengthRange = _pic.GetPaperLengthRange(printQueue.Name)
                    };

                    return 0;
                }
            }

            out_PrinterInfo = new Printer.PrinterInfo();
            return -99;
        }

        /// <summary>
        /// The result holds exactly one PaperInfo for the loaded paper. Loaded uses the SDK width
        /// converted by ToAppMM and double.MaxValue as its height.
        /// </summary>
        public override int GetPaperInfo(long in_printerID, out Printer.PaperInfo[] out_PaperInfo)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                InfoPaper info = new InfoPaper();
                var error = _sdk.GetPrinterInformation(printerKeys.Handle, InfoID.PAPER, info);
                if (error == Error.SLD_NOERROR)
                {
                    out_PaperInfo = new Printer.PaperInfo[]
                    {
                        new Printer.PaperInfo()
                        {
                            // If the paper type has no entry in ClipperBDef.Papers, AppSurface
                            // is left at its default value.
                            AppSurface = ClipperBDef.Papers.Where(p => (long)p.SysSurface == info.PaperType).Select(p => p.AppSurface).FirstOrDefault(),
                            SysSurface = info.PaperType,
                            Loaded = new Size(info.PaperWidth.ToAppMM(), double.MaxValue),
                            Remaining = (long)(info.PaperRemaining * 10).ToAppMM()
                        }
                    };

                    return 0;
                }

                out_PaperInfo = new Printer.PaperInfo[] { };
                return -1;
            }
            out_PaperInfo = new Printer.PaperInfo[] { };
            return -99;
        }

        /// <summary>
        /// Only the spooler count comes from the SDK. ReceivedCountFromOtherClients is always 0.
        /// </summary>
        public override int GetPrintInfo(long in_printerID, out Printer.PrintInfo out_PrintInfo)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                PrintingInfo info = null;
                var error = _sdk.GetPrintingInformation(printerKeys.Handle, out info);
                if (error == Error.SLD_NOERROR)
                {
                    out_PrintInfo = new Printer.PrintInfo()
                    {
                        ReceivedCount = info.nInSpooler,
                        ReceivedCountFromOtherClients = 0,
                    };

                    return 0;
                }

                out_PrintInfo = new Printer.PrintInfo();
                return -1;
            }

            out_PrintInfo = new Printer.PrintInfo();
            return -99;
        }

        /// <summary>
        /// out_SupportedInfo starts as an empty array, so a null media or quality list for any
        /// media returns -1 and drops every entry built so far.
        /// </summary>
        public override int GetSupportedInfo(long in_printerID, out Printer.SupportedInfo[] out_SupportedInfo)
        {
            out_SupportedInfo = new Printer.SupportedInfo[] { };

            var printerKeys = GetPrinter(in_printerID);

            // まずメディアを取得
            var mediaList = _pic.GetMediaList(printerKeys.Name);
            if (mediaList == null) return -1;

            List<Printer.SupportedInfo> sujis = new List<Printer.SupportedInfo>(mediaList.Count());

            foreach (var medie in mediaList)
            {
                // メディアに紐づいた品質を取得
                var qualityList = _pic.GetPrintQualityList(printerKeys.Name, medie.lValue);
                if (qualityList == null) return -1;
                var sysQualities = qualityList.Select(q => q.nValue);


                // Qualities are combined by adding the integer values of AppPrintQuality. Example:
                // if the Papers entries for this media have qualities worth 1 and 2 and the PIC
                // list contains both system qualities, Qualities becomes 3, read as both flags.
                int quality = ClipperBDef.Papers
                    // 取得したメディアに紐づいた品質の中に使用している品質が含まれているか
                    .Where(p => p.SysSurface == medie.nValue && sysQualities.Contains(p.SysPrintQuality))
                    .Sum(p => (int)p.AppPrintQuality);

                // Media with no ClipperBDef.Papers entry are left out. AppSurface comes from the
                // first matching entry.
                if (ClipperBDef.Papers.Any(p => p.SysSurface == medie.nValue))
                {
                    sujis.Add(new Printer.SupportedInfo()
                    {
                        AppSurface = ClipperBDef.Papers.First(p => (p.SysSurface == medie.nValue)).AppSurface,
                        SysSurface = medie.nValue,
                        Qualities = (Printer.PrintQualities)quality,
                        BackPrint = false,
                        SurfaceName = _pic.GetString(StringItem.MEDIA, medie.lValue)
                    });
                }
            }
            out_SupportedInfo = sujis.ToArray();
            return 0;
        }


        /// <summary>
        /// Ink is read first. Paper comes from GetPaperInfo, whose error code (-1 or -99) is
        /// returned unchanged, leaving out_SupplyInfo as an empty SupplyInfo.
        /// </summary>
        public override int GetSupplyInfo(long in_printerID, out Printer.SupplyInfo out_SupplyInfo)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                out_SupplyInfo = new Printer.SupplyInfo();

                int error = 0;
                // インク情報を取得
                var inkInfo = new InfoInkCartridge();
                {
                    var error1 = _sdk.GetPrinterInformation(printerKeys.Handle, InfoID.INK, inkInfo);
                    // An ink query failure returns -1 before the paper is read.
                    if (error1 != Error.SLD_NOERROR) return -1;
                }

                // 用紙情報を取得
                Printer.PaperInfo[] papers = null;
                error = GetPaperInfo(in_printerID, out papers);
                if (error != 0) return error;

                out_SupplyInfo.Ink = inkInfo.InkRemainingAmount.ToInkInfo();
                out_SupplyInfo.Paper = papers;
                return 0;
            }

            out_SupplyInfo = new Printer.SupplyInfo();
            return -99;
        }

        /// <summary>
        /// The application surface and quality are mapped back to the SDK media and quality through
        /// the first matching ClipperBDef.Papers entry. The cast of in_Param throws
        /// InvalidCastException for any other parameter type.
        /// </summary>
        public override int GetProfilePath(long in_printerID, PrintParameter in_Param, out string out_profilePath)
        {
            out_profilePath = String.Empty;

            // プリンター情報の必要要素取得
            var printerKeys = GetPrinter(in_printerID);
            PrinterSpecifies printerSpecifies = null;
            var error = _pic.GetNamedPrinterSpecifies(printerKeys.Name, out printerSpecifies);
            if (error != PicError.SUCCEEDED) return -1;

            // ユーザー設定値から設定名検索
            var param = (ClipperBPrintParameter)in_Param;
            var design = ClipperBDef.Papers
                .FirstOrDefault(p => (p.AppSurface == param.Surface && (int)p.AppPrintQuality == param.Quality));

            // プロファイル名取得
            out_profilePath = printerSpecifies
                .GetICCProfilePath(
                    (Media)design.SysSurface,
                    ColorManagementEx.SELECT_ICC_PROFILE
                )
                .ElementAtOrDefault(design.SysPrintQuality - 1);

            return 0;
        }

        /// <summary>
        /// The entry leaves `_printers` only after a successful SDK close. A failed close keeps the
        /// entry and its handle, and -99 keeps an entry that has no handle.
        /// </summary>
        public override int ClosePrinter(long in_printerID)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                var error = _sdk.ClosePrinter(printerKeys.Handle);
                if (error == Error.SLD_NOERROR)
                {
                    _printers.Remove(in_printerID);
                }

                if (error != Error.SLD_NOERROR)
                {
                    return -1;
                }

                return 0;
            }

            return -99;
        }

        /// <summary>
        /// NotifyPrintCompletionEx is registered here as the completion callback for the job. The
        /// SDK job number is widened to long and becomes the task ID used by Print, EndTask and the
        /// callbacks.
        /// </summary>
        public override int BeginTask(long in_printerID, out long out_taskID)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                UInt32 task = 0;
                var error = _sdk.BeginJob(printerKeys.Handle, IntPtr.Zero, out task, NotifyPrintCompletionEx, IntPtr.Zero, null);

                if (error == Error.SLD_NOERROR)
                {
                    out_taskID = task;
                    return 0;
                }

                out_taskID = 0;
                return -1;
            }

            out_taskID = 0;
            return -99;
        }

        /// <summary>
        /// If no page reached the SentPage notice during Print, as with a single-page job, the
        /// notice for the task is sent here before the job is closed.
        /// </summary>
        public override int EndTask(long in_printerID, long in_taskID)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                SendSpoolingNotifyIfUnsent(in_printerID, in_taskID);

                var error = _sdk.EndJob(printerKeys.Handle, (uint)in_taskID);

                if (error != Error.SLD_NOERROR)
                {
                    return -1;
                }
                return 0;
            }

            return -99;
        }

        public override int PrintCancel(long in_printerID, long in_taskID)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                var error = _sdk.CancelJob(printerKeys.Handle, (uint)in_taskID);
                if (error != Error.SLD_NOERROR)
                {
                    return -1;
                }
                return 0;
            }

            return -99;
        }

        /// <summary>
        /// The SDK job is cancelled exactly as in PrintCancel. The (printer, task) pair is recorded
        /// in `_suspendJobs` so NotifyPrintCompletionEx passes isSuspending to GetProgress for
        /// later reports on this job.
        /// </summary>
        public override int PrintSuspend(long in_printerID, long in_taskID)
        {
            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                var error = _sdk.CancelJob(printerKeys.Handle, (uint)in_taskID);
                if (error == Error.SLD_NOERROR)
                {
                    _suspendJobs.TryAdd(Tuple.Create(in_printerID, in_taskID));
                    return 0;
                }
                return -1;
            }

            return -99;
        }

        /// <summary>
        /// The SentPage notice goes out only once a page of the task is already held in
        /// `_fileContainer`. Example: the first Print sees a count of 0 and sends nothing; the
        /// second sees 1 and sends the notice once for the task.
        /// </summary>
        public override int Print(long in_printerID, long in_taskID, PrintParameter in_Param, out long out_pageID)
        {
            if (_fileContainer.GetFileCount(in_printerID, in_taskID) != 0)
            {
                SendSpoolingNotifyIfUnsent(in_printerID, in_taskID);
            }

            var printerKeys = GetPrinter(in_printerID);

            if (printerKeys.IsSdkOpened)
            {
                var param = (ClipperBPrintParameter)in_Param;
                UInt32 page = 0;

                var error = Error.SLD_NOERROR;
                // The DEVMODE is built by the PIC SDK from the print parameter. A zero pointer
                // returns -1 without sending anything to the SDK.
                using (var devmode = _pic.GetDevMode(printerKeys.Name, param))
                {
                    if (devmode.UnManagedPtr != IntPtr.Zero)
                    {
                        error = _sdk.PrintRequest(printerKeys.Handle, (UInt32)in_taskID, PrintImageSource.BSTR, Marshal.StringToBSTR(param.Path),
                            null, param.Copies, out page, devmode.UnManagedPtr, false, null, IntPtr.Zero);
                    }
                    else
                    {
                        out_pageID = 0;
                        return -1;
                    }
                }

                // A successful page is recorded with its copies and path. NotifyPrintCompletionEx
                // removes it when the SDK reports PrintedPage.
                if (error == Error.SLD_NOERROR)
                {
                    out_pageID = page;
                    _fileContainer.Add(in_printerID, in_taskID, out_pageID, param.Copies, param.Path);
                    return 0;
                }

                out_pageID = 0;
                return -1;
            }

            out_pageID = 0;
            return -99;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first hit: SDK version mismatch, then
        /// printer status, then printer lock, then cleaning.
        /// </summary>
        public override bool IsUnavailable(long in_printerID)
        {
            #region SDKが正しくないので続行不可
            if (!IsSdkVersionMatched)
            {
                SdkVersionInfo verInfo = null;
                _sdk.GetSDKVersion(out verInfo);
                System.Diagnostics.Trace.WriteLine(String.Format("SDK Version is mismatched. -> ver{0}", verInfo.SDKVersionInfo));
                return true;
            }
            #endregion

            #region プリンターの状態異常
            // GetPrinterStatus also reports Unknown when no handle is open or the status query
            // fails, so such printers count as unavailable.
            Printer.Status status = Status.Unknown;
            GetPrinterStatus(in_printerID, out status);
            switch (status)
            {
                case Printer.Status.Unknown:
                case Printer.Status.OffLine:
                case Printer.Status.Maintaining:
                    return true;
            }
            #endregion

            #region プリンタールックやプリントロックに入っているかどうか
            var printerKeys = GetPrinter(in_printerID);
            if (printerKeys.IsSdkOpened)
            {
                // A failed CheckLock call is ignored, and the next check still runs.
                LockState procEnd = LockState.UNLOCKED;
                Error error = _sdk.CheckLock(printerKeys.Handle, LockTargets.PRINTER_LOCK, out procEnd);
                if (error == Error.SLD_NOERROR)
                {
                    if (procEnd == LockState.LOCKED) return true;
                }

                error = _sdk.CheckLock(printerKeys.Handle, LockTargets.CLEANING, out procEnd);
                if (error == Error.SLD_NOERROR)
                {
                    if (procEnd == LockState.PROCESSING) return true;
                }
            }
            #endregion

            return false;
        }

        /// <summary>
        /// Always reports the printer as not busy.
        /// </summary>
        public override bool IsBusy(long in_printerID)
        {
            return false;
        }

        /// <summary>
        /// CreateReplyInfo decides whether the SDK can take the reply. Item1 selects that path, and
        /// Item2 and Item3 are passed to ResetEventEx.
        /// </summary>
        public override int ErrorReply(long in_printerID, Printer.ErrorReplyInfo in_info)
        {
            var printerKeys = GetPrinter(in_printerID);
            if (printerKeys.IsSdkOpened)
            {
                var reply = _errorHelper.CreateReplyInfo(in_info);
                if (reply.Item1)
                {
                    var error = _sdk.ResetEventEx(printerKeys.Handle, reply.Item2, reply.Item3);
                    if (error != Error.SLD_NOERROR)
                    {
                        return -1;
                    }
                    return 0;
                }
                else
                {
                    // An error the SDK cannot take is sent back through the error delegate with
                    // occurred set to false.
                    if (_errorNotify != null)
                    {
                        var info = new Printer.ErrorInfo()
                        {
                            ErrorID = in_info.ErrorID,
                            ErrorSubID = in_info.ErrorSubID,
                            Occurred = in_info.Occurred,
                            Option = in_info.Option
                        };
                        _errorNotify(in_printerID, printerKeys.Name, info, false);
                    }
                }
                return 0;  // 未対応のエラーの場合は正常終了扱いにして、メッセージ表示
            }

            return -99;
        }

        /// <summary>
        /// out_retValues stays null except for GetAppPreset. Unknown operations return -1000.
        /// </summary>
        public override int Operate(long in_printerID, OperationType in_operation, IEnumerable<object> in_args, out IEnumerable<object> out_retValues)
        {
            out_retValues = null;
            switch (in_operation)
            {
                case OperationType.GetAppPreset:
                    // The preset holds only the borderless margin read from the PIC SDK by printer
                    // name, and an open handle is not required.
                    var printerKeys = GetPrinter(in_printerID);
                    out_retValues = new object[]
                    {
                        new AppPresetData()
                        {
                            mmPrintMargin = _pic.GetBorderlessPrintMargin(printerKeys.Name)
                        }
                    };
                    return 0;

                case OperationType.CallAppInformation:
                    ShowPrinterWindow(in_printerID);
                    return 0;

                case OperationType.CallAppSetting:
                    ShowMaintenanceWindow(in_printerID);
                    return 0;

                default:
                    return -1000;
            }

        }


        /// <summary>
        /// A zero Handle means no SDK connection. GetPrinter returns a new, unstored instance for
        /// unknown IDs, so callers simply see IsSdkOpened as false.
        /// </summary>
        private class PrinterKeys
        {
            public IntPtr Handle { get; set; }

            public string Name { get; set; }

            public bool IsSdkOpened
            {
                get { return Handle != IntPtr.Zero; }
            }
        }

        private readonly SLD700SDK _sdk = new SLD700SDK(ClipperBDef.LibraryPath);
        private readonly ManagedPicSDK _pic = new ManagedPicSDK(InternalVersion.PIC_VERSION_PIC2);
        private readonly ClipperBErrorHelper _errorHelper = new ClipperBErrorHelper();


        /// <summary>
        /// The callbacks search this map by handle value to recover the printer ID.
        /// </summary>
        private readonly IDictionary<long/*printerID*/, PrinterKeys> _printers = new ConcurrentDictionary<long, PrinterKeys>();

        /// <summary>
        /// Holds (printerID, taskID) pairs cancelled through PrintSuspend.
        /// </summary>
        private readonly ConcurrentHashSet<Tuple<long, long>> _suspendJobs = new ConcurrentHashSet<Tuple<long, long>>();
        /// <summary>
        /// Holds (printerID, taskID) pairs that already got the SentPage notice, so it is sent at
        /// most once per pair.
        /// </summary>
        private readonly ConcurrentHashSet<Tuple<long, long>> _spoolingJobs = new ConcurrentHashSet<Tuple<long, long>>();

        /// <summary>
        /// Tracks pages accepted by the SDK but not yet reported printed. Print uses its count to
        /// decide on the SentPage notice.
        /// </summary>
        private readonly FileContainer _fileContainer = new FileContainer();

        private Printer.ProgressDelegate _progress;
        private Printer.StateChangeDelegate _stateChange;
        private Printer.ErrorNotifyDelegate _errorNotify;

        #region SDK関係
        /// <summary>
        /// A null value means the version has not been checked yet. It is assigned only once, so
        /// the first result, true or false, is kept for the life of the instance.
        /// </summary>
        private Boolean? _isSdkVerMatched = null;

        private bool IsSdkVersionMatched
        {
            get
            {
                if (_isSdkVerMatched == null)
                {
                    SdkVersionInfo verInfo = null;
                    _sdk.GetSDKVersion(out verInfo);

                    var result = false;

                    // Each ';'-separated pattern in the SLD700 setting is compared field by field
                    // against the SDK version string, and a match against any pattern sets
                    // the result. A "*" field matches any value, so the version 1.2.3 matches the
                    // pattern 1.*.3.
                    var verInfos = Properties.Settings.Default.SLD700.Split(';');

                    foreach (string verInfo2 in verInfos)
                    {
                        String[] arrayA = verInfo.SDKVersionInfo.Split('.');
                        //Settingsファイルから取得＆分割
                        String[] arrayB = verInfo2.Split('.');

                        // The loop runs over the fields of the SDK version, so a pattern with
                        // fewer '.'-separated fields than the version does not match.
                        // Fields in the pattern beyond the length of the
                        // version are ignored.
                        bool matched = arrayB.Length >= arrayA.Length;
                        for (int i = 0; matched && i < arrayA.Length; i++)
                        {
                            // Fields are compared as plain strings, so "01" does not match "1".
                            if (arrayB[i] != "*") matched &= (arrayA[i] == arrayB[i]);
                        }
                        result |= matched;
                    }

                    _isSdkVerMatched = result;
                }
                return _isSdkVerMatched ?? false;
            }
        }
        #endregion


        #region プリンター操作
        /// <summary>
        /// For a known ID without a handle, OpenSDK is retried, so a printer that was offline when
        /// first enumerated gets a handle on a later call. The stored instance is returned, so a
        /// handle opened here is seen by later callers.
        /// </summary>
        private PrinterKeys GetPrinter(long in_printerID)
        {
            if (!_printers.ContainsKey(in_printerID)) return new PrinterKeys();
            if (!IsSdkVersionMatched) return new PrinterKeys();

            if (!_printers[in_printerID].IsSdkOpened) OpenSDK(in_printerID, _printers[in_printerID].Name);
            return _printers[in_printerID];
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope.", Justification = "reviewed")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods.", Justification = "reviewed")]
        private Error OpenSDK(long in_printerID, string in_printerName)
        {
            var error = Error.SLD_NOERROR;

            if (!_printers.ContainsKey(in_printerID) || !_printers[in_printerID].IsSdkOpened)
            {
                _printers[in_printerID] = new PrinterKeys()
                {
                    Handle = IntPtr.Zero,
                    Name = in_printerName
                };

                IntPtr handle = IntPtr.Zero;
                // CanOpen probes with a temporary handle that has no callbacks. Only a printer
                // that answers and is not offline gets the handle with callbacks registered.
                if (CanOpen(in_printerName))
                {
                    error = _sdk.OpenPrinterEx(in_printerName, out handle, NotifyEvent, null, null, null, NotifyStateChange);

                    if (error == Error.SLD_NOERROR)
                    {
                        // The result of InitializePrinter is not checked. The flags ask it to
                        // check locks and fetch status.
                        _sdk.InitializePrinter(handle, InitializeFlags.CHECK_LOCK | InitializeFlags.GET_STATUS);
                        // Until this assignment, callbacks from this handle find no entry in
                        // `_printers`.
                        _printers[in_printerID].Handle = handle;
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// The probe handle is closed in finally even if the status query throws, so no probe
        /// handle stays open.
        /// </summary>
        private bool CanOpen(string in_printerName)
        {
            IntPtr handle = IntPtr.Zero;
            try
            {
                bool result = true;
                Error error = _sdk.OpenPrinterEx(in_printerName, out handle, null, null, null, null, null);
                result &= (error == Error.SLD_NOERROR);

                PrinterStatusInfo status = null;
                error = _sdk.GetPrinterStatus(handle, out status);
                result &= (error == Error.SLD_NOERROR);
                // If the open or the status query failed, status may be null, and the printer
                // is then treated as not openable.
                result = result && status != null && (status.Status != PrinterStatus.SLD_OFFLINE);

                return result;
            }
            finally
            {
                if (handle != IntPtr.Zero)
                {
                    _sdk.ClosePrinter(handle);
                }
            }
        }

        #endregion

        #region 情報
        /// <summary>
        /// 情報画面
        /// </summary>
        /// <param name="in_printerID"></param>
        private void ShowPrinterWindow(long in_printerID)
        {
            // Nothing happens without an open handle.
            var printerKeys = GetPrinter(in_printerID);

            // SDKが開いているならおｋ
            if (printerKeys.IsSdkOpened)
            {
                InfoSTM sdkStateInfo = new InfoSTM();
                sdkStateInfo.StmState = STM._NO;

                try
                {
                    // 情報画面呼び出し時右矢印の処理がNGなので暫定対応で右矢印の処理を止めておく
                    sdkStateInfo.StmState = STM._NO;
                    _sdk.SetPrinterInformation(printerKeys.Handle, InfoID.STM, sdkStateInfo);

                    PrinterSpecifies printerSpecifies = null;
                    _pic.GetNamedPrinterSpecifies(printerKeys.Name, out printerSpecifies);
                    // The window comes from the printer specifics, or from a modeless print dialog
                    // when that returns null. Close is called on it before STM is set back.
                    var printerWindow = printerSpecifies.PrinterWindow() ?? _pic.PrintDialogModeless(printerKeys.Name);
                    if (printerWindow != null)
                    {
                        printerWindow.Close();
                    }
                }
                finally
                {
                    // STM is restored to _YES in finally, so it returns even if the window call
                    // throws.
                    sdkStateInfo.StmState = STM._YES;
                    _sdk.SetPrinterInformation(printerKeys.Handle, InfoID.STM, sdkStateInfo);
                }
            }
        }
        #endregion

        #region メンテナンス
        /// <summary>
        /// メンテナンス画面
        /// </summary>
        /// <param name="in_printerID"></param>
        private void ShowMaintenanceWindow(long in_printerID)
        {
            // MaintenancePath gives the executable in Item1 and its arguments in Item2.
            var printerKeys = GetPrinter(in_printerID);

            // 実行ファイルのパス
            var path = ClipperBDef.MaintenancePath(printerKeys.Name);

            // 多重起動をさせないため
            Process.GetProcessesByName(Path.GetFileNameWithoutExtension(path.Item1)).ToList().ForEach(p =>
            {
                // Running programs with the same process name are brought to the front.
                // Process.Close only releases the Process object and does not end the running
                // program.
                Microsoft.VisualBasic.Interaction.AppActivate(p.Id);
                p.Close();
            });

            using (var proc = Process.Start(path.Item1, path.Item2))
            {
                // The call waits until the started program is idle for input before the Process
                // object is disposed.
                proc.WaitForInputIdle();
            }
        }
        #endregion

        #region SDKイベント
        /// <summary>
        /// The printer ID is recovered from the callback handle and falls back to 0 when no entry
        /// matches. Reports that GetProgress maps to Unknown are dropped.
        /// </summary>
        private void NotifyPrintCompletionEx(PrintCompletionInfoEx in_pPrintCompletionInfoEx)
        {
            if (_progress != null)
            {
                var printerID = _printers.FirstOrDefault(p => p.Value.Handle == in_pPrintCompletionInfoEx.pPrinterHandle).Key;
                long taskID = in_pPrintCompletionInfoEx.nJobID;
                long pageID = in_pPrintCompletionInfoEx.nPageID;
                var isSuspending = _suspendJobs.Contains(Tuple.Create(printerID, taskID));
                var progress = in_pPrintCompletionInfoEx.GetProgress(isSuspending);

                if (progress != Printer.Progress.Unknown)
                {
                    if (progress == Printer.Progress.PrintedPage)
                    {
                        _fileContainer.Remove(printerID, taskID, pageID);
                    }
                    _progress(printerID, taskID, pageID, progress);
                }
            }
        }

        /// <summary>
        /// Only printer state events are forwarded, with the new and old SDK statuses converted by
        /// ToStatus. Other change objects are ignored.
        /// </summary>
        private void NotifyStateChange(StateChangeObject in_eChangeObject, object in_pChangeInfo)
        {
            if (_stateChange != null)
            {
                // プリンタ情報取得
                if (in_eChangeObject == StateChangeObject._PRINTER_STATE_INFO)
                {
                    var info = (PrinterStateChangeInfo)in_pChangeInfo;

                    // prinetrIDを取得する
                    var printerID = _printers.FirstOrDefault(p => p.Value.Handle == info.pPrinterHandle).Key;

                    _stateChange(printerID, info.stNewStatus.Status.ToStatus(), info.stOldStatus.Status.ToStatus());

                }
            }
        }

        /// <summary>
        /// A cleared event is reported with occurred set to false and a default Occurred time, so
        /// receivers can tell it from a new error.
        /// </summary>
        private void NotifyEvent(EventInfo in_EventInfo)
        {
            if (_errorNotify != null)
            {
                // 取得したpPrinterHandleからprinterIDを逆引きする
                var printer = _printers.FirstOrDefault(p => p.Value.Handle == in_EventInfo.pPrinterHandle);

                var occurred = in_EventInfo.IsEventOccurred == EventFlag.SLD_EVENT_Occurred;
                var info = _errorHelper.CreateErrorInfo(in_EventInfo);
                if (!occurred) info.Occurred = default(DateTime);

                _errorNotify(printer.Key, printer.Value.Name, info, occurred);
            }
        }

        /// <summary>
        /// The notice uses page ID 0 and reports the task as SentPage. Adding the pair afterward
        /// keeps Print and EndTask from sending it again.
        /// </summary>
        private void SendSpoolingNotifyIfUnsent(long in_printerID, long in_taskID)
        {
            var pair = Tuple.Create(in_printerID, in_taskID);
            if (!_spoolingJobs.Contains(pair))
            {
                _progress(in_printerID, in_taskID, 0, Printer.Progress.SentPage);
                _spoolingJobs.TryAdd(pair);
            }
        }
        #endregion
    }
}
