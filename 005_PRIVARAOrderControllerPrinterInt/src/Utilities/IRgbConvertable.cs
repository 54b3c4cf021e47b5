/*
 * Declares a single-method contract for converters that write their converted image to a
 * caller-supplied stream.
 */
namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    using System.IO;

    /// <summary>
    /// RGB形式以外のファイルをVbmpに変換する際に用いる。
    /// 責務として、PtDibというRGBの3種以下にして、3種以下であるPtspoolが作成されていることを保証すること。
    /// </summary>
    internal interface IRgbConvertable
    {
        void Save(Stream in_stream);
    }
}
