using System;
using System.Runtime.InteropServices;
using msclr.interop;

namespace PRIVARA.OrderController.SLD700
{
    /// <summary>
    /// Managed entry to the SLD700 printer SDK, loaded from the path given. Each call passes its
    /// arguments to the SDK as native blocks and returns the SDK's result as Error. Callbacks come
    /// back through SLD700SDKCallBack, which hands each one to the handler registered for the
    /// printer handle in its record.
    /// </summary>
    public class SLD700SDK : IDisposable
    {
        private readonly string _libraryPath;
        private readonly NativeSdkLoader _loader = new NativeSdkLoader();
        private readonly SLD700SDKCallBack _callBack = new SLD700SDKCallBack();

        public SLD700SDK(string in_libraryPath)
        {
            _libraryPath = in_libraryPath;
        }

        public Error InitInstance()
        {
            if (!_loader.Load(_libraryPath))
            {
                return Error.NotInitInstance;
            }
            return (Error)PSM_SDKLib.PSM_InitInstance();
        }

        public Error ExitInstance()
        {
            Error error = (Error)PSM_SDKLib.PSM_ExitInstance();
            _loader.Free();
            return error;
        }

        /// <summary>
        /// Asks the SDK for the count first, then for the list. On failure out_printers is null.
        /// </summary>
        public unsafe Error EnumRegisteredPrinters(out RegisteredPrinter[] out_printers)
        {
            out_printers = null;
            int count = 0;
            Error error = (Error)PSM_SDKLib.PSM_EnumRegisteredPrinters(null, &count);
            if (error != Error.NoError)
            {
                return error;
            }
            PSM_REGISTEREDPRINTER* list = (PSM_REGISTEREDPRINTER*)Module1.@new((uint)(count * sizeof(PSM_REGISTEREDPRINTER)));
            try
            {
                error = (Error)PSM_SDKLib.PSM_EnumRegisteredPrinters(list, &count);
                if (error == Error.NoError)
                {
                    out_printers = new RegisteredPrinter[count];
                    for (int i = 0; i < count; i++)
                    {
                        out_printers[i] = new RegisteredPrinter(list + i);
                    }
                }
            }
            finally
            {
                Module1.delete(list);
            }
            return error;
        }

        /// <summary>
        /// The handlers wait under IntPtr.Zero until the SDK has given the handle, and are then
        /// moved to it. Null handlers are not registered, and the SDK gets no callback for them.
        /// </summary>
        public unsafe Error OpenPrinterEx(string in_printerName, out IntPtr out_pPrinterHandle,
            SLD700SDKCallBack.NotifyEventDelegate in_notifyEvent,
            SLD700SDKCallBack.NotifyCompletionDelegate in_notifyCompletion,
            SLD700SDKCallBack.NotifyMaintenanceCompletionDelegate in_notifyMaintenanceCompletion,
            SLD700SDKCallBack.NofityInitializeCompletionDelegate in_nofityInitializeCompletion,
            SLD700SDKCallBack.NotifyStateChangeDelegate in_notifyStateChange)
        {
            _callBack.Register(IntPtr.Zero, in_notifyEvent);
            _callBack.Register(IntPtr.Zero, in_notifyCompletion);
            _callBack.Register(IntPtr.Zero, in_notifyMaintenanceCompletion);
            _callBack.Register(IntPtr.Zero, in_nofityInitializeCompletion);
            _callBack.Register(IntPtr.Zero, in_notifyStateChange);

            void* handle = null;
            char* name;
            Error error;
            using (new UnmanagedString(&name, in_printerName))
            {
                error = (Error)PSM_SDKLib.PSM_OpenPrinterEx(name, &handle,
                    _callBack.GetCallBack(in_notifyEvent),
                    _callBack.GetCallBack(in_notifyCompletion),
                    _callBack.GetCallBack(in_notifyMaintenanceCompletion),
                    _callBack.GetCallBack(in_nofityInitializeCompletion),
                    _callBack.GetCallBack(in_notifyStateChange));
            }
            out_pPrinterHandle = (IntPtr)handle;
            if (error == Error.NoError)
            {
                _callBack.DefinitiveRegister(out_pPrinterHandle);
            }
            return error;
        }

        public unsafe Error ClosePrinter(IntPtr in_pPrinterHandle)
        {
            return (Error)PSM_SDKLib.PSM_ClosePrinter((void*)in_pPrinterHandle);
        }

        /// <summary>
        /// Completion comes later through the initialize completion handler given at open.
        /// </summary>
        public unsafe Error InitializePrinter(IntPtr in_pPrinterHandle, InitializeFlags in_eFlags)
        {
            return (Error)PSM_SDKLib.PSM_InitializePrinter((void*)in_pPrinterHandle, (int)in_eFlags);
        }

        /// <summary>
        /// On failure out_status is null.
        /// </summary>
        public unsafe Error GetPrinterStatus(IntPtr in_pPrinterHandle, out PrinterStatusInfo out_status)
        {
            PSM_PRINTERSTATUS status;
            Error error = (Error)PSM_SDKLib.PSM_GetPrinterStatus((void*)in_pPrinterHandle, &status);
            out_status = (error == Error.NoError) ? new PrinterStatusInfo(&status) : null;
            return error;
        }

