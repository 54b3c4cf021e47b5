/*
 * Takes a read-only managed snapshot of a native PIC_PRINTINGINFW: the requested orientation and
 * sizes, the sizes, offsets and cut margins of the actual output, and printer and media
 * properties. The constructor calls Set once, all setters are private, and the class offers no way
 * to write values back.
 */
using System;

namespace PRIVARA.OrderController.PIC
{
  public class PrintingInf
  {
    unsafe internal PrintingInf(PIC_PRINTINGINFW* in_obj)
    {
      Set(in_obj);
    }

    //申請<プロパティ>
    //--------------------------------------------------------
    public Orientation lOrientation { get; private set; }
    public LongSize xyPaperSize { get; private set; }
    public LongSize xyPrintSize { get; private set; }
    public LongSize xyResolution { get; private set; }

    //実際の出力<プロパティ>
    //--------------------------------------------------------
    public LongSize xyRealPaperSize { get; private set; }
    public LongSize xyRealResolution { get; private set; }
    public short PhysicalOffsetX { get; private set; }
    public short PhysicalOffsetY { get; private set; }
    public short CutTop { get; private set; }
    public short CutBottom { get; private set; }
    public Boolean bIsERGB { get; private set; }
    public Boolean bIsRollPrint { get; private set; }

    //プロパティ用<プロパティ>
    //--------------------------------------------------------
    public string szPrinterName { get; private set; }
    public string szPrinterAppend { get; private set; }
    public Media lMedia { get; private set; }
    public LongSize xyCenterForCDR { get; private set; }
    public ColorSpace lApfColorSpace { get; private set; }
    public Boolean bIsAdobeRGB { get; private set; }
    public TrimMode lTrimMode { get; private set; }

    //----<Function>

    unsafe internal void Set(PIC_PRINTINGINFW* in_obj)
    {
      lOrientation = (Orientation)in_obj->lOrientation;
      // Each LongSize is built from the address of a field inside the native struct, not from a
      // copy of it.
      xyPaperSize = new LongSize(&in_obj->xyPaperSize);
      xyPrintSize = new LongSize(&in_obj->xyPrintSize);
      xyResolution = new LongSize(&in_obj->xyResolution);
      xyRealPaperSize = new LongSize(&in_obj->xyRealPaperSize);
      xyRealResolution = new LongSize(&in_obj->xyRealResolution);
      // Offsets and cut values are copied as native shorts with no unit conversion.
      PhysicalOffsetX = in_obj->PhysicalOffsetX;
      PhysicalOffsetY = in_obj->PhysicalOffsetY;
      CutTop = in_obj->CutTop;
      CutBottom = in_obj->CutBottom;
      // The native flags are integers, and any nonzero value becomes true.
      bIsERGB = (in_obj->bIsERGB == 0)? false:true;
      bIsRollPrint = (in_obj->bIsRollPrint == 0) ? false : true;
      // Both names are read up to their first null character.
      szPrinterName = new string(in_obj->szPrinterName);
      szPrinterAppend = new string(in_obj->szPrinterAppend);
      lMedia = (Media)in_obj->lMedia;
      xyCenterForCDR = new LongSize(&in_obj->xyCenterForCDR);
      // Enum casts here keep out-of-range integers as they are.
      lApfColorSpace = (ColorSpace)in_obj->lApfColorSpace;
      bIsAdobeRGB = (in_obj->bIsAdobeRGB == 0) ? false : true;
      lTrimMode = (TrimMode)in_obj->lTrimMode;
    }
  }
}
