// Stand-in for the printer-driver SDK object that ManagedPicSDK holds as IPicSdkLinkable*, and for
// the printer driver behind it (its settings, ranges, printing area, device mode, display names
// and extended functions); none of it can be had here. The driver has one printer queue, the
// printer the SLD700 stand-in holds, and keeps every setting it is given. Results are the SDK's
// codes (0 = no error).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PRIVARA.OrderController.PIC;

internal unsafe struct IPicSdkLinkable
{
    private int _version;
    private int _queue;   // 1 + index of the queue opened last, 0 before any

    internal static IPicSdkLinkable* Create(int in_version)
    {
        var sdk = (IPicSdkLinkable*)Module1.@new((uint)sizeof(IPicSdkLinkable));
        sdk->_version = in_version;
        return sdk;
    }

    internal void Release()
    {
        fixed (IPicSdkLinkable* self = &this) Module1.delete(self);
    }

    internal int OpenPrinter(char* in_szPrinterName, PIC_PRINTERTYPEW* out_pType)
    {
        if (in_szPrinterName == null || out_pType == null) return PicDriver.PARAMETER;
        int index = PicDriver.Find(new string(in_szPrinterName));
        if (index < 0) return PicDriver.NOT_FOUND;
        _queue = index + 1;
        PicDriver.Current = index;
        *out_pType = new PIC_PRINTERTYPEW
        {
            lPrinterType = (int)PrinterType.Inkjet,
            lPrinterTypeICCProfile = (int)IccProfile.ICCMediaProfile,
            lExtensionFunction = _version,
            pExFunctions = PicDriver.ExFunctions
        };
        return PicDriver.NONE;
    }

    internal int GetData(char* out_szPrinterName, int in_length, PIC_DATAINFW* out_pData)
    {
        if (_queue == 0) return PicDriver.NOT_INITIALIZED;
        return PicDriver.GetData(_queue - 1, out_szPrinterName, in_length, out_pData);
    }

    internal int SetData(PIC_DATAINFW* in_pData, char* out_szPrinterName, int in_length)
    {
        if (_queue == 0) return PicDriver.NOT_INITIALIZED;
        return PicDriver.SetData(_queue - 1, in_pData, out_szPrinterName, in_length);
    }

    internal int GetRange(PIC_RANGEINFW* out_pRange)
    {
        if (_queue == 0) return PicDriver.NOT_INITIALIZED;
        return PicDriver.GetRange(out_pRange);
    }

    internal int GetPrintingInfo(PIC_PRINTINGINFW* out_pInfo)
    {
        if (_queue == 0) return PicDriver.NOT_INITIALIZED;
        return PicDriver.GetPrintingInfo(_queue - 1, out_pInfo);
    }

    internal int GetDevMode(byte* out_pDevMode, int* io_pSize)
    {
        if (_queue == 0) return PicDriver.NOT_INITIALIZED;
        return PicDriver.GetDevMode(_queue - 1, out_pDevMode, io_pSize);
    }

    internal int GetString(int in_lItem, int in_lValue, char* out_szText, int in_length)
    {
        if (_queue == 0) return PicDriver.NOT_INITIALIZED;
        return PicDriver.GetString(in_lItem, in_lValue, out_szText, in_length);
    }
}

/// <summary>The driver itself, shared by every IPicSdkLinkable.</summary>
internal static unsafe class PicDriver
{
    internal const int NONE = 0, PARAMETER = 5, BUFFER = 7, NOT_INITIALIZED = 8, NOT_SUPPORTED = 11, NOT_FOUND = 12;

    private sealed class Queue
    {
        public string Name;
        public PIC_DATAINFW Data;
    }

    private static readonly object _sync = new object();
    private static readonly Queue[] _queues = { new Queue { Name = "SLD700", Data = InitialData() } };
    private static readonly int[] _media = { (int)Media.PhotoPaperW102, (int)Media.PhotoPaperGloss126, (int)Media.PhotoPaperGloss153 };
    private static readonly int[] _qualities = { (int)Quality.Low, (int)Quality.Standard, (int)Quality.High };
    private static readonly Dictionary<string, IntPtr> _texts = new Dictionary<string, IntPtr>();

