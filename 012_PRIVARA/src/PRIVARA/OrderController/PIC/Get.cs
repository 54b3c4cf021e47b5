using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PIC
{
  // The native writers behind ToNative and Cast: each Get is the reverse of its class's Set and
  // writes the managed values to the same places Set reads them from.

  public unsafe partial class LongSize
  {
    public LongSize() { }

    internal void Get(EPUTIL_SIZE* s)
    {
      ((int*)s)[0] = this.__height;
      ((int*)s)[1] = this.__width;
    }
  }

  public unsafe partial class Data<T>
  {
    /// <summary>
    /// A new setting carries a zero paper size rather than none, so it can be compared and merged.
    /// </summary>
    public Data()
    {
      this.__stPaperSize = new LongSize();
    }

    internal void Get(PIC_DATAW* s)
    {
      ((int*)s)[0] = (int)(object)this.__lValue;
      ((int*)s)[1] = this.__bIsSetting ? 1 : 0;
      ((int*)s)[2] = this.__bIsFixValue ? 1 : 0;
      ((int*)s)[3] = this.__lAttribute;
      ((int*)s)[4] = (int)this.__lResult;
      ((short*)s)[10] = this.__nOption1;
      ((short*)s)[11] = this.__nOption2;
      this.__stPaperSize.ToNative((EPUTIL_SIZE*)(((byte*)s) + 24));
    }
  }

  public partial class DataInf
  {
    public DataInf() { }

    unsafe internal void Get(PIC_DATAINFW* s)
    {
      stSource.ToNative((PIC_DATAW*)s);
      stMargins.ToNative((PIC_DATAW*)s + 1);
      stSourceOption.ToNative((PIC_DATAW*)s + 2);
      stPage.ToNative((PIC_DATAW*)s + 3);
      stCopies.ToNative((PIC_DATAW*)s + 4);
      stOrientation.ToNative((PIC_DATAW*)s + 5);
      stInk.ToNative((PIC_DATAW*)s + 6);
      stMedia.ToNative((PIC_DATAW*)s + 7);
      stQuality.ToNative((PIC_DATAW*)s + 8);
      stColorManagement.ToNative((PIC_DATAW*)s + 9);
      stRollLength.ToNative((PIC_DATAW*)s + 10);
      stRollAutocut.ToNative((PIC_DATAW*)s + 11);
      stAdjustNoMargins.ToNative((PIC_DATAW*)s + 12);
      stBiDirectional.ToNative((PIC_DATAW*)s + 13);
      stMultipage.ToNative((PIC_DATAW*)s + 14);
      stMultipageOption.ToNative((PIC_DATAW*)s + 15);
      stColorManagementEx.ToNative((PIC_DATAW*)s + 16);
      stPIMPrintable.ToNative((PIC_DATAW*)s + 17);
      stTrimMode.ToNative((PIC_DATAW*)s + 18);
    }
  }

  public unsafe partial class PrintDialog
  {
    internal void Get(PICEX_PRINTDIALOG* s)
    {
      ((int*)s)[0] = this.__hWndParent.ToInt32();
      ((int*)s)[1] = (int)this.__nDialogType;
      ((int*)s)[2] = (int)this.__nResult;
    }
  }

  public unsafe partial class UserPreset
  {
    internal void Get(PICEX_USERPRESET* s)
    {
      ((int*)s)[0] = this.__bIsEnable ? 1 : 0;
      ((int*)s)[1] = this.__lPresetID;
      ((int*)s)[2] = this.__bIsExported ? 1 : 0;
    }
  }

  public unsafe partial class UserPresetRange
  {
    /// <summary>
    /// The presets go to a block this object owns, whose address fills the third 32-bit slot.
    /// </summary>
    internal void Get(PICEX_USERPRESETRANGE* s)
    {
      ((int*)s)[0] = this.__bIsChanged ? 1 : 0;
      ((int*)s)[1] = this.__lDataCount;
      ((int*)s)[2] = (int)_converter.Convert(this.__pData ?? new UserPreset[0]);
    }
  }

  public unsafe partial class SystemTime
  {
    internal void Get(_SYSTEMTIME* s)
    {
      ((ushort*)s)[0] = (ushort)this.__wYear;
      ((ushort*)s)[1] = (ushort)this.__wMonth;
      ((ushort*)s)[2] = (ushort)this.__wDayOfWeek;
      ((ushort*)s)[3] = (ushort)this.__wDay;
      ((ushort*)s)[4] = (ushort)this.__wHour;
      ((ushort*)s)[5] = (ushort)this.__wMinute;
      ((ushort*)s)[6] = (ushort)this.__wSecond;
      ((ushort*)s)[7] = (ushort)this.__wMilliseconds;
    }
  }

  public partial class PresetInf
  {
    unsafe internal void Get(PIC_PRESETINFW* s)
    {
      s->lSource = (int)lSource;
      s->lMargins = (int)lMargins;
      s->lPage = (int)lPage;
      s->lGroup = (int)lGroup;
      s->lInk = (int)lInk;
      s->bUnUseOriginalPreset = bUnUseOriginalPreset ? 1 : 0;
    }
  }

  public partial class BackPrint
  {
    /// <summary>
    /// Each text is cut to fit its inline buffer with the terminating null.
    /// </summary>
    internal unsafe void Get(PICEX_CUSTOM_BACKPRINTW* s)
    {
      s->ulOption = (uint)__ulOption;
      s->nMaxChar = __nMaxChar;
      s->nMaxDataSize = __nMaxDataSize;
      CopyText((char*)&(s->szTextFirst), sizeof(PICEX_BACKPRINT_TEXTW) / sizeof(char), __szTextFirst);
      CopyText((char*)&(s->szTextSecond), sizeof(PICEX_BACKPRINT_TEXTW) / sizeof(char), __szTextSecond);
    }

    private static unsafe void CopyText(char* in_dest, int in_size, string in_text)
    {
      string text = in_text ?? string.Empty;
      int length = Math.Min(text.Length, in_size - 1);
      Marshal.Copy(text.ToCharArray(), 0, (IntPtr)in_dest, length);
      in_dest[length] = '\0';
    }
  }

  public partial class FileSpec
  {
    /// <summary>
    /// FileName is cut to fit szFile with its terminating null.
    /// </summary>
    unsafe internal void Get(EPUTIL_FILESPECW* s)
    {
      string text = FileName ?? string.Empty;
      int length = Math.Min(text.Length, 259);
      Marshal.Copy(text.ToCharArray(), 0, (IntPtr)s->szFile, length);
      s->szFile[length] = '\0';
    }
  }
}