        /// <summary>
        /// The SDK fills in_info's block, and in_info then reads it back.
        /// </summary>
        public unsafe Error GetPrinterInformation(IntPtr in_pPrinterHandle, InfoID in_eInfoID, IUnManagedSynchronizable in_info)
        {
            Error error = (Error)PSM_SDKLib.PSM_GetPrinterInformation((void*)in_pPrinterHandle, (int)in_eInfoID, in_info.Ptr);
            if (error == Error.NoError)
            {
                in_info.Synchronize();
            }
            return error;
        }

        public unsafe Error SetPrinterInformation(IntPtr in_pPrinterHandle, InfoID in_eInfoID, IUnManagedAccessable in_info)
        {
            return (Error)PSM_SDKLib.PSM_SetPrinterInformation((void*)in_pPrinterHandle, (int)in_eInfoID, in_info.Ptr);
        }

        public unsafe Error GetPrintingInformation(IntPtr in_pPrinterHandle, out PrintingInfo out_info)
        {
            PSM_PRINTING_INFO info;
            Error error = (Error)PSM_SDKLib.PSM_GetPrintingInformation((void*)in_pPrinterHandle, &info);
            out_info = (error == Error.NoError) ? new PrintingInfo(&info) : null;
            return error;
        }

        public unsafe Error GetSDKVersion(out SdkVersionInfo out_version)
        {
            PSM_SDKVERSIONINFO version;
            Error error = (Error)PSM_SDKLib.PSM_GetSDKVersion(&version);
            out_version = (error == Error.NoError) ? new SdkVersionInfo(&version) : null;
            return error;
        }

        /// <summary>
        /// The completion and draw handlers are registered for this printer handle; in_pOptional
        /// comes back in the draw records.
        /// </summary>
        public unsafe Error BeginJob(IntPtr in_pPrinterHandle, IntPtr in_pDocumentName, out UInt32 out_nJobID,
            SLD700SDKCallBack.NotifyPrintCompletionExDelegate in_notifyPrintCompletionEx, IntPtr in_pOptional,
            SLD700SDKCallBack.OptionalPrintDrawDelegate in_optionalPrintDraw)
        {
            _callBack.Register(in_pPrinterHandle, in_notifyPrintCompletionEx);
            _callBack.Register(in_pPrinterHandle, in_optionalPrintDraw);

            UInt32 jobID = 0;
            Error error = (Error)PSM_SDKLib.PSM_BeginJob((void*)in_pPrinterHandle, (char*)in_pDocumentName, &jobID,
                _callBack.GetCallBack(in_notifyPrintCompletionEx), (void*)in_pOptional, _callBack.GetCallBack(in_optionalPrintDraw));
            out_nJobID = jobID;
            return error;
        }

        public unsafe Error EndJob(IntPtr in_pPrinterHandle, UInt32 in_nJobID)
        {
            return (Error)PSM_SDKLib.PSM_EndJob((void*)in_pPrinterHandle, in_nJobID);
        }

        public unsafe Error CancelJob(IntPtr in_pPrinterHandle, UInt32 in_nJobID)
        {
            return (Error)PSM_SDKLib.PSM_CancelJob((void*)in_pPrinterHandle, in_nJobID);
        }

        /// <summary>
        /// Queues one page of a job: the image (a file path for File), printed in_nCopies times
        /// with the device mode or the extended settings. Progress comes back per copy through the
        /// job's completion handler.
        /// </summary>
        public unsafe Error PrintRequest(IntPtr in_pPrinterHandle, UInt32 in_nJobID, PrintImageSource in_eImageSource, IntPtr in_pImage,
            PrintSettingEx in_printSettingEx, Int32 in_nCopies, out UInt32 out_nPageID, IntPtr in_pDevMode,
            bool in_bOptionalDraw, Int32Thickness in_stMargins, IntPtr in_pOptional)
        {
            _PSMRect margins;
            UInt32 pageID = 0;
            Error error = (Error)PSM_SDKLib.PSM_PrintRequest((void*)in_pPrinterHandle, in_nJobID, (int)in_eImageSource, (void*)in_pImage,
                (in_printSettingEx == null) ? null : (PSM_PRINTSETTING_EX*)in_printSettingEx.Ptr, in_nCopies, &pageID, (void*)in_pDevMode,
                in_bOptionalDraw ? 1 : 0, (in_stMargins == null) ? null : in_stMargins.op_Implicit(&margins), (void*)in_pOptional);
            out_nPageID = pageID;
            return error;
        }

        public unsafe Error CheckLock(IntPtr in_pPrinterHandle, LockTargets in_eTargets, out LockState out_eState)
        {
            int state = 0;
            Error error = (Error)PSM_SDKLib.PSM_CheckLock((void*)in_pPrinterHandle, (int)in_eTargets, &state);
            out_eState = (LockState)state;
            return error;
        }

        /// <summary>
        /// Answers the event in_nEventCode with the button the operator chose.
        /// </summary>
        public unsafe Error ResetEventEx(IntPtr in_pPrinterHandle, Int32 in_nEventCode, ReplyButton in_eButton)
        {
            return (Error)PSM_SDKLib.PSM_ResetEventEx((void*)in_pPrinterHandle, in_nEventCode, (int)in_eButton);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inb_disposing)
        {
            if (inb_disposing)
            {
                try
                {
                    _callBack.Dispose();
                }
                finally
                {
                    _loader.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
