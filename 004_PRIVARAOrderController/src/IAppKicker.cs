namespace PRIVARA.OrderController
{
    /// <summary>
    /// ネイティブアプリケーションの起動/終了を共通化するAPI
    /// </summary>
    internal interface IAppKicker
    {
        // 他プロセスにアプリケーションが起動しているか
        bool IsAnotherProcess { get; }
        // アプリケーション起動
        void Startup(string in_appName, params string[] in_params);
        // アプリケーションシャットダウン
        void Shutdown(bool in_isForce = false);
    }
}
