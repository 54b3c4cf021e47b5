// Stand-in for the printer library the Kayak printers install (the DLL named by the registry
// value "Library", whose EMLAPI_* entry points KayakSDK binds through UnmanagedDll) and for the
// printer behind it; neither can be had here, nor can the Windows loader (kernel32
// LoadLibrary/GetProcAddress) that binds them. Where there is no Windows loader, UnmanagedDll
// binds the EMLAPI_* methods below instead. The library holds one connected printer with two
// rolls and six inks, whose remaining paper and ink fall as copies print, hands out task and page
// IDs, accepts pages and, like the device, reports each printed copy, the end of a task and
// cancellations on a worker after the call has returned. An event
// the printer holds stays until the operator's reply is given to EMLAPI_EventReaction.
// Results are the library's codes (0 = success).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal partial class UnmanagedDll
    {
        /// <summary>Delegates handed out as function pointers stay referenced here.</summary>
        private static readonly List<Delegate> _standInFunctions = new List<Delegate>();

        private static bool IsLoaderAvailable
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>Set when the stand-in library took the place of the one named.</summary>
        private bool _isStandIn;

        /// <summary>A handle for the stand-in library, which takes the place of any library name.</summary>
        private IntPtr LoadStandIn(string in_library)
        {
            // The name in in_library is ignored and the fixed handle 1 is returned for any name.
            // The kernel32 LoadLibrary instead loads the named DLL and returns its module handle,
            // or zero when it cannot.
            _isStandIn = true;
            return new IntPtr(1);
        }

        /// <summary>The stand-in entry point of that name as a function pointer, zero when none.</summary>
        private static IntPtr GetStandInFunction(string in_entryPoint, Type in_delegateType)
        {
            var method = typeof(EmlApi).GetMethod(in_entryPoint, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (method == null)
            {
                return IntPtr.Zero;
            }
            var function = Delegate.CreateDelegate(in_delegateType, method);
            lock (_standInFunctions)
            {
                _standInFunctions.Add(function);
            }
            return Marshal.GetFunctionPointerForDelegate(function);
        }
    }
}

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    internal static class EmlApi
    {
        private const int SUCCESS = 0, NOT_INITIALIZED = -1, INVALID_PRINTER = -3, NOT_OPENED = -4, INVALID_TASK = -5, INVALID_PARAMETER = -6, BUFFER_SIZE = -7;
        private const uint STATE_READY = 16, STATE_PRINTING = 32, STATE_EVENT = 0x80000000;

        private sealed class Page
        {
            public uint Task, ID, Copies, Printed;
            public int Roll;
            public bool Canceled;
        }

        private sealed class Device
        {
            public uint Serial = 3001;
            public string Name = "Kayak-B 3001", Model = "Kayak-B";
            public bool Opened;
            public KayakSDK.ProgressCallback Progress;
            public KayakSDK.StateChangeCallback StateChange;
            public KayakSDK.EventCallback Event;
            public uint State = STATE_READY;
            public readonly List<SEMLEventInfo> Events = new List<SEMLEventInfo>();
            public readonly List<Page> Pages = new List<Page>();
            public readonly HashSet<uint> EndedTasks = new HashSet<uint>();
            public readonly HashSet<uint> CanceledTasks = new HashSet<uint>();
            public uint LastTask, LastPage;
            public readonly int[] PaperRemain = { 500, 500 };
            public readonly sbyte[] InkRemain = { 80, 70, 60, 50, 40, 30 };
        }

        private static readonly object _sync = new object();
        private static readonly Device _device = new Device();
        private static Task _worker = Task.FromResult(0);
        private static bool _initialized;

        private static int EMLAPI_Initialize()
        {
            lock (_sync) { _initialized = true; }
            return SUCCESS;
        }

        private static int EMLAPI_Terminate()
        {
            lock (_sync)
            {
                _initialized = false;
                _device.Opened = false;
                _device.Progress = null;
                _device.StateChange = null;
                _device.Event = null;
            }
            return SUCCESS;
        }

        private static int EMLAPI_GetPrinterNum(ref int out_pnPrinterNum)
        {
            if (!_initialized) return NOT_INITIALIZED;
            out_pnPrinterNum = 1;
            return SUCCESS;
        }

        private static int EMLAPI_GetPrinterList(int in_nPrinterNum, byte[] out_pstPrinterInfo)
        {
            if (!_initialized) return NOT_INITIALIZED;
            if (in_nPrinterNum < 1) return INVALID_PARAMETER;
            return Write(out_pstPrinterInfo, (uint)out_pstPrinterInfo.Length, new object[] { PrinterInfo() });
        }

        private static int EMLAPI_OpenPrinter(uint in_unSerial, KayakSDK.ProgressCallback in_pfnCallbackProgress, KayakSDK.StateChangeCallback in_pfnCallbackStateChange, IntPtr in_pCallbackParam)
        {
            lock (_sync)
            {
                if (!_initialized) return NOT_INITIALIZED;
                if (in_unSerial != _device.Serial) return INVALID_PRINTER;
                _device.Opened = true;
                _device.Progress = in_pfnCallbackProgress;
                _device.StateChange = in_pfnCallbackStateChange;
            }
            return SUCCESS;
        }

        private static int EMLAPI_SetCallbackEvent(uint in_unSerial, KayakSDK.EventCallback in_pfnCallbackEvent)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                _device.Event = in_pfnCallbackEvent;
            }
            return SUCCESS;
        }

        private static int EMLAPI_ClosePrinter(uint in_unSerial)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                _device.Opened = false;
                _device.Progress = null;
                _device.StateChange = null;
                _device.Event = null;
            }
            return SUCCESS;
        }

        private static int EMLAPI_GetPrinterInfo(uint in_unSerial, int in_eInfoId, uint in_unByteSize, byte[] out_pstInfo)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                switch ((PRIVARADataAccessTag)in_eInfoId)
                {
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterState:
                        return Write(out_pstInfo, in_unByteSize, new object[] { _device.State });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_EventCount:
                        return Write(out_pstInfo, in_unByteSize, new object[] { (uint)_device.Events.Count });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_Event:
                        return Write(out_pstInfo, in_unByteSize, _device.Events.Take(Header.Define.PRINTER_EVENT_MAX).Cast<object>().ToArray());
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterInfo:
                        return Write(out_pstInfo, in_unByteSize, new object[] { PrinterInfo() });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrintProgress:
                        return Write(out_pstInfo, in_unByteSize, new object[] { new SEMLPrintProgressInfo { nReceivedImageCount = Pending() } });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterOption:
                        return Write(out_pstInfo, in_unByteSize, new object[] { new SEMLPrinterOptionInfo { eFrontRollType = (sbyte)PRIVARAFrontRollType.PRIVARAFrontRoll_Active, byReserve = new byte[11] } });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PaperSource:
                        // Two rolls of the surfaces 1 and 2: 152 mm and 127 mm wide, in 100 um units.
                        return Write(out_pstInfo, in_unByteSize, new object[] { Roll(PRIVARAPaperSourceNo.PRIVARAPaperSource_UpperRoll, 1, 1520, _device.PaperRemain[0]), Roll(PRIVARAPaperSourceNo.PRIVARAPaperSource_LowerRoll, 2, 1270, _device.PaperRemain[1]) });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_LEDMediaProperty:
                        var media = Enumerable.Range(0, Header.Define.PRINTER_PAPERSOURCE_MAX * Header.Define.PRIVARA_PANEL_LED_MAX)
                            .Select(i => new SEMLMediaProperty
                            {
                                ePaperKind = (sbyte)(i < 2 ? i + 1 : (int)PRIVARAPaperKind.PRIVARAPaperKind_Unknown),
                                eSupprotInfo = (long)(PRIVARAMediaSupport.PRIVARAMediaSupport_NormalQuality | PRIVARAMediaSupport.PRIVARAMediaSupport_HighQuality | PRIVARAMediaSupport.PRIVARAMediaSupport_BackPrint),
                                reserve = new byte[32],
                            }).ToArray();
                        return Write(out_pstInfo, in_unByteSize, new object[] { new SEMLLEDMediaProperty { stMediaProperty = media, reserve = new byte[128] } });
                    case PRIVARADataAccessTag.PRIVARATag_PrinterStatus_PrinterOperation:
                        var inks = Enumerable.Range(0, Header.Define.INK_CARTRIDGE_MAX)
                            .Select(i => new SEMLInkInfo { nID = i, eColor = (sbyte)i, nRemain = _device.InkRemain[i], eInkStatus = (uint)PRIVARAInkState.PRIVARAInkState_Normal }).ToArray();
                        return Write(out_pstInfo, in_unByteSize, new object[] { new SEMLPrinterOperationInfo { stInk = inks, stInkReserve = new SEMLInkInfo[Header.Define.INK_CARTRIDGE_RESERVE], byReserve = new byte[17] } });
                }
            }
            return INVALID_PARAMETER;
        }

        private static int EMLAPI_GetPrintCountInformation(uint in_unSerial, ref int out_pnClientUnsentCount, ref int out_pnServerQueCount, ref int out_pnServerSentCount, ref int out_pnClientReceivedCount)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                out_pnClientUnsentCount = 0;
                out_pnServerQueCount = Pending();
                out_pnServerSentCount = _device.Pages.Count(p => p.Printed == p.Copies);
                out_pnClientReceivedCount = _device.Pages.Count;
            }
            return SUCCESS;
        }

        private static int EMLAPI_BeginTask(uint in_unSerial, ref uint out_punTaskId)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                out_punTaskId = ++_device.LastTask;
            }
            return SUCCESS;
        }

        private static int EMLAPI_EndTask(uint in_unSerial, byte in_bIsSorterUp, uint in_unTaskId)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                if (in_unTaskId == 0 || _device.LastTask < in_unTaskId) return INVALID_TASK;
                _device.EndedTasks.Add(in_unTaskId);
                Run();
            }
            return SUCCESS;
        }

        private static int EMLAPI_CancelPrint(uint in_unSerial, uint in_unTaskId)
        {
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                if (in_unTaskId == 0 || _device.LastTask < in_unTaskId) return INVALID_TASK;
                _device.Pages.Where(p => p.Task == in_unTaskId && p.Printed < p.Copies).ToList().ForEach(p => p.Canceled = true);
                _device.EndedTasks.Add(in_unTaskId);
                _device.CanceledTasks.Add(in_unTaskId);
                Run();
            }
            return SUCCESS;
        }

        private static int EMLAPI_Print(uint in_unPrinterId, uint in_unTaskId, int in_eImageType, string in_strImageName, uint in_unDataOffset, uint in_unPrintNum,
            int in_ePaperType, int in_ePaperSurface, int in_eImageQuality, uint in_unInputDpi, IntPtr in_pstPixInputImageSize, IntPtr in_pstMmOutputPaperSize,
            IntPtr in_pstPixOutputPaperSize, IntPtr in_pstPixOutputPaperRect, byte in_bIsBorderless, int in_eFitting, int in_eRotate, string in_strBackPrint1,
            string in_strBackPrint2, int in_eMagazineId, int in_eMagazineSelect, ref uint out_punPageId)
        {
            lock (_sync)
            {
                if (in_unPrinterId != _device.Serial || !_device.Opened) return NOT_OPENED;
                if (in_unTaskId == 0 || _device.LastTask < in_unTaskId || _device.EndedTasks.Contains(in_unTaskId)) return INVALID_TASK;
                if (in_unPrintNum == 0 || string.IsNullOrEmpty(in_strImageName) || in_pstMmOutputPaperSize == IntPtr.Zero) return INVALID_PARAMETER;
                var paper = (SEMLSize)Marshal.PtrToStructure(in_pstMmOutputPaperSize, typeof(SEMLSize));
                if (paper.nWidth <= 0 || paper.nHeight <= 0) return INVALID_PARAMETER;
                var page = new Page { Task = in_unTaskId, ID = ++_device.LastPage, Copies = in_unPrintNum, Roll = in_ePaperSurface == 2 ? 1 : 0 };
                _device.Pages.Add(page);
                out_punPageId = page.ID;
                Run();
            }
            return SUCCESS;
        }

        private static int EMLAPI_EventReaction(uint in_unSerial, SEMLEventInfo in_stEventInfo, SEMLReplyInfo in_stEventReplyInfo)
        {
            KayakSDK.EventCallback callback;
            SEMLEventInfo answered;
            lock (_sync)
            {
                if (in_unSerial != _device.Serial || !_device.Opened) return NOT_OPENED;
                var index = _device.Events.FindIndex(e => e.eID == in_stEventReplyInfo.eEventID && e.stHappenDate == in_stEventReplyInfo.stHappenDate);
                if (index < 0) return INVALID_PARAMETER;
                answered = _device.Events[index];
                _device.Events.RemoveAt(index);
                callback = _device.Event;
                SetState(_device.Events.Count == 0 ? STATE_READY : STATE_EVENT);
            }
            Report(() => callback?.Invoke(in_unSerial, 0, answered));
            return SUCCESS;
        }

        private static SEMLPrinterInfo PrinterInfo()
        {
            return new SEMLPrinterInfo
            {
                nPrinterID = _device.Serial,
                strPrinterSerial = _device.Serial.ToString(),
                strName = _device.Name,
                strModelName = _device.Model,
                strDriverName = string.Empty,
                strUsbPortName = string.Empty,
                nPaperMinWidth = 890, nPaperMaxWidth = 2100, nPaperMinLength = 890, nPaperMaxLength = 10000,
                byReserve = new byte[16],
            };
        }

        private static SEMLPaperSourceInfo Roll(PRIVARAPaperSourceNo in_source, int in_kind, int in_width, int in_remain)
        {
            return new SEMLPaperSourceInfo
            {
                ePaperSourceNo = (sbyte)in_source,
                stSetMagazine = new SEMLMagazineInfo { ePaperSourceNo = (sbyte)in_source, ePaperKind = (sbyte)in_kind, nPaperWidth = in_width, nPaperRemain = in_remain },
            };
        }

        private static int Pending()
        {
            return _device.Pages.Count(p => !p.Canceled && p.Printed < p.Copies);
        }

        /// <summary>Records, one after another, laid out as the caller sized the buffer.</summary>
        private static int Write(byte[] io_buffer, uint in_byteSize, object[] in_records)
        {
            if (in_records.Length == 0) return SUCCESS;
            var size = Marshal.SizeOf(in_records[0].GetType());
            if (io_buffer == null || in_byteSize < size * in_records.Length || io_buffer.Length < in_byteSize) return BUFFER_SIZE;
            var handle = GCHandle.Alloc(io_buffer, GCHandleType.Pinned);
            try
            {
                for (int i = 0; i < in_records.Length; i++)
                {
                    Marshal.StructureToPtr(in_records[i], handle.AddrOfPinnedObject() + i * size, false);
                }
            }
            finally
            {
                handle.Free();
            }
            return SUCCESS;
        }

        private static void SetState(uint in_state)
        {
            var old = new SEMLStatusInfo { ePrinterStatus = _device.State };
            _device.State = in_state;
            var callback = _device.StateChange;
            var current = new SEMLStatusInfo { ePrinterStatus = in_state };
            if (old.ePrinterStatus != in_state && callback != null)
            {
                Report(() => callback(_device.Serial, current, old, IntPtr.Zero));
            }
        }

        /// <summary>
        /// The printer works off its pages: each copy of a page is printed (a PrintedPage report
        /// each), taking one from the paper of its roll (the one of its surface) and from each ink,
        /// a canceled page is reported canceled, and a task ends once it was closed and all its
        /// pages are done.
        /// </summary>
        private static void Run()
        {
            var steps = new List<Action>();
            var progress = _device.Progress;
            if (progress == null) return;
            if (_device.Pages.Any(p => !p.Canceled && p.Printed < p.Copies)) SetState(STATE_PRINTING);
            foreach (var page in _device.Pages.ToList())
            {
                if (page.Canceled)
                {
                    steps.Add(() => progress(_device.Serial, page.Task, page.ID, (int)EMLCCompleteEventType.EMLCCompleteEventType_CanceledPage, IntPtr.Zero));
                    _device.Pages.Remove(page);
                    continue;
                }
                while (page.Printed < page.Copies)
                {
                    page.Printed++;
                    _device.PaperRemain[page.Roll] = Math.Max(0, _device.PaperRemain[page.Roll] - 1);
                    for (int i = 0; i < _device.InkRemain.Length; i++) _device.InkRemain[i] = (sbyte)Math.Max(0, _device.InkRemain[i] - 1);
                    steps.Add(() => progress(_device.Serial, page.Task, page.ID, (int)EMLCCompleteEventType.EMLCCompleteEventType_PrintedPage, IntPtr.Zero));
                }
            }
            foreach (var task in _device.EndedTasks.ToList())
            {
                _device.Pages.RemoveAll(p => p.Task == task);
                _device.EndedTasks.Remove(task);
                var kind = _device.CanceledTasks.Remove(task) ? EMLCCompleteEventType.EMLCCompleteEventType_CanceledTask : EMLCCompleteEventType.EMLCCompleteEventType_PrintedTask;
                steps.Add(() => progress(_device.Serial, task, 0, (int)kind, IntPtr.Zero));
            }
            if (_device.Events.Count == 0) SetState(STATE_READY);
            steps.ForEach(s => Report(s));
        }

        /// <summary>Reports run one after another on a worker, shortly after the call that caused them.</summary>
        private static void Report(Action in_report)
        {
            lock (_sync)
            {
                _worker = _worker.ContinueWith(t => { Thread.Sleep(50); in_report(); });
            }
        }
    }
}
