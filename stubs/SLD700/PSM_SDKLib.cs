// Stand-in for the entry points of the SLD700 printer SDK (PSM_SDKLib.dll) and for the printer
// behind them; neither can be had here. It holds one registered printer, hands out printer
// handles, keeps the information blocks that are set, accepts print jobs and reports their
// progress and completion through the callbacks given at open and at BeginJob. Like the device,
// it reports on a worker after the call has returned. Results are the SDK's codes (0 = no error).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

internal static unsafe class PSM_SDKLib
{
    private const int NO_ERROR = 0, PARAMETER_ERROR = -1, INVALID_PRINTER = -2, NOT_OPEN_PRINTER = -3,
        NOT_RESET_EVENT = -11, NOT_GET_INFORMATION = -8, NOT_SET_INFORMATION = -12, PRINT_FAILED_REQUEST = -200,
        PRINT_SEQUENCE_ERROR = -201;
    private const int STATUS_STANDBY = 0, STATUS_PRINTING = 1;
    private const int INFO_PAPER = 2, INFO_INKCARTRIDGE = 3, INFO_STM = 106;
    private const int SOURCE_STREAM = 1;
    private const int OBJECT_JOB = 0, OBJECT_PRINT = 1, RESULT_SUCCESS = 0, RESULT_CANCEL = 1;
    private const int LOCK_UNLOCKED = 0, LOCK_SOMEONE = 2;

    private delegate void PSM_NOTIFY(IntPtr in_pInfo);
    private delegate void PSM_NOTIFY_STATE(int in_eChangeObject, IntPtr in_pChangeInfo);

    private sealed class Printer
    {
        public string Name, Model, SerialNo, UsbId;
        public int Status = STATUS_STANDBY;
        public int Locks;
        public int Pending;
        public readonly Dictionary<int, byte[]> Infos = new Dictionary<int, byte[]>();
    }

    private sealed class Session
    {
        public Printer Printer;
        public IntPtr NotifyEvent, NotifyCompletion, NotifyMaintenanceCompletion, NotifyInitializeCompletion, NotifyStateChange;
    }

    private sealed class Job
    {
        public int Handle;
        public string DocumentName;
        public IntPtr NotifyCompletionEx, OptionalPrintDraw;
        public int Optional;
        public uint NextPage = 1;
        public int Pending, Printed;
        public bool Ended, Canceled;
    }

    private static readonly object _sync = new object();
    private static readonly Printer[] _registered = { CreatePrinter("SLD700", "SLD700", "S00001", "USB001") };
    private static readonly Dictionary<int, Session> _sessions = new Dictionary<int, Session>();
    private static readonly Dictionary<uint, Job> _jobs = new Dictionary<uint, Job>();
    private static Task _worker = Task.FromResult(0);
    private static int _instances, _lastHandle;
    private static uint _lastJob;

    private static Printer CreatePrinter(string in_name, string in_model, string in_serialNo, string in_usbId)
    {
        var printer = new Printer { Name = in_name, Model = in_model, SerialNo = in_serialNo, UsbId = in_usbId };
        // Loaded roll: media 705 (the driver's first glossy paper), 6500 cm left, 102 mm wide.
        printer.Infos[INFO_PAPER] = Block(new PSM_INFO_PAPER { nPaperType = 705, nPaperRemaining = 6500, nPaperWidth = 102 });
        var ink = new PSM_INFO_INKCARTRIDGE();
        for (int i = 0; i < 6; i++) ink.nInkRemainingAmount[i] = 100;
        printer.Infos[INFO_INKCARTRIDGE] = Block(ink);
        printer.Infos[INFO_STM] = Block(new PSM_INFO_STM());
        return printer;
    }

    private static byte[] Block<T>(T in_value) where T : unmanaged
    {
        var bytes = new byte[sizeof(T)];
        fixed (byte* p = bytes) *(T*)p = in_value;
        return bytes;
    }

    internal static int PSM_InitInstance()
    {
        lock (_sync) _instances++;
        return NO_ERROR;
    }