    // Extended item ID -> slot of the setting in PIC_DATAINFW, for the items that are settings.
    private static readonly Dictionary<int, int> _itemSlots = new Dictionary<int, int>
    {
        { (int)ExItemID.ColorManagementEx, 16 }, { (int)ExItemID.Source, 0 }, { (int)ExItemID.Margins, 1 },
        { (int)ExItemID.SourceOption, 2 }, { (int)ExItemID.Page, 3 }, { (int)ExItemID.Ink, 6 }, { (int)ExItemID.Media, 7 },
        { (int)ExItemID.Quality, 8 }, { (int)ExItemID.ColorManagement, 9 }, { (int)ExItemID.RollAutocut, 11 },
        { (int)ExItemID.AdjustNoMargins, 12 }, { (int)ExItemID.Multipage, 14 }, { (int)ExItemID.MultipageOption, 15 },
        { (int)ExItemID.TrimMode, 18 },
    };

    // The extended functions this driver has; the delegates stay rooted for the table's lifetime.
    private static readonly PICEX_GETSTRINGLISTW _getStringList = GetStringList;
    private static readonly PICEX_GETDATAOFEXTENDEDITEMW _getDataOfExtendedItem = GetDataOfExtendedItem;
    private static readonly PICEX_SETDATAOFEXTENDEDITEMW _setDataOfExtendedItem = SetDataOfExtendedItem;
    internal static readonly PIC_EXFUNCPTR_PRINTERSPECIFIESW* ExFunctions = CreateExFunctions();

    /// <summary>The queue the extended functions work on: the one opened last.</summary>
    internal static int Current = -1;

    private static PIC_EXFUNCPTR_PRINTERSPECIFIESW* CreateExFunctions()
    {
        var table = (PIC_EXFUNCPTR_PRINTERSPECIFIESW*)Module1.@new((uint)sizeof(PIC_EXFUNCPTR_PRINTERSPECIFIESW));
        table->pfGetStringList = Marshal.GetFunctionPointerForDelegate(_getStringList);
        table->pfGetDataOfExtendedItem = Marshal.GetFunctionPointerForDelegate(_getDataOfExtendedItem);
        table->pfSetDataOfExtendedItem = Marshal.GetFunctionPointerForDelegate(_setDataOfExtendedItem);
        return table;
    }

    /// <summary>Roll paper, the first glossy media at standard quality, 4 x 6 inch (in 0.1 mm), one copy.</summary>
    private static PIC_DATAINFW InitialData()
    {
        return new PIC_DATAINFW
        {
            stSource = Value((int)Source.Roll), stMargins = Value((int)Margins.Exist), stSourceOption = Value((int)SourceOption.Standard),
            stPage = new PIC_DATAW { lValue = (int)Page.UserDefined_Temp, stPaperSize = new EPUTIL_SIZE { lHeight = 1524, lWidth = 1016 } },
            stCopies = Value(1), stOrientation = Value((int)Orientation.Portrait), stInk = Value((int)Ink.Color),
            stMedia = Value((int)Media.PhotoPaperW102), stQuality = Value((int)Quality.Standard),
            stColorManagement = Value((int)ColorManagement.Driver), stRollAutocut = Value((int)RollAutocut.Normal),
            stBiDirectional = Value((int)BiDirectional.ON), stMultipage = Value((int)Multipage.None),
            stMultipageOption = Value((int)MultipageOption.GuideNone), stColorManagementEx = Value((int)ColorManagementEx.DCMDefault),
            stPIMPrintable = Value((int)PIMPrintable.OFF), stTrimMode = Value((int)TrimMode.AutoExpand)
        };
    }

    private static PIC_DATAW Value(int in_value)
    {
        return new PIC_DATAW { lValue = in_value };
    }

    internal static int Find(string in_name)
    {
        return Array.FindIndex(_queues, q => q.Name == in_name);
    }

    internal static int GetData(int in_queue, char* out_szPrinterName, int in_length, PIC_DATAINFW* out_pData)
    {
        if (out_pData == null) return PARAMETER;
        lock (_sync)
        {
            *out_pData = _queues[in_queue].Data;
            CopyText(out_szPrinterName, in_length, _queues[in_queue].Name);
        }
        return NONE;
    }

    /// <summary>Takes the settings marked bIsSetting and reports each as succeeded.</summary>
    internal static int SetData(int in_queue, PIC_DATAINFW* in_pData, char* out_szPrinterName, int in_length)
    {
        if (in_pData == null) return PARAMETER;
        lock (_sync)
        {
            fixed (PIC_DATAINFW* current = &_queues[in_queue].Data)
            {
                for (int slot = 0; slot < sizeof(PIC_DATAINFW) / sizeof(PIC_DATAW); slot++)
                {
                    PIC_DATAW* item = (PIC_DATAW*)in_pData + slot;
                    if (item->bIsSetting != 0) Apply((PIC_DATAW*)current + slot, item);
                }
            }
            CopyText(out_szPrinterName, in_length, _queues[in_queue].Name);
        }
        return NONE;
    }

