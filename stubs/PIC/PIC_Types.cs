// Stand-in for the native types of the printer-driver SDK header (the PIC interface, its extended
// functions and the EPUTIL helpers) that 012 wraps; the header cannot be had here. Fields that 012
// reads by name carry its names. Blocks that 012 reads by offset only are given their size, with
// 32-bit slots where it reads pointers as ints.
using System;
using System.Runtime.InteropServices;
using PRIVARA.OrderController.PIC;

// EPUTIL ----------------------------------------------------------------------------------------

/// <summary>Height first, then width, as LongSize reads it.</summary>
internal struct EPUTIL_SIZE { public int lHeight; public int lWidth; }

internal unsafe struct EPUTIL_FILESPECW { public fixed char szFile[260]; }

internal struct _SYSTEMTIME { public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; }

// PIC settings ------------------------------------------------------------------------------------

internal struct PIC_DATAW
{
    public int lValue;
    public int bIsSetting;
    public int bIsFixValue;
    public int lAttribute;
    public int lResult;
    public short nOption1;
    public short nOption2;
    public EPUTIL_SIZE stPaperSize;
}

/// <summary>One PIC_DATAW per setting, in the order DataInf reads them.</summary>
internal struct PIC_DATAINFW
{
    public PIC_DATAW stSource, stMargins, stSourceOption, stPage, stCopies, stOrientation, stInk, stMedia, stQuality,
        stColorManagement, stRollLength, stRollAutocut, stAdjustNoMargins, stBiDirectional, stMultipage, stMultipageOption,
        stColorManagementEx, stPIMPrintable, stTrimMode;
}

internal struct PIC_RANGEW
{
    public int bIsChanged;
    public int lDataCount;
    public short nOption1;
    public short nRangeDataType;
    public int lMinValue;
    public int lMaxValue;
}

internal struct PIC_RANGE2W
{
    public int bIsChanged;
    public int lDataCount;
    public short nOption1;
    public short nReserved;
}

internal struct PIC_RANGEDATAOPT_SIZE { public EPUTIL_SIZE stPaperSize1; public EPUTIL_SIZE stPaperSize2; }

internal struct PIC_RANGEDATAOPT_DATA { public int lOption1, lOption2, lOption3, lOption4; }

[StructLayout(LayoutKind.Explicit)]
internal struct PIC_RANGEDATAOPT
{
    [FieldOffset(0)] public PIC_RANGEDATAOPT_SIZE stSize;
    [FieldOffset(0)] public PIC_RANGEDATAOPT_DATA stData;
}

internal struct PIC_RANGEDATAW { public int lValue; public int bIsEnable; public PIC_RANGEDATAOPT uOption; }

internal struct PIC_RANGEDATA2W { public int lValue; public int bIsEnable; }

/// <summary>The header's inline PIC_RANGEDATAW[64] of a setting's range.</summary>
internal unsafe struct PIC_RANGEDATAW_ARRAY
{
    public const int Capacity = 64;
    private fixed byte _items[Capacity * 24];

    internal PIC_RANGEDATAW* Items { get { fixed (byte* p = _items) return (PIC_RANGEDATAW*)p; } }

    /// <summary>The first in_count entries as managed RangeData.</summary>
    internal RangeData<T>[] GetRange<T>(int in_count) where T : struct
    {
        var array = new RangeData<T>[in_count];
        for (int i = 0; i < array.Length; i++) array[i] = new RangeData<T>(Items + i);
        return array;
    }
}

/// <summary>The header's inline PIC_RANGEDATA2W[64] of the trim mode range.</summary>
internal unsafe struct PIC_RANGEDATA2W_ARRAY
{
    public const int Capacity = 64;
    private fixed byte _items[Capacity * 8];

    internal PIC_RANGEDATA2W* Items { get { fixed (byte* p = _items) return (PIC_RANGEDATA2W*)p; } }

    internal RangeData2<T>[] GetRange<T>(int in_count) where T : struct
    {
        var array = new RangeData2<T>[in_count];
        for (int i = 0; i < array.Length; i++) array[i] = new RangeData2<T>(Items + i);
        return array;
    }
}