    internal static int PSM_ExitInstance()
    {
        lock (_sync)
        {
            if (_instances > 0 && --_instances == 0) _sessions.Clear();
        }
        return NO_ERROR;
    }

    internal static int PSM_EnumRegisteredPrinters(PSM_REGISTEREDPRINTER* io_pPrinters, int* io_pCount)
    {
        if (io_pCount == null) return PARAMETER_ERROR;
        if (io_pPrinters != null)
        {
            int count = Math.Min(*io_pCount, _registered.Length);
            for (int i = 0; i < count; i++)
            {
                Module1.WriteString(io_pPrinters[i].szPrinterName, 256, _registered[i].Name);
                Module1.WriteString(io_pPrinters[i].szModelName, 32, _registered[i].Model);
                Module1.WriteString(io_pPrinters[i].szSerialNo, 32, _registered[i].SerialNo);
                Module1.WriteString(io_pPrinters[i].szUSBID, 32, _registered[i].UsbId);
            }
        }
        *io_pCount = io_pPrinters == null ? _registered.Length : Math.Min(*io_pCount, _registered.Length);
        return NO_ERROR;
    }

    internal static int PSM_OpenPrinterEx(char* in_szPrinterName, void** out_pHandle, IntPtr in_pNotifyEvent, IntPtr in_pNotifyCompletion,
        IntPtr in_pNotifyMaintenanceCompletion, IntPtr in_pNotifyInitializeCompletion, IntPtr in_pNotifyStateChange)
    {
        if (in_szPrinterName == null || out_pHandle == null) return PARAMETER_ERROR;
        var name = new string(in_szPrinterName);
        lock (_sync)
        {
            if (_instances == 0) return NOT_OPEN_PRINTER;
            var printer = _registered.FirstOrDefault(p => p.Name == name);
            if (printer == null) return INVALID_PRINTER;
            int handle = ++_lastHandle;
            _sessions[handle] = new Session
            {
                Printer = printer,
                NotifyEvent = in_pNotifyEvent,
                NotifyCompletion = in_pNotifyCompletion,
                NotifyMaintenanceCompletion = in_pNotifyMaintenanceCompletion,
                NotifyInitializeCompletion = in_pNotifyInitializeCompletion,
                NotifyStateChange = in_pNotifyStateChange
            };
            *out_pHandle = (void*)handle;
        }
        return NO_ERROR;
    }

    internal static int PSM_ClosePrinter(void* in_pHandle)
    {
        lock (_sync) return _sessions.Remove((int)in_pHandle) ? NO_ERROR : INVALID_PRINTER;
    }

    internal static int PSM_InitializePrinter(void* in_pHandle, int in_eFlags)
    {
        int handle = (int)in_pHandle;
        Session session;
        lock (_sync)
        {
            if (!_sessions.TryGetValue(handle, out session)) return INVALID_PRINTER;
        }
        // No initialization is done here. The flag is only echoed back in a completion posted to
        // the worker, and that completion always carries NO_ERROR, whereas the real library
        // reports the printer's own outcome, which can be a failure.
        Post(() => Notify(session.NotifyInitializeCompletion, new PSM_INITIALIZECOMPLETEINFO { pPrinterHandle = handle, eInitializeFlag = in_eFlags, nResult = NO_ERROR }));
        return NO_ERROR;
    }

    internal static int PSM_GetPrinterStatus(void* in_pHandle, PSM_PRINTERSTATUS* out_pStatus)
    {
        lock (_sync)
        {
            Session session;
            if (!_sessions.TryGetValue((int)in_pHandle, out session)) return INVALID_PRINTER;
            out_pStatus->eStatus = session.Printer.Status;
        }
        return NO_ERROR;
    }

