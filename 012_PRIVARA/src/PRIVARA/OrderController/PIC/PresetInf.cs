/*
 * Copies native preset records into managed objects. PresetInf maps the preset's option fields to
 * enums and a bool, and can hand a native block to Get through Cast. PresetData is read-only and
 * exposes the preset ID, name and alert text.
 */
using System;

namespace PRIVARA.OrderController.PIC
{
  public partial class PresetInf
  {
    unsafe internal PresetInf(PIC_PRESETINFW* in_obj)
    {
      Set(in_obj);
    }

    unsafe internal PIC_PRESETINFW* Cast(PIC_PRESETINFW* s)
    {
      Get(s);
      return s;
    }

    public Source lSource { get; set; }
    public Margins lMargins { get; set; }
    public Page lPage { get; set; }
    public Group lGroup { get; set; }
    public Ink lInk { get; set; }
    public Boolean bUnUseOriginalPreset { get; set; }

    unsafe internal void Set(PIC_PRESETINFW* in_obj)
    {
      // Plain enum casts keep any integer, so a value outside the enum's named members passes
      // through unchanged.
      lSource = (Source)in_obj->lSource;
      lMargins = (Margins)in_obj->lMargins;
      lPage = (Page)in_obj->lPage;
      lGroup = (Group)in_obj->lGroup;
      lInk = (Ink)in_obj->lInk;
      bUnUseOriginalPreset = (in_obj->bUnUseOriginalPreset == 0) ? false : true;
    }
  }

  public class PresetData
  {
    unsafe internal PresetData(PIC_PRESETDATAW* in_obj)
    {
      Set(in_obj);
    }
    public int lPresetID { get; private set; }
    public string szPresetName { get; private set; }
    public string szAlertString { get; private set; }

    unsafe internal void Set(PIC_PRESETDATAW* in_obj)
    {
      lPresetID = in_obj->lPresetID;
      // Both strings are read up to their first null character.
      szPresetName = new string(in_obj->szPresetName);
      szAlertString = new string(in_obj->szAlertString);
    }
  }
}
