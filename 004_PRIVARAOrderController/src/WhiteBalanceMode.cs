
namespace PRIVARA.OrderController
{
    /// <summary>
    /// ホワイトバランスモード
    /// （Exifで使用する値）
    /// </summary>
    public enum WhiteBalanceMode
    {
        //日中
        Daylight = 0,
        //蛍光灯
        Fluorescent = 1,
        //タングステン
        Tungsten = 2,
        //フラッシュ
        Flash = 3,
        //標準光 A
        StandardLightA = 4,
        //標準光 B
        StandardLightB = 5,
        //標準光 C
        StandardLightC = 6,
        //標準光 D55
        D55 = 7,
        //標準光 D65
        D65 = 8,
        //標準光 D75
        D75 = 9,
        //その他
        Other = 10,
        //不明
        Unknown = 11,
    }
}
