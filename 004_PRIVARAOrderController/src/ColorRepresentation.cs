using System.Net.NetworkInformation;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 色表現
    /// </summary>
    public enum ColorRepresentation
    {
        //sRGB
        sRGB = 0,
        //補正なし(画像をそのまま使用)
        Uncalibrated = 1,
    }
}
