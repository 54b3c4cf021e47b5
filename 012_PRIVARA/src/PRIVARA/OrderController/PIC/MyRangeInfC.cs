namespace PRIVARA.OrderController.PIC
{
  internal partial class MyRangeInfC
  {
    /// <summary>
    /// A zero-filled range block: every range is empty until the SDK fills it.
    /// </summary>
    unsafe internal MyRangeInfC()
    {
      _pInst = (PIC_RANGEINFW*)Module1.@new((uint)sizeof(PIC_RANGEINFW));
    }

    unsafe internal static void RangeInf_delete(PIC_RANGEINFW* in_pInst)
    {
      Module1.delete(in_pInst);
    }
  }
}