    internal static int PSM_GetPrinterInformation(void* in_pHandle, int in_eInfoID, void* out_pInfo)
    {
        lock (_sync)
        {
            Session session;
            if (!_sessions.TryGetValue((int)in_pHandle, out session)) return INVALID_PRINTER;
            byte[] block;
            if (out_pInfo == null || !session.Printer.Infos.TryGetValue(in_eInfoID, out block)) return NOT_GET_INFORMATION;
            Marshal.Copy(block, 0, (IntPtr)out_pInfo, block.Length);
        }
        return NO_ERROR;
    }

    internal static int PSM_SetPrinterInformation(void* in_pHandle, int in_eInfoID, void* in_pInfo)
    {
        lock (_sync)
        {
            Session session;
            if (!_sessions.TryGetValue((int)in_pHandle, out session)) return INVALID_PRINTER;
            byte[] block;
            if (in_pInfo == null || !session.Printer.Infos.TryGetValue(in_eInfoID, out block)) return NOT_SET_INFORMATION;
            Marshal.Copy((IntPtr)in_pInfo, block, 0, block.Length);
        }
        return NO_ERROR;
    }

    internal static int PSM_GetPrintingInformation(void* in_pHandle, PSM_PRINTING_INFO* out_pInfo)
    {
        lock (_sync)
        {
            Session session;
            if (!_sessions.TryGetValue((int)in_pHandle, out session)) return INVALID_PRINTER;
            out_pInfo->pPrinterHandle = (int)in_pHandle;
            out_pInfo->nSDKTotal = _jobs.Values.Where(j => j.Handle == (int)in_pHandle).Sum(j => j.Pending);
            out_pInfo->nInSpooler = session.Printer.Pending;
        }
        return NO_ERROR;
    }

    internal static int PSM_GetSDKVersion(PSM_SDKVERSIONINFO* out_pVersion)
    {
        if (out_pVersion == null) return PARAMETER_ERROR;
        // The version is a fixed string in this stub, whereas the real library reports the version
        // of the build that is loaded.
        Module1.WriteString(out_pVersion->szSDKVersionInfo, 32, "2.0.0.0");
        return NO_ERROR;
    }

    /// <summary>
    /// Nothing in this stub ever sets Locks, so every check answers LOCK_UNLOCKED, whereas the real
    /// printer can report a lock held elsewhere.
    /// </summary>
    internal static int PSM_CheckLock(void* in_pHandle, int in_eTargets, int* out_pState)
    {
        lock (_sync)
        {
            Session session;
            if (!_sessions.TryGetValue((int)in_pHandle, out session)) return INVALID_PRINTER;
            *out_pState = (session.Printer.Locks & in_eTargets) != 0 ? LOCK_SOMEONE : LOCK_UNLOCKED;
        }
        return NO_ERROR;
    }

    /// <summary>The stand-in printer raises no events, so there is never one to reset.</summary>
    internal static int PSM_ResetEventEx(void* in_pHandle, int in_nEventCode, int in_eButton)
    {
        lock (_sync) return _sessions.ContainsKey((int)in_pHandle) ? NOT_RESET_EVENT : INVALID_PRINTER;
    }

    internal static int PSM_BeginJob(void* in_pHandle, char* in_szDocumentName, uint* out_pJobID, IntPtr in_pNotifyPrintCompletionEx, void* in_pOptional, IntPtr in_pOptionalPrintDraw)
    {
        if (out_pJobID == null) return PARAMETER_ERROR;
        lock (_sync)
        {
            if (!_sessions.ContainsKey((int)in_pHandle)) return INVALID_PRINTER;
            uint jobID = ++_lastJob;
            _jobs[jobID] = new Job
            {
                Handle = (int)in_pHandle,
                DocumentName = in_szDocumentName == null ? string.Empty : new string(in_szDocumentName),
                NotifyCompletionEx = in_pNotifyPrintCompletionEx,
                OptionalPrintDraw = in_pOptionalPrintDraw,
                Optional = (int)in_pOptional
            };
            *out_pJobID = jobID;
        }
        return NO_ERROR;
    }