    private static void Apply(PIC_DATAW* io_current, PIC_DATAW* in_item)
    {
        io_current->lValue = in_item->lValue;
        io_current->lAttribute = in_item->lAttribute;
        io_current->nOption1 = in_item->nOption1;
        io_current->nOption2 = in_item->nOption2;
        io_current->stPaperSize = in_item->stPaperSize;
        io_current->bIsSetting = 0;
        io_current->lResult = (int)DataResult.Succeeded;
    }

    /// <summary>
    /// Roll source, the glossy media and three qualities for each, margins or none, colour
    /// management by the driver or by the application's profile, and a user-defined page of 89 to
    /// 210 mm wide and 89 to 1000 mm long (in 0.1 mm: lOption1/3 length, lOption2/4 width).
    /// </summary>
    internal static int GetRange(PIC_RANGEINFW* out_pRange)
    {
        if (out_pRange == null) return PARAMETER;
        Fill(&out_pRange->MySourceInf, &out_pRange->lSourceCount, out_pRange->MySourceData.Items, (int)Source.Roll);
        Fill(&out_pRange->MyMarginsInf, &out_pRange->lMarginsCount, out_pRange->MyMarginsData.Items, (int)Margins.Exist, (int)Margins.NotExist);
        Fill(&out_pRange->MyPageInf, &out_pRange->lPageCount, out_pRange->MyPageData.Items, (int)Page.UserDefined_Temp);
        out_pRange->MyPageData.Items[0].uOption.stData = new PIC_RANGEDATAOPT_DATA { lOption1 = 890, lOption2 = 890, lOption3 = 10000, lOption4 = 2100 };
        Fill(&out_pRange->MyMediaInf, &out_pRange->lMediaCount, out_pRange->MyMediaData.Items, _media);
        Fill(&out_pRange->MyQualityInf, &out_pRange->lQualityCount, out_pRange->MyQualityData.Items, _qualities);
        Fill(&out_pRange->MyColorManagementExInf, &out_pRange->lColorManagementExCount, out_pRange->MyColorManagementExData.Items,
            (int)ColorManagementEx.DCMDefault, (int)ColorManagementEx.DCMNone, (int)ColorManagementEx.CM_24BIT);
        out_pRange->MyTrimModeInf.lDataCount = out_pRange->lTrimModeCount = 2;
        out_pRange->MyTrimModeData.Items[0] = new PIC_RANGEDATA2W { lValue = (int)TrimMode.AutoExpand, bIsEnable = 1 };
        out_pRange->MyTrimModeData.Items[1] = new PIC_RANGEDATA2W { lValue = (int)TrimMode.RetainSize, bIsEnable = 1 };
        return NONE;
    }

    private static void Fill(PIC_RANGEW* out_pInf, int* out_pCount, PIC_RANGEDATAW* out_pData, params int[] in_values)
    {
        out_pInf->lDataCount = *out_pCount = in_values.Length;
        out_pInf->nRangeDataType = (short)RangeType.Direct;
        for (int i = 0; i < in_values.Length; i++) out_pData[i] = new PIC_RANGEDATAW { lValue = in_values[i], bIsEnable = 1 };
    }

    /// <summary>
    /// The printing area of the current page at 300 dpi: all of the paper without margins, else
    /// 3 mm less on each side.
    /// </summary>
    internal static int GetPrintingInfo(int in_queue, PIC_PRINTINGINFW* out_pInfo)
    {
        if (out_pInfo == null) return PARAMETER;
        PIC_DATAINFW data;
        lock (_sync) data = _queues[in_queue].Data;
        const int dpi = 300;
        var paper = data.stPage.stPaperSize;
        var real = new EPUTIL_SIZE { lHeight = paper.lHeight * dpi / 254, lWidth = paper.lWidth * dpi / 254 };
        short offset = (short)(data.stMargins.lValue == (int)Margins.NotExist ? 0 : 30 * dpi / 254);
        out_pInfo->lOrientation = data.stOrientation.lValue;
        out_pInfo->xyPaperSize = paper;
        out_pInfo->xyResolution = out_pInfo->xyRealResolution = new EPUTIL_SIZE { lHeight = dpi, lWidth = dpi };
        out_pInfo->xyRealPaperSize = real;
        out_pInfo->xyPrintSize = new EPUTIL_SIZE { lHeight = real.lHeight - 2 * offset, lWidth = real.lWidth - 2 * offset };
        out_pInfo->PhysicalOffsetX = out_pInfo->PhysicalOffsetY = offset;
        out_pInfo->bIsRollPrint = data.stSource.lValue == (int)Source.Roll ? 1 : 0;
        CopyText(out_pInfo->szPrinterName, 256, _queues[in_queue].Name);
        out_pInfo->lMedia = data.stMedia.lValue;
        out_pInfo->lTrimMode = data.stTrimMode.lValue;
        return NONE;
    }

