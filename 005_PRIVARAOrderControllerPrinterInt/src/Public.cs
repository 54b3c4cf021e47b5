namespace PRIVARA.OrderController.PrinterInterface
{
    /// <summary>
    /// 関連プロセス起動を行う際の起動タイプ
    /// </summary>
    internal enum OperationType
    {
        /// <summary>
        /// 親アプリケーションからの引数無し起動 
        /// </summary>
        CallAppNormal = 0, 

        /// <summary>
        /// 親アプリケーションからの注文開始前の引数付き起動 
        /// </summary>
        CallAppPreOperation, 

        /// <summary>
        /// 親アプリケーションからの注文終了後の引数付き起動 
        /// </summary>
        CallAppPostOperation, 

        /// <summary>
        /// 親アプリケーションからのアプリ情報収集のための引数付き起動 
        /// </summary>
        CallAppInformation, 

        /// <summary>
        /// 親アプリケーションからのアプリ設定のための引数付き起動 
        /// </summary>
        CallAppSetting, 

        /// <summary>
        /// 親アプリケーションからのプリセット設定のための引数付き起動 
        /// </summary>
        CallAppPreset, 

        /// <summary>
        /// プリセットデータ取得
        /// </summary>
        GetAppPreset,
    }

    /// <summary>
    /// 起動タイプ
    /// </summary>
    public enum StartUpType
    {
        /// <summary>
        /// 通常
        /// </summary>
        Normal = (int)OperationType.CallAppNormal, 

        /// <summary>
        /// 注文開始前
        /// </summary>
        PreOperation = (int)OperationType.CallAppPreOperation, 

        /// <summary>
        /// 注文終了後
        /// </summary>
        PostOperation = (int)OperationType.CallAppPostOperation, 

        /// <summary>
        /// プリンタ情報取得
        /// </summary>
        Information = (int)OperationType.CallAppInformation, 

        /// <summary>
        /// プリンタドライバアプリをダンプ
        /// </summary>
        Setting = (int)OperationType.CallAppSetting,
    }
}
