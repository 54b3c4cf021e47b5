
namespace PRIVARA.OrderController
{
    /// <summary>
    /// フラッシュモード
    /// （Exifで使用する値）
    /// </summary>
    public enum FlashMode
    {
        // フラッシュ発光
        FlashFired = 0,
        // フラッシュ非発光
        FlashDidNotFire = 1,
    }
}
