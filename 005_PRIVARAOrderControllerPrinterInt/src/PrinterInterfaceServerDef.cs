using PRIVARA.OrderController.PrinterInterface.Properties;

namespace PRIVARA.OrderController.PrinterInterface 
{
    // PrinterInterfaceとのコネクションで必要なパラメータ格納用の定義クラス
    //
    // EndpointAddress   : エンドポイントにバインドするURI文字列

    // PrinterInterfaceとのコネクションで必要なパラメータ

    public class PrinterInterfaceServerDef
    {
        //エンドポイントにバインドするURI文字列

        public static string EndpointAddress => Settings.Default.EndpointAddress;
    }
}
