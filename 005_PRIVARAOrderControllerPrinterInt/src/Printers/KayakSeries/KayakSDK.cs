/*
 * Wraps a native printer library loaded at run time: LoadLibrary binds each exported function to a
 * delegate field, and every public method checks its delegate and forwards the call. Each wrapper
 * returns 0 on success, -2 when its delegate was never bound, -100 when a managed exception is
 * caught and logged, and otherwise passes the native status through. Callers must call LoadLibrary
 * first, then Initialize, then OpenPrinter for a printer id before any per-printer call. Within
 * one printer job the order is BeginTask, then Print for each page, then EndTask or PrintCancel. A
 * map kept by OpenPrinter and ClosePrinter records which open printers accepted an event callback.
 */
using PRIVARA.OrderController.Logging;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    /// <summary>
    /// Holds one loaded library at a time; every printer-specific method is keyed by the unsigned
    /// id that OpenPrinter was given, which is handed to the native side as its serial argument.
    /// </summary>
    class KayakSDK
    {
        #region DLLからのエントリーポイントの定義
        /// <summary>
        /// Every native entry point uses the Cdecl convention, and CharSet.Unicode makes each
        /// String argument marshal as a UTF-16 wide string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_BeginTask(UInt32 in_unSerial, ref UInt32 out_punTaskId);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_CancelPrint(UInt32 in_unSerial, UInt32 in_unTaskId);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_ClosePrinter(UInt32 in_unSerial);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_EndTask(UInt32 in_unSerial, byte in_bIsSorterUp, UInt32 in_unTaskId);
        /// <summary>
        /// Both structures are passed by value, so the native side gets copies and cannot write
        /// results back into the caller's event or reply data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_EventReaction(UInt32 in_unSerial, SEMLEventInfo in_stEventInfo, SEMLReplyInfo in_stEventReplyInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_GetPrintCountInformation(UInt32 in_unSerial, ref int out_pnClientUnsentCount, ref int out_pnServerQueCount, ref int out_pnServerSentCount, ref int out_pnClientReceivedCount);
        /// <summary>
        /// The caller supplies the buffer and its size in bytes; a byte array is blittable and
        /// pinned for the call, so what the native code writes lands in the managed array.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_GetPrinterInfo(UInt32 in_unSerial, int in_eInfoId, UInt32 in_unByteSize, byte[] out_pstInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_GetPrinterList(int in_nPrinterNum, byte[] out_pstPrinterInfo);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_GetPrinterNum(ref int out_pnPrinterNum);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_Initialize();
        /// <summary>
        /// The three callbacks are marshalled to native function pointers; the last argument is an
        /// opaque value handed back to each callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_OpenPrinter(UInt32 in_unSerial
            , [MarshalAs(UnmanagedType.FunctionPtr)] ProgressCallback in_pfnCallbackProgress
            , [MarshalAs(UnmanagedType.FunctionPtr)] StateChangeCallback in_pfnCallbackStateChange
            , IntPtr in_pCallbackParam);
        /// <summary>
        /// The size and rectangle arguments are raw pointers that Print fills from DataMarshaller
        /// objects; booleans travel as a single byte.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_Print(
            UInt32 in_unPrinterId,
            UInt32 in_unTaskId,
            Int32 in_eImageType,
            String in_strImageName,
            UInt32 in_unDataOffset,
            UInt32 in_unPrintNum,
            Int32 in_ePaperType,
            Int32 in_ePaperSurface,
            Int32 in_eImageQuality,
            UInt32 in_unInputDpi,
            IntPtr in_pstPixInputImageSize,
            IntPtr in_pstMmOutputPaperSize,
            IntPtr in_pstPixOutputPaperSize,
            IntPtr in_pstPixOutputPaperRect,
            byte in_bIsBorderless,
            Int32 in_eFitting,
            Int32 in_eRotate,
            String in_strBackPrint1,
            String in_strBackPrint2,
            Int32 in_eMagazineId,
            Int32 in_eMagazineSelect,
            ref UInt32 out_punPageId);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_SetCallbackEvent(UInt32 in_unSerial, [MarshalAs(UnmanagedType.FunctionPtr)] EventCallback in_pfnCallbackEvent);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private delegate int EMLAPI_Terminate();
        #endregion
        #region コルバック関数用デリゲートの宣言
        /// <summary>
        /// Raised by the native side for a printer event; in_bEventOn is a byte flag, not a .NET
        /// bool.
        /// </summary>
        public delegate void EventCallback(
            UInt32 in_unSerial,
            byte in_bEventOn,
            SEMLEventInfo in_stEventInfo);
        public delegate void ProgressCallback(
            UInt32 in_unSerial,
            UInt32 in_unTaskId,
            UInt32 in_unPageId,
            Int32 in_eProgressKind,
            IntPtr in_pCallbackParam);
        public delegate void StateChangeCallback(
            UInt32 in_unSerial,
            SEMLStatusInfo in_stNewStatus,
            SEMLStatusInfo in_stOldStatus,
            IntPtr in_pCallbackParam);
        #endregion

        /// <summary>
        /// Handle to the loaded library; every delegate below points into it, so calling any of
        /// them after FreeLibrary is not supported.
        /// </summary>
        private UnmanagedDll _UnmanagedDll;

        /// <summary>
        /// Each field stays null until LoadLibrary binds it, and a null field is what makes the
        /// matching wrapper return -2.
        /// </summary>
        private EMLAPI_Initialize _Initialize;
        private EMLAPI_Terminate _Terminate;
        private EMLAPI_GetPrinterNum _GetPrinterNum;
        private EMLAPI_GetPrinterList _GetPrinterList;
        private EMLAPI_OpenPrinter _OpenPrinter;
        private EMLAPI_ClosePrinter _ClosePrinter;
        private EMLAPI_GetPrinterInfo _GetPrinterInfo;
        private EMLAPI_GetPrintCountInformation _GetPrintCountInformation;
        private EMLAPI_BeginTask _BeginTask;
        private EMLAPI_EndTask _EndTask;
        private EMLAPI_CancelPrint _PrintCancel;
        private EMLAPI_Print _Print;
        private EMLAPI_SetCallbackEvent _SetCallbackEvent;
        private EMLAPI_EventReaction _EventReaction;

        //イベント応答処理可能フラグリスト
        private IDictionary<uint, bool> _eventHandleable = new ConcurrentDictionary<uint, bool>();

        /// <summary>
        /// Returns 0 when the library loaded and binding finished, the last Win32 error when the
        /// load failed (falling back to -2 if that error is 0), or the last Win32 error or -100
        /// when an exception is thrown.
        /// </summary>
        public Int32 LoadLibrary(String in_fileName)
        {
            try
            {
                _UnmanagedDll = new UnmanagedDll(in_fileName);

                // An invalid handle means the load failed, so no function is bound and every
                // wrapper will keep returning -2.
                if (_UnmanagedDll.IsInvalid)
                {
                    return (Marshal.GetLastWin32Error() != 0 ? Marshal.GetLastWin32Error() : -2);
                }

                // Binding runs in this order; if GetFunction throws partway through, the fields
                // bound earlier stay set and the later ones stay null.
                _Initialize = _UnmanagedDll.GetFunction<EMLAPI_Initialize>("EMLAPI_Initialize");
                _Terminate = _UnmanagedDll.GetFunction<EMLAPI_Terminate>("EMLAPI_Terminate");

                _GetPrinterNum = _UnmanagedDll.GetFunction<EMLAPI_GetPrinterNum>("EMLAPI_GetPrinterNum");
                _GetPrinterList = _UnmanagedDll.GetFunction<EMLAPI_GetPrinterList>("EMLAPI_GetPrinterList");
                _OpenPrinter = _UnmanagedDll.GetFunction<EMLAPI_OpenPrinter>("EMLAPI_OpenPrinter");
                _ClosePrinter = _UnmanagedDll.GetFunction<EMLAPI_ClosePrinter>("EMLAPI_ClosePrinter");
                _GetPrinterInfo = _UnmanagedDll.GetFunction<EMLAPI_GetPrinterInfo>("EMLAPI_GetPrinterInfo");
                _GetPrintCountInformation = _UnmanagedDll.GetFunction<EMLAPI_GetPrintCountInformation>("EMLAPI_GetPrintCountInformation");
                _BeginTask = _UnmanagedDll.GetFunction<EMLAPI_BeginTask>("EMLAPI_BeginTask");
                _EndTask = _UnmanagedDll.GetFunction<EMLAPI_EndTask>("EMLAPI_EndTask");
                _PrintCancel = _UnmanagedDll.GetFunction<EMLAPI_CancelPrint>("EMLAPI_CancelPrint");
                _Print = _UnmanagedDll.GetFunction<EMLAPI_Print>("EMLAPI_Print");
                _SetCallbackEvent = _UnmanagedDll.GetFunction<EMLAPI_SetCallbackEvent>("EMLAPI_SetCallbackEvent");
                _EventReaction = _UnmanagedDll.GetFunction<EMLAPI_EventReaction>("EMLAPI_EventReaction");
            }
            catch (Exception ex)
            {
                // Exceptions from loading or binding are logged here rather than thrown, so
                // callers see only the status code.
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return (Marshal.GetLastWin32Error() != 0 ? Marshal.GetLastWin32Error() : -100);
            }

            return 0;
        }
        /// <summary>
        /// Closes the library only when a valid handle exists, so it can be called before
        /// LoadLibrary or after a failed load without effect.
        /// </summary>
        public void FreeLibrary()
        {
            if (_UnmanagedDll != null && !_UnmanagedDll.IsInvalid)
            {
                _UnmanagedDll.Close();
            }
        }
        /// <summary>
        /// Must succeed before printers are listed or opened; a nonzero native status is returned
        /// unchanged.
        /// </summary>
        public Int32 Initialize()
        {
            if (_Initialize == null)
            {
                return -2;
            }

            try
            {
                var funcRet = _Initialize();
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// Counterpart of Initialize; it does not close open printers or free the library, which
        /// take ClosePrinter and FreeLibrary.
        /// </summary>
        public Int32 Terminate()
        {
            if (_Terminate == null)
            {
                return -2;
            }

            try
            {
                var funcRet = _Terminate();
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }

        /// <summary>
        /// The count is zeroed before the native call and again when the call fails, so callers
        /// only ever see a value the native side reported with success.
        /// </summary>
        public Int32 GetPrinterNum(out Int32 out_nPrinterNum)
        {
            out_nPrinterNum = 0;

            if (_GetPrinterNum == null)
            {
                return -2;
            }

            try
            {
                Int32 funcRet = _GetPrinterNum(ref out_nPrinterNum);
                if (funcRet != 0)
                {
                    out_nPrinterNum = 0;
                    return funcRet;
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }

            return 0;
        }

        /// <summary>
        /// Gets the printer count first, then asks for that many fixed-size records in one byte
        /// buffer and converts each record to a structure.
        /// </summary>
        public Int32 GetPrinterList(out SEMLPrinterInfo[] out_stPrinterInfo)
        {
            out_stPrinterInfo = new SEMLPrinterInfo[0];

            if (_GetPrinterList == null)
            {
                return -2;
            }

            Int32 funcRet = 0;
            Int32 nPrinterNum = 0;

            funcRet = GetPrinterNum(out nPrinterNum);
            // With zero printers funcRet is 0, so the method reports success with the empty array
            // set above; a failed count returns its error the same way.
            if (funcRet != 0
                || nPrinterNum <= 0)
            {
                return funcRet;
            }

            try
            {
                // The buffer holds exactly nPrinterNum records; for example a 200-byte record and
                // 3 printers give a 600-byte buffer.
                Int32 nByteSize = Marshal.SizeOf(typeof(SEMLPrinterInfo)) * nPrinterNum;
                Byte[] rawPrinterInfo = new Byte[nByteSize];

                funcRet = _GetPrinterList(nPrinterNum, rawPrinterInfo);
                if (funcRet != 0)
                {
                    return funcRet;
                }

                out_stPrinterInfo = new SEMLPrinterInfo[nPrinterNum];
                for (int i = 0; i < nPrinterNum; i++)
                {
                    // The index i picks the i-th record out of the shared buffer.
                    out_stPrinterInfo[i] = (SEMLPrinterInfo)Converters.Data.ByteToStructure(rawPrinterInfo, typeof(SEMLPrinterInfo), i);
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }

            return 0;
        }

        /// <summary>
        /// The caller must keep the three delegates referenced for as long as the printer is open,
        /// because the native side keeps only function pointers and this class stores no reference
        /// to them.
        /// </summary>
        public Int32 OpenPrinter(UInt32 in_unPrinterId, ProgressCallback in_pfnCallbackProgress, StateChangeCallback in_pfnCallbackStateChange, EventCallback in_pfnCallbackEvent)
        {
            if (_OpenPrinter == null)
            {
                return -2;
            }
            try
            {
                // IntPtr.Zero is passed as the callback parameter, so the progress and
                // state-change callbacks always receive zero there.
                var funcRet = _OpenPrinter(in_unPrinterId, in_pfnCallbackProgress, in_pfnCallbackStateChange, IntPtr.Zero);
                if (funcRet == 0)
                {
                    // A failed or missing event registration does not fail the open; it only
                    // records false, so EventHandleable later reports that events for this printer
                    // cannot be answered.
                    var funcRet2 = _SetCallbackEvent == null ? -2 : _SetCallbackEvent(in_unPrinterId, in_pfnCallbackEvent);
                    // The id must not already be in the map: Add throws for a duplicate key, and
                    // the catch turns that into -100 even though the native open has already
                    // succeeded.
                    _eventHandleable.Add(in_unPrinterId, funcRet2 == 0);
                    return 0;
                }
                else
                {
                    return funcRet;
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// After this call the id is no longer open and must be opened again before any per-printer
        /// call.
        /// </summary>
        public Int32 ClosePrinter(UInt32 in_unPrinterId)
        {
            if (_ClosePrinter == null)
            {
                return -2;
            }

            try
            {
                // The flag is dropped before the native close, so EventHandleable returns false
                // for this id even when the close then fails.
                _eventHandleable.Remove(in_unPrinterId);
                var funcRet = _ClosePrinter(in_unPrinterId);
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// Looks up the structure type and record count for the requested tag, sizes a buffer to
        /// match, and converts each returned record into an element of out_infoObj.
        /// </summary>
        public Int32 GetPrinterInfo(UInt32 in_unPrinterId, PRIVARADataAccessTag in_eInfoAccessId, out Object[] out_infoObj)
        {
            out_infoObj = new Object[0];

            if (_GetPrinterInfo == null)
            {
                return -2;
            }

            // These lookups sit outside the try, so an exception from them reaches the caller
            // instead of becoming -100.
            Type dataType = PresetAttribute.GetType(in_eInfoAccessId);
            Int32 infoNum = (Int32)PresetAttribute.GetNum(in_eInfoAccessId);
            try
            {
                // Size is record size times count; for example an 8-byte type with a count of 4
                // gives 32 bytes, and the native side is told that capacity. When no type is
                // defined the buffer is empty.
                Int32 nInfoByteSize = (dataType != null ? Marshal.SizeOf(dataType) * infoNum : 0);
                Byte[] rawInfo = new Byte[nInfoByteSize];

                var funcRet = _GetPrinterInfo(in_unPrinterId, (int)in_eInfoAccessId, (UInt32)nInfoByteSize, rawInfo);
                if (funcRet != 0)
                {
                    return funcRet;
                }

                out_infoObj = new Object[infoNum];
                for (Int32 i = 0; i < infoNum; i++)
                {
                    // Elements are boxed structures of dataType, so callers cast each one back to
                    // the type registered for the tag.
                    out_infoObj[i] = Converters.Data.ByteToStructure(rawInfo, dataType, i);
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }

            return 0;
        }
        /// <summary>
        /// All four counters are zeroed first and then written by the native call; on a failed call
        /// they hold whatever the native side left in them.
        /// </summary>
        public Int32 GetPrintCountInformation(UInt32 in_unPrinterId, out Int32 out_nClientUnsentCount, out Int32 out_nServerQueCount, out Int32 out_nServerSentCount, out Int32 out_nClientReceivedCount)
        {
            out_nClientUnsentCount = 0;
            out_nServerQueCount = 0;
            out_nServerSentCount = 0;
            out_nClientReceivedCount = 0;

            if (_GetPrintCountInformation == null)
            {
                return -2;
            }

            try
            {
                var funcRet = _GetPrintCountInformation(in_unPrinterId, ref out_nClientUnsentCount, ref out_nServerQueCount, ref out_nServerSentCount, ref out_nClientReceivedCount);
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// Opens a job on the printer; the returned task id is what Print, EndTask and PrintCancel
        /// take.
        /// </summary>
        public Int32 BeginTask(UInt32 in_unPrinterId, out UInt32 out_unTaskId)
        {
            // Preset to the configured invalid id so that a missing function or a thrown exception
            // leaves a recognisable sentinel rather than 0.
            out_unTaskId = (UInt32)Properties.Settings.Default.InvalidID;

            if (_BeginTask == null)
            {
                return -2;
            }

            try
            {
                var funcRet = _BeginTask(in_unPrinterId, ref out_unTaskId);
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// Closes the job started by BeginTask; true is sent as 1 and false as 0.
        /// </summary>
        public Int32 EndTask(UInt32 in_unPrinterId, UInt32 in_unTaskId, Boolean in_bIsSorterUp)
        {
            if (_EndTask == null)
            {
                return -2;
            }

            try
            {
                // The native function takes the sorter flag before the task id, the reverse of
                // this method's parameters, so the order here must match the delegate and not the
                // wrapper.
                var funcRet = _EndTask(in_unPrinterId, Convert.ToByte(in_bIsSorterUp), in_unTaskId);
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// Cancels the job identified by the task id from BeginTask on the given printer.
        /// </summary>
        public Int32 PrintCancel(UInt32 in_unPrinterId, UInt32 in_unTaskId)
        {
            if (_PrintCancel == null)
            {
                return -2;
            }

            try
            {
                var funcRet = _PrintCancel(in_unPrinterId, in_unTaskId);
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }
        /// <summary>
        /// Sends one page of a job; the WPF Size and Rect values are copied into native memory for
        /// the call, and the native side returns a page id.
        /// </summary>
        public Int32 Print(
            UInt32 in_unPrinterId,
            UInt32 in_unTaskId,
            Int32 in_eImageType,
            String in_strFilePathOrMapObjName,
            UInt32 in_unDataOffset,
            UInt32 in_unPrintNum,
            Int32 in_ePaperType,
            Int32 in_ePaperSurface,
            Int32 in_eImageQuality,
            UInt32 in_unInputResolution,
            Size in_stPixInputImage,
            Size in_stMmOutputPaper,
            Size in_stPixOutputPaper,
            Rect in_stPixOutputPaperRect,
            Boolean in_bIsBorderless,
            Int32 in_eFitting,
            Int32 in_eRotate,
            String in_strBackPrint1,
            String in_strBackPrint2,
            Int32 in_eMagazineId,
            Int32 in_eMagazineSelect,
            out UInt32 out_unPageId)
        {
            out_unPageId = 0;

            if (_Print == null)
            {
                return -2;
            }

            try
            {
                // Each DataMarshaller exposes a pointer to a copy of its value; the nested using
                // blocks keep all four alive until the native call returns and dispose them even
                // when it throws.
                using (DataMarshaller dmPixInputImage = new DataMarshaller(in_stPixInputImage))
                using (DataMarshaller dmMmOutputPaper = new DataMarshaller(in_stMmOutputPaper))
                using (DataMarshaller dmPixOutputPaper = new DataMarshaller(in_stPixOutputPaper))
                using (DataMarshaller dmPixOutputPaperRect = new DataMarshaller(in_stPixOutputPaperRect))
                {
                    // The file path or mapped-object name and both back-print strings marshal as
                    // UTF-16; the page id stays 0 unless the native side writes one.
                    var funcRet = _Print(
                        in_unPrinterId,
                        in_unTaskId,
                        in_eImageType,
                        in_strFilePathOrMapObjName,
                        in_unDataOffset,
                        in_unPrintNum,
                        in_ePaperType,
                        in_ePaperSurface,
                        in_eImageQuality,
                        in_unInputResolution,
                        dmPixInputImage.MarshallingPtr,
                        dmMmOutputPaper.MarshallingPtr,
                        dmPixOutputPaper.MarshallingPtr,
                        dmPixOutputPaperRect.MarshallingPtr,
                        Convert.ToByte(in_bIsBorderless),
                        in_eFitting,
                        in_eRotate,
                        in_strBackPrint1,
                        in_strBackPrint2,
                        in_eMagazineId,
                        in_eMagazineSelect,
                        ref out_unPageId);
                    return funcRet == 0 ? 0 : funcRet;
                }
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }

        /// <summary>
        /// Sends the caller's reply to an event raised through the event callback; check
        /// EventHandleable for the printer first, because OpenPrinter may have been unable to
        /// register that callback.
        /// </summary>
        public Int32 EventReaction(UInt32 in_unPrinterId, SEMLEventInfo in_stEventInfo, SEMLReplyInfo in_stEventReplyInfo)
        {
            if (_EventReaction == null)
            {
                return -2;
            }

            try
            {
                var funcRet = _EventReaction(in_unPrinterId, in_stEventInfo, in_stEventReplyInfo);
                return funcRet == 0 ? 0 : funcRet;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.LOG_LEVEL_FAIL, ex);
                return -100;
            }
        }

        /// <summary>
        /// True only when the printer was opened here, has not been closed, and its event callback
        /// registration succeeded.
        /// </summary>
        public Boolean EventHandleable(UInt32 in_unPrinterId)
        {
            return _eventHandleable.ContainsKey(in_unPrinterId) && _eventHandleable[in_unPrinterId];
        }
    }
}
