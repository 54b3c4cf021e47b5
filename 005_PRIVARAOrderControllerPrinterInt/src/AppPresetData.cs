using PRIVARA.OrderController.Logging;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Configuration;
using System.Printing;
using System.ServiceModel.Description;

namespace PRIVARA.OrderController.PrinterInterface
{
    //==============================
    // for Printer Presetting
    //==============================
    public class AppPresetData
    {
        /// <summary>
        /// true on restore operation, ohterwise false.
        /// </summary>
        public Boolean? PrintSettingRestorable { get; set; }
        /// <summary>
        /// Setting when printing is XML string, ticket
        /// </summary>
        public string SerializedPrintSetting { get; set; }
        /// <summary>
        /// システムにより指定されたプリンタ印刷設定が格納されているXMLドキュメント文字列
        /// </summary>
        public string SerializedPrintSettingEx { get; set; }
        /// <summary>
        /// 用紙サイズ
        /// </summary>
        public System.Windows.Size mmPaper { get; set; }
        /// <summary>
        /// 印刷面
        /// </summary>
        public string PaperSurface { get; set; }
        // 印刷品質
        public string PrintQuality { get; set; }
        // 印刷有効領域
        public System.Windows.Thickness mmPrintMargin { get; set; }
        // 印刷解像度 X=horizonral(dpiX), Y=vertical(dpiY)
        public System.Windows.Point PrintDpi { get; set; }

        public AppPresetData()
        {
            // mmPaper starts as Size.Empty rather than 0 x 0, so IsEmpty can tell an unset paper
            // size from any size that was assigned. Margin and DPI stay at zero until set.
            this.mmPaper = Size.Empty;
        }
    }
}