internal struct PIC_RANGEINFW
{
    public PIC_RANGEW MySourceInf; public int lSourceCount; public PIC_RANGEDATAW_ARRAY MySourceData;
    public PIC_RANGEW MyMarginsInf; public int lMarginsCount; public PIC_RANGEDATAW_ARRAY MyMarginsData;
    public PIC_RANGEW MySourceOptionInf; public int lSourceOptionCount; public PIC_RANGEDATAW_ARRAY MySourceOptionData;
    public PIC_RANGEW MyPageInf; public int lPageCount; public PIC_RANGEDATAW_ARRAY MyPageData;
    public PIC_RANGEW MyInkInf; public int lInkCount; public PIC_RANGEDATAW_ARRAY MyInkData;
    public PIC_RANGEW MyMediaInf; public int lMediaCount; public PIC_RANGEDATAW_ARRAY MyMediaData;
    public PIC_RANGEW MyQualityInf; public int lQualityCount; public PIC_RANGEDATAW_ARRAY MyQualityData;
    public PIC_RANGEW MyColorManagementInf; public int lColorManagementCount; public PIC_RANGEDATAW_ARRAY MyColorManagementData;
    public PIC_RANGEW MyRollAutoCutInf; public int lRollAutoCutCount; public PIC_RANGEDATAW_ARRAY MyRollAutoCutData;
    public PIC_RANGEW MyAdjustNoMarginsInf; public int lAdjustNoMarginsCount; public PIC_RANGEDATAW_ARRAY MyAdjustNoMarginsData;
    public int lMinRecommendedQuality, lMaxRecommendedQuality, lMinRollLength, lMaxRollLength;
    public PIC_RANGEW MyMultipageInf; public int lMultipageCount; public PIC_RANGEDATAW_ARRAY MyMultipageData;
    public PIC_RANGEW MyMultipageOptionInf; public int lMultipageOptionCount; public PIC_RANGEDATAW_ARRAY MyMultipageOptionData;
    public PIC_RANGEW MyColorManagementExInf; public int lColorManagementExCount; public PIC_RANGEDATAW_ARRAY MyColorManagementExData;
    public PIC_RANGE2W MyTrimModeInf; public int lTrimModeCount; public PIC_RANGEDATA2W_ARRAY MyTrimModeData;
}

internal unsafe struct PIC_PRINTINGINFW
{
    public int lOrientation;
    public EPUTIL_SIZE xyPaperSize, xyPrintSize, xyResolution, xyRealPaperSize, xyRealResolution;
    public short PhysicalOffsetX, PhysicalOffsetY, CutTop, CutBottom;
    public int bIsERGB, bIsRollPrint;
    public fixed char szPrinterName[256];
    public fixed char szPrinterAppend[64];
    public int lMedia;
    public EPUTIL_SIZE xyCenterForCDR;
    public int lApfColorSpace, bIsAdobeRGB, lTrimMode;
}

internal struct PIC_PRESETINFW { public int lSource, lMargins, lPage, lGroup, lInk, bUnUseOriginalPreset; }

internal unsafe struct PIC_PRESETDATAW { public int lPresetID; public fixed char szPresetName[64]; public fixed char szAlertString[256]; }

internal unsafe struct PIC_PRINTERTYPEW
{
    public int lEpsonParam, lPrinterType, lPrinterTypeEx, lPrinterTypeCD, lPrinterYear, lPIMPrintSupportFunc, lPrinterTypeAPF;
    public PIC_EXFUNCPTR_PRINTERSPECIFIESW* pExFunctions;
    public int lPrinterTypeEC, lPrinterTypeICCProfile, lPrinterTypeInkSet, lPrinterTypeDoubleSided, lExtensionFunction, lPrinterTypeEC2004;
}

// Extended functions -------------------------------------------------------------------------------

