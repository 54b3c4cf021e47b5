namespace PRIVARA.OrderController
{
    /// <summary>
    /// 写真出力情報
    /// </summary>
    public enum PhotoSource
    {
        /// <summary>
        /// Normal is 0 and therefore the default; Temporary is 1.
        /// </summary>
        Normal,
        Temporary,
    }
}