    /// <summary>The device mode carries the driver's current settings block.</summary>
    internal static int GetDevMode(int in_queue, byte* out_pDevMode, int* io_pSize)
    {
        if (io_pSize == null) return PARAMETER;
        if (out_pDevMode == null)
        {
            *io_pSize = sizeof(PIC_DATAINFW);
            return NONE;
        }
        if (*io_pSize < sizeof(PIC_DATAINFW)) return BUFFER;
        lock (_sync) *(PIC_DATAINFW*)out_pDevMode = _queues[in_queue].Data;
        return NONE;
    }

    /// <summary>Display names of the media and qualities the driver offers.</summary>
    internal static int GetString(int in_lItem, int in_lValue, char* out_szText, int in_length)
    {
        string text;
        if (in_lItem == (int)StringItem.Media && _media.Contains(in_lValue)) text = Enum.GetName(typeof(Media), in_lValue);
        else if (in_lItem == (int)StringItem.Quality && _qualities.Contains(in_lValue)) text = Enum.GetName(typeof(Quality), in_lValue);
        else return (in_lItem == (int)StringItem.Media || in_lItem == (int)StringItem.Quality) ? NOT_FOUND : NOT_SUPPORTED;
        CopyText(out_szText, in_length, text);
        return NONE;
    }

    /// <summary>
    /// The media's ICC profile names, one per quality in the order of the qualities, for the
    /// application's own 24-bit colour management.
    /// </summary>
    private static int GetStringList(int in_lStringListID, int in_lValue, PICEX_STRINGTYPEW* out_pList, int* io_pCount)
    {
        if (io_pCount == null) return PARAMETER;
        if (in_lStringListID != (int)StringListID.IccProfile) return NOT_SUPPORTED;
        if (!_media.Contains(in_lValue)) return NOT_FOUND;
        if (out_pList != null)
        {
            for (int i = 0; i < Math.Min(*io_pCount, _qualities.Length); i++)
            {
                out_pList[i] = new PICEX_STRINGTYPEW
                {
                    pBuffer = (sbyte*)Text(string.Format("{0}_{1}.icc", Enum.GetName(typeof(Media), in_lValue), Enum.GetName(typeof(Quality), _qualities[i]))),
                    lValue1 = (int)MediaICCProfileID.SupportICCProfileEx_24Bit,
                    lValue2 = _qualities[i]
                };
            }
        }
        *io_pCount = out_pList == null ? _qualities.Length : Math.Min(*io_pCount, _qualities.Length);
        return NONE;
    }

    private static int GetDataOfExtendedItem(int in_lItemID, PIC_DATAW* out_pData)
    {
        int slot;
        if (out_pData == null) return PARAMETER;
        if (!_itemSlots.TryGetValue(in_lItemID, out slot)) return NOT_SUPPORTED;
        lock (_sync)
        {
            if (Current < 0) return NOT_INITIALIZED;
            fixed (PIC_DATAINFW* current = &_queues[Current].Data) *out_pData = ((PIC_DATAW*)current)[slot];
        }
        return NONE;
    }

    private static int SetDataOfExtendedItem(int in_lItemID, PIC_DATAW* in_pData)
    {
        int slot;
        if (in_pData == null) return PARAMETER;
        if (!_itemSlots.TryGetValue(in_lItemID, out slot)) return NOT_SUPPORTED;
        lock (_sync)
        {
            if (Current < 0) return NOT_INITIALIZED;
            fixed (PIC_DATAINFW* current = &_queues[Current].Data) Apply((PIC_DATAW*)current + slot, in_pData);
        }
        return NONE;
    }

    /// <summary>Driver-owned ANSI copies of the texts it hands out; they live as long as the driver.</summary>
    private static IntPtr Text(string in_text)
    {
        lock (_sync)
        {
            IntPtr text;
            if (!_texts.TryGetValue(in_text, out text)) _texts[in_text] = text = Marshal.StringToHGlobalAnsi(in_text);
            return text;
        }
    }

    private static void CopyText(char* out_szText, int in_length, string in_text)
    {
        if (out_szText == null) return;
        int length = Math.Min(in_text.Length, in_length - 1);
        for (int i = 0; i < length; i++) out_szText[i] = in_text[i];
        out_szText[length] = '\0';
    }
}
