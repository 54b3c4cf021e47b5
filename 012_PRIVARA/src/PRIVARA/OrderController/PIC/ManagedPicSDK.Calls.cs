using System;
using msclr.interop;

namespace PRIVARA.OrderController.PIC
{
  /// <summary>
  /// The calls into the driver SDK. GetPrinterSpecifies opens a printer; the other calls work on
  /// the printer opened last.
  /// </summary>
  public partial class ManagedPicSDK
  {
    private const int NAME_LENGTH = 256;

    /// <summary>
    /// Links to the SDK asking for the printer specification interface.
    /// </summary>
    public ManagedPicSDK() : this(InternalVersion.PrinterSpecifies)
    {
    }

    unsafe public ManagedPicSDK(InternalVersion in_version)
    {
      _SDK = IPicSdkLinkable.Create((int)in_version);
    }

    ~ManagedPicSDK()
    {
      Dispose(false);
    }

    unsafe private void _SDK_Close()
    {
      if (_SDK != null)
      {
        _SDK->Release();
        _SDK = null;
      }
    }

    /// <summary>
    /// On failure out_printerSpecifies is null and the printer opened before stays open.
    /// </summary>
    unsafe public Error GetPrinterSpecifies(out PrinterSpecifies out_printerSpecifies, string in_printerName)
    {
      out_printerSpecifies = null;
      PIC_PRINTERTYPEW type = new PIC_PRINTERTYPEW();
      char* name;
      Error error;
      using (new UnicodeStringContextNode(&name, in_printerName))
      {
        error = (Error)_SDK->OpenPrinter(name, &type);
      }
      if (error == Error.None)
      {
        _PrinterName = in_printerName;
        out_printerSpecifies = new PrinterSpecifies(&type);
      }
      return error;
    }

    /// <summary>
    /// The current settings, into io_data (made here when null), and the printer's name.
    /// </summary>
    unsafe public Error GetData(ref string io_printerName, ref DataInf io_data)
    {
      PIC_DATAINFW data = new PIC_DATAINFW();
      char* name = stackalloc char[NAME_LENGTH];
      Error error = (Error)_SDK->GetData(name, NAME_LENGTH, &data);
      if (error == Error.None)
      {
        io_printerName = new string(name);
        if (io_data == null)
          io_data = new DataInf(&data);
        else
          io_data.Set(&data);
      }
      return error;
    }

    /// <summary>
    /// The driver takes the items of in_data marked bIsSetting; io_printerName gets the name of
    /// the printer it applied them to.
    /// </summary>
    unsafe public Error SetData(ref string io_printerName, DataInf in_data)
    {
      PIC_DATAINFW data = new PIC_DATAINFW();
      char* name = stackalloc char[NAME_LENGTH];
      Error error = (Error)_SDK->SetData(in_data.Cast(&data), name, NAME_LENGTH);
      if (error == Error.None)
        io_printerName = new string(name);
      return error;
    }

    unsafe public Error GetRange(ref RangeInf io_range)
    {
      using (var range = new MyRangeInfC())
      {
        Error error = (Error)_SDK->GetRange(range.Ptr);
        if (error == Error.None)
        {
          if (io_range == null)
            io_range = new RangeInf(range.Ptr);
          else
            io_range.Set(range.Ptr);
        }
        return error;
      }
    }

    unsafe public Error GetPrintingInfo(ref PrintingInf io_info)
    {
      PIC_PRINTINGINFW info = new PIC_PRINTINGINFW();
      Error error = (Error)_SDK->GetPrintingInfo(&info);
      if (error == Error.None)
      {
        if (io_info == null)
          io_info = new PrintingInf(&info);
        else
          io_info.Set(&info);
      }
      return error;
    }

    /// <summary>
    /// The device mode of the current settings; the size is asked for first.
    /// </summary>
    unsafe public Error GetDevMode(ref byte[] io_devMode)
    {
      int size = 0;
      Error error = (Error)_SDK->GetDevMode(null, &size);
      if (error != Error.None)
        return error;
      byte[] devMode = new byte[size];
      fixed (byte* buffer = devMode)
      {
        error = (Error)_SDK->GetDevMode(buffer, &size);
      }
      if (error == Error.None)
        io_devMode = devMode;
      return error;
    }

    /// <summary>
    /// The driver's display text for the value in_value of the setting in_item.
    /// </summary>
    unsafe public Error GetString<T>(out string out_string, StringItem in_item, T in_value) where T : struct
    {
      char* text = stackalloc char[NAME_LENGTH];
      Error error = (Error)_SDK->GetString((int)in_item, (int)(object)in_value, text, NAME_LENGTH);
      out_string = (error == Error.None) ? new string(text) : null;
      return error;
    }
  }
}
