/*
 * Copies a native PIC_RANGEINFW into managed form. For each print setting it keeps a range
 * descriptor plus an array of allowed entries sized by that setting's count field, along with
 * recommended quality and roll length limits. It can read a caller's block or, through the
 * parameterless constructor, a block owned by MyRangeInfC that is handed to RangeInf_delete as
 * soon as Set returns. MyRangeInfC owns that native block and releases it through RangeInf_delete.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PIC
{
  public class RangeInf
  {

    unsafe internal RangeInf(PIC_RANGEINFW* in_obj)
    {
      Set(in_obj);
    }

    //Try Getting Default Inf and Set in_obj pointer.
    unsafe public RangeInf()
    {
      // The native block lives only inside this using block, so Set must copy every value out
      // before Dispose passes the block to RangeInf_delete; no view into it should be kept
      // afterwards.
      using (var MyRangeInf = new MyRangeInfC())
      {
        Set(MyRangeInf.Ptr);
      }
    }



    //Variable
    //-------------------------------------------------------------------------------
    public Range SourceInf { get; private set; }
    public RangeData<Source>[] SourceData { get; private set; }

    public Range MarginsInf { get; private set; }
    public RangeData<Margins>[] MarginsData { get; private set; }

    public Range SourceOptionInf { get; private set; }
    public RangeData<SourceOption>[] SourceOptionData { get; private set; }

    public Range PageInf { get; private set; }
    public RangeData<Page>[] PageData { get; private set; }

    public Range InkInf { get; private set; }
    public RangeData<Ink>[] InkData { get; private set; }

    public Range MediaInf { get; private set; }
    public RangeData<Media>[] MediaData { get; private set; }

    public Range QualityInf { get; private set; }
    public RangeData<Quality>[] QualityData { get; private set; }

    public Range ColorManagementInf { get; private set; }
    public RangeData<ColorManagement>[] ColorManagementData { get; private set; }

    public Range RollAutoCutInf { get; private set; }
    public RangeData<RollAutocut>[] RollAutoCutData { get; private set; }

    public Range AdjustNoMarginsInf { get; private set; }
    public RangeData<AdjustNoMargins>[] AdjustNoMarginsData { get; private set; }

    public int lMinRecommendedQuality { get; private set; }
    public int lMaxRecommendedQuality { get; private set; }
    public int lMinRollLength { get; private set; }
    public int lMaxRollLength { get; private set; }

    public Range MultipageInf { get; private set; }
    public RangeData<Multipage>[] MultipageData { get; private set; }

    public Range MultipageOptionInf { get; private set; }
    public RangeData<MultipageOption>[] MultipageOptionData { get; private set; }

    public Range ColorManagementExInf { get; private set; }
    public RangeData<ColorManagementEx>[] ColorManagementExData { get; private set; }

    public Range2 TrimModeInf { get; private set; }
    public RangeData2<TrimMode>[] TrimModeData { get; private set; }



    //--------------------------------------------------------------------------------- 
    internal unsafe void Set(PIC_RANGEINFW* in_obj)
    {
      // The source range is read from the start of the struct itself rather than through a named
      // field, so it must remain the first member of PIC_RANGEINFW.
      SourceInf = new Range((PIC_RANGEW*)in_obj);
      // Each data array is sized by its own count field, and each count must stay paired with its
      // array, for example lSourceCount with MySourceData.
      SourceData = in_obj->MySourceData.GetRange<Source>(in_obj->lSourceCount);

      MarginsInf = new Range((PIC_RANGEW*)&in_obj->MyMarginsInf);
      MarginsData = in_obj->MyMarginsData.GetRange<Margins>(in_obj->lMarginsCount);

      SourceOptionInf = new Range((PIC_RANGEW*)&in_obj->MySourceOptionInf);
      SourceOptionData = in_obj->MySourceOptionData.GetRange<SourceOption>(in_obj->lSourceOptionCount);

      PageInf = new Range((PIC_RANGEW*)&in_obj->MyPageInf);
      PageData = in_obj->MyPageData.GetRange<Page>(in_obj->lPageCount);

      InkInf = new Range((PIC_RANGEW*)&in_obj->MyInkInf);
      InkData = in_obj->MyInkData.GetRange<Ink>(in_obj->lInkCount);

      MediaInf = new Range((PIC_RANGEW*)&in_obj->MyMediaInf);
      MediaData = in_obj->MyMediaData.GetRange<Media>(in_obj->lMediaCount);

      QualityInf = new Range((PIC_RANGEW*)&in_obj->MyQualityInf);
      QualityData = in_obj->MyQualityData.GetRange<Quality>(in_obj->lQualityCount);

      ColorManagementInf = new Range((PIC_RANGEW*)&in_obj->MyColorManagementInf);
      ColorManagementData = in_obj->MyColorManagementData.GetRange<ColorManagement>(in_obj->lColorManagementCount);

      RollAutoCutInf = new Range((PIC_RANGEW*)&in_obj->MyRollAutoCutInf);
      RollAutoCutData = in_obj->MyRollAutoCutData.GetRange<RollAutocut>(in_obj->lRollAutoCutCount);

      AdjustNoMarginsInf = new Range((PIC_RANGEW*)&in_obj->MyAdjustNoMarginsInf);
      AdjustNoMarginsData = in_obj->MyAdjustNoMarginsData.GetRange<AdjustNoMargins>(in_obj->lAdjustNoMarginsCount);

      // These four limits are plain integers copied as they are, with no range descriptor or list.
      lMinRecommendedQuality = in_obj->lMinRecommendedQuality;
      lMaxRecommendedQuality = in_obj->lMaxRecommendedQuality;

      lMinRollLength = in_obj->lMinRollLength;
      lMaxRollLength = in_obj->lMaxRollLength;

      MultipageInf = new Range((PIC_RANGEW*)&in_obj->MyMultipageInf);
      MultipageData = in_obj->MyMultipageData.GetRange<Multipage>(in_obj->lMultipageCount);

      MultipageOptionInf = new Range((PIC_RANGEW*)&in_obj->MyMultipageOptionInf);
      MultipageOptionData = in_obj->MyMultipageOptionData.GetRange<MultipageOption>(in_obj->lMultipageOptionCount);

      ColorManagementExInf = new Range((PIC_RANGEW*)&in_obj->MyColorManagementExInf);
      ColorManagementExData = in_obj->MyColorManagementExData.GetRange<ColorManagementEx>(in_obj->lColorManagementExCount);

      // Trim mode alone uses the Range2 and PIC_RANGE2W layout, so it cannot share the Range
      // constructor used above.
      TrimModeInf = new Range2((PIC_RANGE2W*)&in_obj->MyTrimModeInf);
      TrimModeData = in_obj->MyTrimModeData.GetRange<TrimMode>(in_obj->lTrimModeCount);
    }
  }

  internal partial class MyRangeInfC : IDisposable
  {
    /// <summary>
    /// Native range block owned by this wrapper, cleared after an explicit Dispose.
    /// </summary>
    unsafe private PIC_RANGEINFW* _pInst;
    /// <summary>
    /// Exposes the raw pointer without copying, and it is valid only until Dispose runs.
    /// </summary>
    unsafe internal PIC_RANGEINFW* Ptr{ get{ return _pInst; } }
    public void Dispose()
    {
      // Passing true selects _DisposeRelease, which also clears the pointer; SuppressFinalize then
      // stops the runtime from calling a finalizer for this object.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both paths free the same native block; Dispose clears the pointer, so a second Dispose
      // passes null to RangeInf_delete.
      if (disposing)
      {
        _DisposeRelease();
      }
      else
      {
        _finalRelease();
      }
    }

    /// <summary>
    /// Clearing _pInst after the delete makes Ptr return null once the object is disposed.
    /// </summary>
    unsafe private void _DisposeRelease()
    {
      RangeInf_delete(_pInst);
      _pInst = null;
    }
    /// <summary>
    /// Deletes the block without clearing _pInst, and is used when Dispose is called with false.
    /// </summary>
    unsafe private void _finalRelease()
    {
      RangeInf_delete(_pInst);
    }
  }
}
