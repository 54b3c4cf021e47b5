/*
 * Builds an OrderInfo summary from one order row in a DataRowView and formats the paper width and
 * length as display strings in the configured unit. ToOrderInfo reads the raw columns and uses
 * private helpers for the computed fields. The width and length helpers first ask the config for a
 * user-defined display value and fall back to the shared MmInchConverter. DispSizeFormat then
 * joins the printed size, the paper size, an auto-fit mark and the unit label. Print quality comes
 * from the stored name, or from the quality ID when no name is stored.
 */
using System;
using System.Data;
using System.Text;
using static PRIVARA.OrderController.DB.DBValue;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.SummarySheet.Properties;
using System.Globalization;

namespace PRIVARA.OrderController.Judgement.ConverterExtensions
{
    /// <summary>
    /// 拡張メソッド用
    /// </summary>
    internal static class DataRowViewExtensions
    {
        /// <summary>
        /// A single converter instance serves every call; the target unit is passed to it as the
        /// parameter on each call.
        /// </summary>
        private static readonly MmInchConverter _converter = new MmInchConverter();

        /// <summary>
        /// DataRowView拡張メソッド
        /// OrderInfoに変換する
        /// </summary>
        public static OrderInfo ToOrderInfo(this DataRowView in_row, long in_orderID, ConfigTableAdapter in_config)
        {
            // An empty PARENT_ORDER gives ParentID 0. RECEPTION_TIME and PAPER_TYPE_NAME are cast
            // directly, so a DBNull in either column throws InvalidCastException.
            OrderInfo info = new OrderInfo()
            {
                OrderID         = in_orderID,
                ParentID        = string.IsNullOrEmpty(in_row["PARENT_ORDER"].ToString()) ? 0 : long.Parse(in_row["PARENT_ORDER"].ToString()),
                OrderName       = in_row["ORDER_NAME"].ToString(),
                AcceptedTime    = (DateTime)in_row["RECEPTION_TIME"],
                PaperSize       = in_row.GetDispPaperWidth(in_config),
                PaperLength     = in_row.GetDispPaperLength(in_config),
                PaperType       = (string)in_row["PAPER_TYPE_NAME"],
                PrintQuality    = in_row.GetPrintQuality(),
            };
            return info;
        }

        // 印刷縦幅取得
        private static string GetDispPaperWidth(this DataRowView in_row, ConfigTableAdapter in_config)
        {
            long tWidth     = (long)in_row["PRINT_WIDTH"];

            string tTemp    = in_config.PaperWidthDispValue(tWidth);
            // A user-defined display name for the width takes precedence. Only when the config
            // returns none is the raw value converted to DisplayUnit.
            string tPrint   = string.IsNullOrEmpty(tTemp) ? _converter.Convert(tWidth, typeof(string), in_config.DisplayUnit, CultureInfo.CurrentCulture) as string : tTemp;
            // The paper size is read from the inch column when the display unit is inch, and from
            // the mm column otherwise.
            string tPaper   = in_config.ToDisplayPaperSize(in_row[in_config.DisplayUnit == UnitType.inch ? "PAPER_SIZE_INCH" : "PAPER_SIZE_MM"]);

            return DispSizeFormat(tPrint, tPaper, in_config.DisplayUnit);
        }
        
        // 印刷長さ取得
        private static string GetDispPaperLength(this DataRowView in_row, ConfigTableAdapter in_config)
        {
            long tLength    = (long)in_row["PRINT_LENGTH"];
            // PAPER_LENGTH may be DBNull, unlike the two long columns, which are cast directly.
            object tPaper   = in_row["PAPER_LENGTH"];
            long tFlag      = (long)in_row["AUTO_FIT_PRINT"];

            string tTemp    = in_config.PaperLenDispValue(tLength);
            string tPrint   = string.IsNullOrEmpty(tTemp) ? _converter.Convert(tLength, typeof(string), in_config.DisplayUnit, CultureInfo.CurrentCulture) as string : tTemp;

            // For a DBNull paper length the config lookup is skipped, and the DBNull value goes to
            // the converter instead.
            tTemp = tPaper is DBNull ? string.Empty : in_config.PaperLenDispValue((long)tPaper);
            string tPaperDisp = string.IsNullOrEmpty(tTemp) ? _converter.Convert(tPaper, typeof(string), in_config.DisplayUnit, CultureInfo.CurrentCulture) as string : tTemp;

            // Any nonzero AUTO_FIT_PRINT value counts as auto-fit enabled.
            return DispSizeFormat(tPrint, tPaperDisp, in_config.DisplayUnit, (tFlag == 0) ? false : true);
        }

        // 文字列整形
        private static string DispSizeFormat(string in_printSize, string in_paperSize, UnitType in_unitType, bool in_autoFitEnabled = false)
        {
            string strAutoFit = (in_autoFitEnabled) ? Encoding.Unicode.GetString(new byte[] { 0xB1, 0x00 }) : string.Empty;
            string strUnitType = (in_unitType == UnitType.inch) ? Resources.Str_Com_Unit_inch : Resources.Str_Com_Unit_mm;

            // The paper size is shown in brackets only when it exists and differs from the printed
            // size. For example, printed "297" and paper "300" give "297(300)" followed by the
            // mark and the unit label, while equal values give "297" with the mark and the label.
            if (!string.IsNullOrEmpty(in_paperSize) && (in_printSize != in_paperSize))
                return string.Format("{0}({1}){2}{3}", in_printSize, in_paperSize, strAutoFit, strUnitType);

            return string.Format("{0}{1}{2}", in_printSize, strAutoFit, strUnitType);
        }

        // 表示用印刷品質名取得
        private static string GetPrintQuality(this DataRowView in_row)
        {
            // A stored quality name always wins over the ID.
            if (!(in_row["PRINT_QUALITY_NAME"] is DBNull))
                return in_row["PRINT_QUALITY_NAME"] as string;
            
            // 印刷品質名が保存されていない場合はIDから取得
            PrintQuality tQuality = (PrintQuality)(int)(long)in_row["PRINT_QUALITY_ID"];
            // The ID is stored as a long, so it is unboxed as long before the cast to the enum. An
            // ID matching none of the three cases returns an empty string.
            switch (tQuality)
            {
                case PrintQuality.Standard:
                    return Resources.Str_Com_Preset_PrintType_Std;
                case PrintQuality.Quality:
                    return Resources.Str_Com_Preset_PrintType_Fine;
                case PrintQuality.Fast:
                    return Resources.Str_Com_Preset_PrintType_Fast;
            }

            // 印刷品質IDが不備
            return string.Empty;
        }
    }
}
