/*
 * Holds a native EPUTIL_FILESPECW file name as a managed string, which the constructor and Set
 * copy up to its first null character.
 */
namespace PRIVARA.OrderController.PIC
{
  public partial class FileSpec
  {
    unsafe internal FileSpec(EPUTIL_FILESPECW* in_obj)
    {
      FileName = new string(in_obj->szFile);
    }

    unsafe internal EPUTIL_FILESPECW* Cast(EPUTIL_FILESPECW* s)
    {
      Get(s);
      return s;
    }

    public string FileName { get; set; }

    unsafe internal void Set(EPUTIL_FILESPECW* in_obj)
    {
      FileName = new string(in_obj->szFile);
    }
  }
}