/// <summary>Addresses of the driver's extended functions; 0 where the driver has none.</summary>
internal struct PIC_EXFUNCPTR_PRINTERSPECIFIESW
{
    public nint pfGetString, pfGetStringList, pfPrintDialogWin, pfGetUserDefinedPresetRange, pfGetUserDefinedPresetInfo,
        pfSetUserDefinedPreset, pfRegisterUserDefinedPaperSize, pfRemoveUserDefinedPaperSize, pfSetData, pfSetDataOfExtendedItem,
        pfGetDataOfExtendedItem, pfGetRangeOfExtendedItem, pfImportUserDefinedPresetList, pfImportUserDefinedPreset,
        pfExportUserDefinedPreset, pfGetPrinterParameterSpec, pfGetPrinterParameterString, pfGetPrinterParameterInkSpec,
        pfGetPrinterParameterMonitorTimer, pfGetPrinterParameterByStatus, pfGetPrinterParameterByCommand,
        pfGetPrinterParameterData, pfCallSpecifiedFunction, pfGetCustomMediaRange, pfGetCustomMediaInfo, pfSetCustomMedia,
        pfRegisterCustomMedia, pfRemoveCustomMedia;
}

internal unsafe delegate int PICEX_GETSTRINGW(int in_lStringID, int in_lValue, PICEX_STRINGTYPEW* out_pString);
internal unsafe delegate int PICEX_GETSTRINGLISTW(int in_lStringListID, int in_lValue, PICEX_STRINGTYPEW* out_pList, int* io_pCount);
internal unsafe delegate int PICEX_GETDATAOFEXTENDEDITEMW(int in_lItemID, PIC_DATAW* out_pData);
internal unsafe delegate int PICEX_SETDATAOFEXTENDEDITEMW(int in_lItemID, PIC_DATAW* in_pData);

internal unsafe struct PICEX_STRINGTYPEW { public sbyte* pBuffer; public int lValue1; public int lValue2; public EPUTIL_SIZE stResolution; }

[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct PICEX_PRINTDIALOG { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct PICEX_USERPRESET { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct PICEX_USERPRESETRANGE { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct PICEX_USERPRESETINFOW { }
[StructLayout(LayoutKind.Sequential, Size = 1072)] internal struct PICEX_USERPRESET_IMPORTDATAW { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct PICEX_USERPRESET_IMPORTW { }
[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct PICEX_PRINTERPARAM_SPECW { }

internal unsafe struct PICEX_PRINTERPARAM_ICINFOW
{
    public char* pszName;
    public uint ulColorBit;
    public int lRemain, lCondition, lGenuine, lCapacity, lYear, lMonth, lManufactureResult;
    public char* pszManufacture;
}

internal struct PICEX_PRINTERPARAM_TANKINFOW { public int lRemain; public int lCondition; }

internal unsafe struct PICEX_PRINTERPARAM_STATUSW
{
    public int lGenuineCheckMode;
    public int lIcCount;
    public PICEX_PRINTERPARAM_ICINFOW* pstIcInfo;
    public int lTankCount;
    public PICEX_PRINTERPARAM_TANKINFOW* pstTankInfo;
    public byte* pucSerialNo;
}

internal unsafe struct PICEX_PRINTERPARAM_COMMANDW { public int lIcCount; public int lIcCountGet; public PICEX_PRINTERPARAM_ICINFOW* pstIcInfo; }

internal struct PICEX_CUSTOMMEDIA { public int bIsEnable; public int lCustomMediaID; }

internal unsafe struct PICEX_CUSTOMMEDIAINFO { public int lKey; public char* pszKey; public char* pszValue; }

internal unsafe struct PICEX_CUSTOMMEDIARANGE { public int bIsChanged; public int lDataCount; public PICEX_CUSTOMMEDIA* pData; }

/// <summary>An inline back-print text line of 128 UTF-16 chars.</summary>
internal unsafe struct PICEX_BACKPRINT_TEXTW { public fixed char szText[128]; }

internal struct PICEX_CUSTOM_BACKPRINTW
{
    public uint ulOption;
    public short nMaxChar;
    public short nMaxDataSize;
    public PICEX_BACKPRINT_TEXTW szTextFirst;
    public PICEX_BACKPRINT_TEXTW szTextSecond;
}
