/*
 * Wraps a native PIC_DATAINFW block as nineteen typed Data<T> settings, one per print option. The
 * pointer constructor calls Set, which views the block as a sequence of PIC_DATAW entries and
 * builds one wrapper per index in a fixed order. Cast hands a caller's native block to Get and
 * returns the same pointer, so it can be passed on inline.
 */
namespace PRIVARA.OrderController.PIC
{
  public partial class DataInf
  {
    unsafe internal DataInf(PIC_DATAINFW* in_obj)
    {
      Set(in_obj);
    }

    unsafe internal PIC_DATAINFW* Cast(PIC_DATAINFW* s)
    {
      // Returns the caller's pointer unchanged, so the result refers to the same native memory the
      // caller owns.
      Get(s);
      return s;
    }

    //Each Setting Items
    //------------------------------------------------------------------------------
    public Data<Source> stSource { get; set; }
    public Data<Margins> stMargins { get; set; }
    public Data<SourceOption> stSourceOption { get; set; }
    public Data<Page> stPage { get; set; }
    public Data<int> stCopies { get; set; }
    public Data<Orientation> stOrientation { get; set; }
    public Data<Ink> stInk { get; set; }
    public Data<Media> stMedia { get; set; }
    public Data<Quality> stQuality { get; set; }
    public Data<ColorManagement> stColorManagement { get; set; }
    public Data<int> stRollLength { get; set; }
    public Data<RollAutocut> stRollAutocut { get; set; }
    public Data<AdjustNoMargins> stAdjustNoMargins { get; set; }
    public Data<BiDirectional> stBiDirectional { get; set; }
    public Data<Multipage> stMultipage { get; set; }
    public Data<MultipageOption> stMultipageOption { get; set; }
    public Data<ColorManagementEx> stColorManagementEx { get; set; }
    public Data<PIMPrintable> stPIMPrintable { get; set; }
    public Data<TrimMode> stTrimMode { get; set; }

    unsafe internal void Set(PIC_DATAINFW* in_obj)
    {
      // The cast binds before the addition, so each offset counts whole PIC_DATAW entries, not
      // PIC_DATAINFW blocks: index 4 lies 4 * sizeof(PIC_DATAW) bytes in. The indices 0 to 18 must
      // follow the field order of PIC_DATAINFW, and inserting a setting shifts every later index.
      stSource = new Data<Source>((PIC_DATAW*)in_obj);
      stMargins = new Data<Margins>((PIC_DATAW*)in_obj + 1);
      stSourceOption = new Data<SourceOption>((PIC_DATAW*)in_obj + 2);
      stPage = new Data<Page>((PIC_DATAW*)in_obj + 3);
      stCopies = new Data<int>((PIC_DATAW*)in_obj + 4);
      stOrientation = new Data<Orientation>((PIC_DATAW*)in_obj + 5);
      stInk = new Data<Ink>((PIC_DATAW*)in_obj + 6);
      stMedia = new Data<Media>((PIC_DATAW*)in_obj + 7);
      stQuality = new Data<Quality>((PIC_DATAW*)in_obj + 8);
      stColorManagement = new Data<ColorManagement>((PIC_DATAW*)in_obj + 9);
      stRollLength = new Data<int>((PIC_DATAW*)in_obj + 10);
      stRollAutocut = new Data<RollAutocut>((PIC_DATAW*)in_obj + 11);
      stAdjustNoMargins = new Data<AdjustNoMargins>((PIC_DATAW*)in_obj + 12);
      stBiDirectional = new Data<BiDirectional>((PIC_DATAW*)in_obj + 13);
      stMultipage = new Data<Multipage>((PIC_DATAW*)in_obj + 14);
      stMultipageOption = new Data<MultipageOption>((PIC_DATAW*)in_obj + 15);
      stColorManagementEx = new Data<ColorManagementEx>((PIC_DATAW*)in_obj + 16);
      stPIMPrintable = new Data<PIMPrintable>((PIC_DATAW*)in_obj + 17);
      stTrimMode = new Data<TrimMode>((PIC_DATAW*)in_obj + 18);
    }

  }
}