    internal static int PSM_PrintRequest(void* in_pHandle, uint in_nJobID, int in_eImageSource, void* in_pImage, PSM_PRINTSETTING_EX* in_pPrintSetting,
        int in_nCopies, uint* out_pPageID, void* in_pDevMode, int in_bOptionalDraw, _PSMRect* in_pMargins, void* in_pOptional)
    {
        // Only the presence of the arguments is checked, plus the file's existence for a file
        // source. The image, print settings, DEVMODE and margins are never read, so nothing is
        // rendered, whereas the real library prints the image with those settings and can reject
        // bad ones.
        if (in_pImage == null || in_nCopies < 1 || out_pPageID == null || (in_pDevMode == null && in_pPrintSetting == null)) return PARAMETER_ERROR;
        // The printer reads a file source itself, so a path it cannot open fails the request.
        if (in_eImageSource != SOURCE_STREAM && !File.Exists(new string((char*)in_pImage))) return PRINT_FAILED_REQUEST;
        Job job;
        Printer printer;
        uint pageID;
        lock (_sync)
        {
            Session session;
            if (!_sessions.TryGetValue((int)in_pHandle, out session)) return INVALID_PRINTER;
            if (!_jobs.TryGetValue(in_nJobID, out job) || job.Handle != (int)in_pHandle || job.Ended) return PRINT_SEQUENCE_ERROR;
            printer = session.Printer;
            pageID = job.NextPage++;
            job.Pending++;
            printer.Pending++;
            *out_pPageID = pageID;
        }
        int optional = (int)in_pOptional;
        bool draw = in_bOptionalDraw != 0;
        Post(() => PrintPage(printer, job, in_nJobID, pageID, in_nCopies, draw, optional));
        return NO_ERROR;
    }

    internal static int PSM_EndJob(void* in_pHandle, uint in_nJobID)
    {
        return CloseJob(in_pHandle, in_nJobID, false);
    }

    internal static int PSM_CancelJob(void* in_pHandle, uint in_nJobID)
    {
        return CloseJob(in_pHandle, in_nJobID, true);
    }

    private static int CloseJob(void* in_pHandle, uint in_nJobID, bool in_cancel)
    {
        Job job;
        lock (_sync)
        {
            if (!_sessions.ContainsKey((int)in_pHandle)) return INVALID_PRINTER;
            if (!_jobs.TryGetValue(in_nJobID, out job) || job.Handle != (int)in_pHandle || job.Ended) return PRINT_SEQUENCE_ERROR;
            job.Ended = true;
            job.Canceled = in_cancel;
            if (job.Pending != 0) return NO_ERROR;
        }
        Post(() => FinishJob(job, in_nJobID));
        return NO_ERROR;
    }

    private static void PrintPage(Printer in_printer, Job in_job, uint in_nJobID, uint in_nPageID, int in_nCopies, bool in_draw, int in_optional)
    {
        bool canceled;
        lock (_sync) canceled = in_job.Canceled;
        if (!canceled)
        {
            SetStatus(in_printer, STATUS_PRINTING);
            if (in_draw)
            {
                Notify(in_job.OptionalPrintDraw, new PSM_OPTIONAL_PRINT_DRAW_INFO { pPrinterHandle = in_job.Handle, nJobID = (int)in_nJobID, nPrintID = (int)in_nPageID, pOptional = in_optional });
            }
            for (int copy = 1; copy <= in_nCopies; copy++)
            {
                NotifyPage(in_job, in_nJobID, in_nPageID, RESULT_SUCCESS, copy, in_nCopies);
            }
        }
        else
        {
            NotifyPage(in_job, in_nJobID, in_nPageID, RESULT_CANCEL, in_nCopies, in_nCopies);
        }
        bool finished;
        lock (_sync)
        {
            // Pages use up nothing here: the paper and ink blocks keep their values, whereas on
            // the real device the remaining paper and ink fall as it prints.
            in_printer.Pending--;
            in_job.Pending--;
            if (!canceled) in_job.Printed++;
            finished = in_job.Ended && in_job.Pending == 0;
        }
        if (finished) FinishJob(in_job, in_nJobID);
    }

