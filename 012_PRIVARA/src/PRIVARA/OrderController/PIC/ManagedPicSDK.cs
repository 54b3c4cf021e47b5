/*
 * Holds the native SDK handle and the current printer name, and turns the printer's device mode
 * into a WPF PrintTicket. GetPrintTicket fetches the device mode bytes, then builds a converter
 * for the named print queue. Dispose and _SDK_Release both end in _SDK_Close.
 */
using Microsoft.Win32;
using System;
using System.Printing;
using System.Printing.Interop;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PIC
{
  public partial class ManagedPicSDK : IDisposable
  {
    unsafe private IPicSdkLinkable* _SDK;
    private String _PrinterName;

    #region DLLImport functions
    //Main Functions
    //-----------------------------------
    private void _SDK_Release()
    {
      _SDK_Close();
    }

    public Error GetPrintTicket(out PrintTicket out_PrintTicket)
    {
      // Assigned first so that the out value is an empty ticket rather than null when an early
      // error is returned.
      out_PrintTicket = new PrintTicket();

      // device modeの取得
      byte[] devMode = null;
      Error lRet = GetDevMode(ref devMode);
      if (lRet != Error.None)
        return lRet;
      PrintTicketConverter converter = GetPrintTicketConverter();
      if (converter == null)
        return Error.PrinterNotOpened;

      out_PrintTicket = converter.ConvertDevModeToPrintTicket(devMode);
      return Error.None;
    }

    private PrintTicketConverter GetPrintTicketConverter()
    {
      // No Printer.
      if (String.IsNullOrEmpty(_PrinterName))
        return null;

      // A new print server and queue lookup are made on every call, and the converter uses the
      // queue's full name and its client schema version.
      LocalPrintServer printServer = new LocalPrintServer();
      PrintQueue printQueue = printServer.GetPrintQueue(_PrinterName);
      return new PrintTicketConverter(
          printQueue.FullName, printQueue.ClientPrintSchemaVersion);
    }
    #endregion

    #region Dispose
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      _SDK_Close();
    }
    #endregion
  }
}
