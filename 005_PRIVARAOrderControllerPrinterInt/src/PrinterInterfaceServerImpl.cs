/*
 * Server side of the printer-interface service contract: each operation forwards to
 * App.Current.MainController and hands its integer result code back to the client unchanged.
 * Start-up requests are turned from a StartUpType into the matching OperationType. Preset requests
 * pack their arguments into an object array and unwrap the first output item as AppPresetData.
 * Close finalizes the controller and, on success, queues shutdown of the application's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIVARA.OrderController.PrinterInterface.Printers;

namespace PRIVARA.OrderController.PrinterInterface
{
    //<summary>
    // PrinterInterfaceとのサーバー実装部 IPrinterInterfaceServer.csで記載された内容を実装するところ
    //</summary>

    // プリンターインターフェースにおけるサーバ処理

    public class PrinterInterfaceServerImpl : IPrinterInterfaceServer
    {
        #region プリンターモデルを取得

        public int GetPrinterModels(out IEnumerable<Tuple<string, long>> out_models)
        {
            return App.Current.MainController.GetPrinterModels(out out_models);
        }
        #endregion

        #region プリンターを更新

        public int UpdatePrinters()
        {
            return App.Current.MainController.UpdatePrinters();
        }
        #endregion

        #region アプリケーション手動起動
        //!< アプリケーションを手動起動する

        public int StartUpExternalApp(long in_printerID, StartUpType in_type)
        {
            // Operate's signature requires this output, but no start-up case reads it.
            IEnumerable<object> output = null;
            // Each StartUpType member maps one-to-one to a CallApp operation that takes no
            // parameters.
            switch (in_type)
            {
                case StartUpType.Normal: // メインアプリケーション起動
                    return App.Current.MainController.Operate(in_printerID, OperationType.CallAppNormal, null, out output);

                case StartUpType.PreOperation: // 前処理アプリケーションの起動
                    return App.Current.MainController.Operate(in_printerID, OperationType.CallAppPreOperation, null, out output);

                case StartUpType.PostOperation: // 後処理アプリケーションの起動
                    return App.Current.MainController.Operate(in_printerID, OperationType.CallAppPostOperation, null, out output);

                case StartUpType.Information: // インフォメーションメニュー起動
                    return App.Current.MainController.Operate(in_printerID, OperationType.CallAppInformation, null, out output);

                case StartUpType.Setting: // セッティングメニュー起動
                    return App.Current.MainController.Operate(in_printerID, OperationType.CallAppSetting, null, out output);

            }

            // Reached only for a StartUpType value that none of the cases match, such as an
            // integer cast to the enum.
            return -1000;
        }
        #endregion


        #region プリセット関連

        // プリントインターフェースでのプリントドライバーダイアログの呼び出し

        public int CallPrinterDriverDialog
            (IntPtr in_owner, long in_printerID, string in_printSetting, string in_printSettingEx, out AppPresetData out_preset)
        {
            // Arguments are passed by position; the owner window handle comes first here, whereas
            // GetAppPresetData sends only the two setting strings.
            var dtoParams = new object[] { in_owner, in_printSetting, in_printSettingEx };
            IEnumerable<object> appOut = null;

            var result = App.Current.MainController.Operate(
                in_printerID, OperationType.CallAppPreset, dtoParams, out appOut);

            // out_preset is null when Operate leaves no output, when the output is empty, or when
            // its first item is not an AppPresetData.
            out_preset = (appOut != null)
                ? appOut.FirstOrDefault() as AppPresetData
                : null;

            return result;
        }

        public int GetAppPresetData(long in_printerID, string in_printSetting, string in_printSettingEx, out AppPresetData out_preset)
        {
            var dtoParams = new object[] { in_printSetting, in_printSettingEx };
            IEnumerable<object> appOut = null;

            var result = App.Current.MainController.Operate(
                in_printerID, OperationType.GetAppPreset, dtoParams, out appOut);

            out_preset = (appOut != null)
                ? appOut.FirstOrDefault() as AppPresetData
                : null;

            return result;
        }
        #endregion

        #region プリンターインターフェースの終了

        public bool Close()
        {
            var result = App.Current.MainController.Finalize();
            if (result == 0)
            {
                // BeginInvokeShutdown only queues the shutdown at idle priority, so this method
                // still returns true to its caller before the application exits; a nonzero
                // Finalize result leaves the application running and returns false.
                App.Current.Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }

            return result == 0;
        }
        #endregion

    }
}
