// Stand-in for the native types of the SLD700 printer SDK header (PSM_SDKLib), which cannot be had
// here. The wrappers in 007 read and write these blocks by byte offset; each layout below puts the
// fields at the offsets the wrappers use. Printer handles in the records are 32-bit slots, as the
// wrappers read them.
using System.Runtime.InteropServices;

public struct HINSTANCE__
{
    public int unused;
}

internal struct _PSMPoint { public int nX; public int nY; }
internal struct _PSMSize { public int nWidth; public int nHeight; }
internal struct _PSMRational { public int nNumerator; public int nDenominator; }
internal struct _PSMRect { public int nLeft; public int nTop; public int nRight; public int nBottom; }

internal unsafe struct PSM_SDKVERSIONINFO { public fixed char szSDKVersionInfo[32]; }

internal unsafe struct PSM_REGISTEREDPRINTER
{
    public fixed char szPrinterName[256];
    public fixed char szModelName[32];
    public fixed char szSerialNo[32];
    public fixed char szUSBID[32];
}

internal struct PSM_PRINTERSTATUS { public int eStatus; }

internal unsafe struct PSM_INFO_PRINTER { public fixed char szModelName[32]; public fixed char szSerialNumber[32]; }
internal unsafe struct PSM_INFO_FIRMWAREVERSION { public fixed char szFirmwareVersion[32]; public int eVersionStatus; }
internal struct PSM_INFO_PAPER { public int nPaperType; public int nPaperRemaining; public int nPaperWidth; }
internal unsafe struct PSM_INFO_INKCARTRIDGE { public fixed int nInkRemainingAmount[8]; }
internal struct PSM_INFO_MAINTENANCETANK { public int nMaintenanceTank; }
internal struct PSM_INFO_PACK1 { public PSM_INFO_PAPER stPaper; public PSM_INFO_INKCARTRIDGE stInkCartridge; public PSM_INFO_MAINTENANCETANK stMaintenanceTank; }
internal struct PSM_INFO_BUZZER { public int eBuzzer; }
internal struct PSM_INFO_ENERGYSAVING { public int eEnergySaving; }
internal struct PSM_INFO_TOTALNUMBERPRINT { public int nTotalNumberPrint; }
internal struct PSM_INFO_GAP { public int nPaperType; public int eQuality; public int eGap; }
internal struct PSM_INFO_PF { public int nPaperType; public int ePaperWidth; public int ePf; }
internal struct PSM_INFO_PERIODNOZZLECHECK { public int ePeriodNozzleCheck; }
internal struct PSM_INFO_HEATER { public int eHeater; }
internal struct PSM_INFO_STM { public int eSTM; }

internal struct PSM_MAINTENANCE_CLEANING { public int eType; }
internal struct PSM_MAINTENANCE_RETURN_AUTONOZZLECHECK { public int eHead; }
internal unsafe struct PSM_MAINTENANCE_PRINTPRNFILE { public fixed char szFilePath[260]; public fixed char szJobName[32]; }

/// <summary>
/// Media table records are opaque blocks of the right size in this stub, with none of the fields
/// the real header declares, so nothing can be read from them by name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
internal struct PSM_MEDIA_TABLE_INFO { }

[StructLayout(LayoutKind.Sequential, Size = 116)]
internal struct PSM_MEDIA_TABLE_REQUEST { }

internal unsafe struct PSM_PRINTSETTING_EX
{
    public uint nInfoType;
    public int* pnMedia;
    public int* pnColorManagementEx;
    public int* pnQualityType;
    public int* pnMargins;
    public _PSMSize* pstPaperSize;
    public bool* pIsGrayAdjust;
}

internal unsafe struct PSM_EVENTINFO
{
    public int pPrinterHandle;
    public int nEventCode;
    public int nFatalErrorCode;
    public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
    public int eIsEventOccurred;
    public int eIsResetRequired;
    public fixed int nEventParameter[4];
}

internal struct PSM_INITIALIZECOMPLETEINFO { public int pPrinterHandle; public int eInitializeFlag; public int nResult; }
internal struct PSM_MAINTENANCECOMPLETEINFO { public int pPrinterHandle; public int eID; public int nResult; public int pReturn; }
internal struct PSM_OPTIONAL_PRINT_DRAW_INFO { public int pPrinterHandle; public int hDC; public int nJobID; public int nPrintID; public int pOptional; }
internal unsafe struct PSM_PRINTCOMPLETIONINFO { public int pPrinterHandle; public fixed char szDocumentName[128]; public int nNumber; }
internal struct PSM_PRINTCOMPLETIONINFO_EX { public int pPrinterHandle; public int nJobID; public int nPageID; public int eCompleteObject; public int eCompleteResult; public _PSMRational stPrintProgress; }
internal struct PSM_PRINTER_STATE_CHANGE_INFO { public int pPrinterHandle; public PSM_PRINTERSTATUS stNewStatus; public PSM_PRINTERSTATUS stOldStatus; }
internal struct PSM_PRINTING_INFO { public int pPrinterHandle; public int nSDKTotal; public int nInSpooler; }
