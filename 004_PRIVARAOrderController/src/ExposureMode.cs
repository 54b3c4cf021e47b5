
namespace PRIVARA.OrderController
{
    /// <summary>
    /// 露出モード
    /// （Exifで使用する値）
    /// </summary>
    public enum ExposureMode
    {
        //マニュアル露出
        Manual = 0,
        //ノーマル プログラム
        NormalProgram = 1,
        //絞り優先
        AperturePriority = 2,
        //シャッター優先
        ShutterPriority = 3,
        //低速モード（スポーツ系）
        LowSpeedMode = 4,
        //高速モード（スポーツ系）
        HighSpeedMode = 5,
        //ポートレートモード（プログラム系）
        PortraitMode = 6,
        //風景モード
        LandscapeMode = 7,
        //不明（Unknown）は、撮影情報がない場合に選択
        Unknown = 8,
    }
}
