using PRIVARA.OrderController.IndexSheetService;
using System;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 索引作成アプリケーション
    /// </summary>
    internal static class IndexSheetApp
    {
        /// <summary>
        /// スレッド同期オブジェクト
        /// </summary>
        private static readonly object _lock = new Object();

        /// <summary>
        /// 索引作成処理サービスクライアント
        /// </summary>
        private static OrderController.IndexSheetService.IndexSheetClient _client = null;

        /// <summary>
        /// アプリ起動・保守用オブジェクト
        /// </summary>
        private static IAppKicker _kicker = null;

        /// <summary>
        /// アプリを起動する
        /// </summary>
        /// <param name="in_isAnotherProcess">起動済アプリがあった場合に新規にプロセスを追加するか</param>
        public static void Startup(bool in_isAnotherProcess)
        {
            // Only the first call starts anything: while _kicker is set, later calls do nothing
            // until Shutdown clears it.
            lock (_lock)
            {
                if (_kicker == null)
                {
                    _kicker = AppKicker.GetKicker(in_isAnotherProcess);

                    // アプリ起動
                    if (in_isAnotherProcess)
                    {
                        _kicker.Startup("PRIVARAIndexSheetService", "/oc");
                    }
                    else
                    {
                        _kicker.Startup("PRIVARAIndexSheetService.exe", "/oc");
                    }

                    // クライアント初期化
                    _client = new IndexSheetClient(null, new Action(() => Restart()));

                    // クライアント初期化待ち
                    _client.WaitForConnect();
                }
            }
        }

        /// <summary>
        /// A second instance's client, for the service the first instance runs: it starts nothing,
        /// and a call that finds the service gone restarts nothing either.
        /// </summary>
        public static void Connect()
        {
            lock (_lock)
            {
                _client = new IndexSheetClient(null, new Action(() => { }));
            }
        }

        /// <summary>
        /// アプリを終了する
        /// </summary>
        public static void Shutdown()
        {
            lock (_lock)
            {
                if (_kicker != null)
                {
                    // サービス終了
                    // ※クライアントが処理中の場合は、処理が完了するまでサービスは終了しない
                    _client.ShutdownRequest();

                    // クライアント終了
                    _client.Dispose();

                    // アプリ終了
                    _kicker.Shutdown(false);
                    // Clearing _kicker is what allows a later Startup to launch the service again.
                    _kicker = null;
                }
            }
        }

        /// <summary>
        /// アプリを再起動する
        /// </summary>
        private static void Restart()
        {
            bool ap;
            lock (_lock)
            {
                // The mode is read before Shutdown clears _kicker, so the restart uses the same
                // process mode.
                ap = _kicker.IsAnotherProcess;
                Shutdown();
                Startup(ap);

                _client.ShutdownRequest();
            }
        }

        /// <summary>
        /// 整理台に対して索引作成情報を求める
        /// </summary>
        public static void Create()
        {
            // This must be called between Startup (or Connect) and Shutdown, because _client is
            // null before.
            lock (_lock)
            {
                // クライアントへ要求
                _client.Create();
            }
        }

        /// <summary>
        /// 整理番号に対して作成中の索引作成情報のキャンセルリクエストを送信する
        /// </summary>
        /// <param name="in_orderID">　整理番号</param>
        /// <param name="in_wait">キャンセル処理完了を待つか</param>
        public static void Cancel(long in_orderID, bool in_wait = false)
        {
            lock (_lock)
            {
                _client.Cancel(in_orderID, in_wait);
            }
        }
    }
}
