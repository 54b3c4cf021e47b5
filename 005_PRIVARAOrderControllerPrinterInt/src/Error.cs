namespace PRIVARA.OrderController.PrinterInterface
{
    /// <summary>
    /// Error codes for PrinterInterface.
    /// </summary>
    internal enum Error
    {
        /// <summary>
        /// Success error. 通信成功とか。本来はIsSuccess使用すべけどリモーティングのエラーは取れないのでWarningもこれにする
        /// </summary>
        NoError = 0,

        /// <summary>
        /// ライブラリ呼び出し失敗
        /// </summary>
        Failure = -1,

        /// <summary>
        /// Success is zero and every failure is negative, matching the int results of
        /// IPrinterInterfaceServer, where zero means success.
        /// </summary>
        LibraryLoadFailure = -2,

        /// <summary>
        /// ライブラリがサポートしていないプリンタを要求した場合の結果コード。
        /// </summary>
        UnknownPrinter = -99,

        /// <summary>
        /// 通信クライアント処理中の例外。
        /// </summary>
        ExceptionOccurred = -100,

        NotSupportedOperation = -1000,
    }
}