    private static void NotifyPage(Job in_job, uint in_nJobID, uint in_nPageID, int in_result, int in_copy, int in_copies)
    {
        Notify(in_job.NotifyCompletionEx, new PSM_PRINTCOMPLETIONINFO_EX
        {
            pPrinterHandle = in_job.Handle, nJobID = (int)in_nJobID, nPageID = (int)in_nPageID, eCompleteObject = OBJECT_PRINT,
            eCompleteResult = in_result, stPrintProgress = new _PSMRational { nNumerator = in_copy, nDenominator = in_copies }
        });
    }

    private static void FinishJob(Job in_job, uint in_nJobID)
    {
        Session session;
        lock (_sync)
        {
            _jobs.Remove(in_nJobID);
            _sessions.TryGetValue(in_job.Handle, out session);
        }
        Notify(in_job.NotifyCompletionEx, new PSM_PRINTCOMPLETIONINFO_EX
        {
            pPrinterHandle = in_job.Handle, nJobID = (int)in_nJobID, eCompleteObject = OBJECT_JOB, eCompleteResult = in_job.Canceled ? RESULT_CANCEL : RESULT_SUCCESS,
            stPrintProgress = new _PSMRational { nNumerator = in_job.Printed, nDenominator = in_job.Printed }
        });
        if (session != null)
        {
            var info = new PSM_PRINTCOMPLETIONINFO { pPrinterHandle = in_job.Handle, nNumber = in_job.Printed };
            Module1.WriteString(info.szDocumentName, 128, in_job.DocumentName);
            Notify(session.NotifyCompletion, info);
            bool idle;
            lock (_sync) idle = session.Printer.Pending == 0;
            if (idle) SetStatus(session.Printer, STATUS_STANDBY);
        }
    }

    /// <summary>Changes the printer's status and tells every open handle on it that asked.</summary>
    private static void SetStatus(Printer in_printer, int in_status)
    {
        KeyValuePair<int, Session>[] sessions;
        int old;
        lock (_sync)
        {
            old = in_printer.Status;
            if (old == in_status) return;
            in_printer.Status = in_status;
            sessions = _sessions.Where(s => s.Value.Printer == in_printer).ToArray();
        }
        foreach (var s in sessions.Where(s => s.Value.NotifyStateChange != IntPtr.Zero))
        {
            var info = new PSM_PRINTER_STATE_CHANGE_INFO
            {
                pPrinterHandle = s.Key,
                stNewStatus = new PSM_PRINTERSTATUS { eStatus = in_status },
                stOldStatus = new PSM_PRINTERSTATUS { eStatus = old }
            };
            var block = (PSM_PRINTER_STATE_CHANGE_INFO*)Module1.@new((uint)sizeof(PSM_PRINTER_STATE_CHANGE_INFO));
            try
            {
                *block = info;
                Marshal.GetDelegateForFunctionPointer(s.Value.NotifyStateChange, typeof(PSM_NOTIFY_STATE)).DynamicInvoke(0, (IntPtr)block);
            }
            finally
            {
                Module1.delete(block);
            }
        }
    }

    /// <summary>Hands a record to a callback for the length of the call; a zero callback is skipped.</summary>
    private static void Notify<T>(IntPtr in_pCallBack, T in_info) where T : unmanaged
    {
        if (in_pCallBack == IntPtr.Zero) return;
        var block = (T*)Module1.@new((uint)sizeof(T));
        try
        {
            *block = in_info;
            Marshal.GetDelegateForFunctionPointer(in_pCallBack, typeof(PSM_NOTIFY)).DynamicInvoke((IntPtr)block);
        }
        finally
        {
            Module1.delete(block);
        }
    }

    /// <summary>Runs device work in order, one piece after another, off the caller's thread.</summary>
    private static void Post(Action in_work)
    {
        lock (_sync) _worker = _worker.ContinueWith(_ => in_work(), TaskScheduler.Default);
    }
}
