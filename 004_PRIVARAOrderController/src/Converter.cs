/*
 * Single-value WPF converters that turn database values into display text or an enabled flag. One
 * maps a back-print type id to a localized name, one maps a printer row plus a mode parameter to
 * whether a control is enabled, and one maps a printer row to a display name, with special printer
 * ids mapped to resource strings. Failures in the text converters are written to Trace rather than
 * thrown to the binding.
 */
using System;
using System.Text;
using System.Globalization;
using System.Windows.Data;
using System.Diagnostics;
using System.Data;

using PRIVARA.OrderController.DB;

namespace PRIVARA.OrderController
{
  /// <summary>
  /// 背面印刷の文言変換
  /// </summary>
  [ValueConversion(typeof(long), typeof(string))]
  public class BackPrintLocalizeConverter : IValueConverter
  {
    /// <summary>
    /// The array is indexed by back-print id; slot 0 is never returned because ids below 1 are
    /// rejected, so valid ids run from 1 to 6.
    /// </summary>
    static string[] _BackPrintName = new string[] {
      string.Empty,
      SummarySheet.Properties.Resources.Str_Com_Preset_NothingName,
      SummarySheet.Properties.Resources.Str_Com_Preset_BackPrint_Type1,
      SummarySheet.Properties.Resources.Str_Com_Preset_BackPrint_Type2,
      SummarySheet.Properties.Resources.Str_Com_Preset_BackPrint_Type3,
      SummarySheet.Properties.Resources.Str_Com_Preset_BackPrint_Type4,
      SummarySheet.Properties.Resources.Str_Com_Preset_BackPrint_Type5,
    };

    #region IValueConverter メンバ

    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        // The value is parsed from its string form, so long, int and numeric-string sources all
        // work; a null value or non-numeric text throws and lands in the catch.
        int id = int.Parse(value.ToString());
        if (id < 1 || _BackPrintName.Length <= id)
        {
          throw new Exception(string.Format("Undefined value.(BackPrintID[{0}]", id));
        }
        return _BackPrintName[id];
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex);
      }

      // On any failure the original value is shown unchanged instead of a blank.
      return value;
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }

    #endregion
  }

  /// <summary>
  /// プリンタの状態からEnabledにするかを判定
  /// </summary>
  [ValueConversion(typeof(long), typeof(bool))]
  public class PrinterStatusEnableConverter : IValueConverter
  {
    /// <summary> The modes a binding parameter names; they stay here and never go to the printer interface. </summary>
    public enum StartUpType { order, print, orderOnly }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      DataRowView drv = value as DataRowView;
      // The row must carry STATUS and PRINTER_TYPE as boxed long values.
      DBValue.PrinterStat stat = (DBValue.PrinterStat)(long)drv["STATUS"];
      DBValue.PrinterType type = (DBValue.PrinterType)(long)drv["PRINTER_TYPE"];
      // This Enum.Parse overload is case-sensitive, so the parameter must match order, print or
      // orderOnly exactly.
      StartUpType startUpType = (StartUpType)Enum.Parse(typeof(StartUpType), parameter.ToString());

      // A PIC printer can be used only in orderOnly mode, and the status switch below still
      // applies to it.
      if (type == DBValue.PrinterType.PIC)
      {
        // 通常プリンタ以外の場合は作動できない
        if (   (startUpType == StartUpType.order)
            || (startUpType == StartUpType.print))
        {
          return false;
        }
      }

      bool ret = false;
      // Ready enables order and orderOnly; Printing enables nothing; OffLine enables print and
      // orderOnly; EventOccurs enables only orderOnly; any other status stays false.
      switch (stat)
      {
        case DBValue.PrinterStat.Ready:
          ret = (startUpType == StartUpType.order) || (startUpType == StartUpType.orderOnly);
          break;
        case DBValue.PrinterStat.Printing:
          ret = false;
          break;
        case DBValue.PrinterStat.OffLine:
          ret = (startUpType != StartUpType.order);
          break;
        case DBValue.PrinterStat.EventOccurs:
          ret = (startUpType == StartUpType.orderOnly);
          break;
      }

      return ret;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return System.Windows.DependencyProperty.UnsetValue;
    }
  }

  /// <summary>
  /// プリンタ名の文言変換
  /// </summary>
  [ValueConversion(typeof(long), typeof(string))]
  public class PrinterNameLocalizeConverter : IValueConverter
  {
    #region IValueConverter メンバ

    object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A missing value or one that is not a row shows as empty text rather than failing the
      // binding.
      if (null == value) { return string.Empty; }

      DataRowView drv = value as DataRowView;
      if (null == drv) { return string.Empty; }

      try
      {
        // Enum.Parse also accepts numeric text, so an id that names no member still parses and
        // falls to the default branch, which shows the stored printer name.
        DBValue.SpecialPrinterID printerID = (DBValue.SpecialPrinterID)Enum.Parse(typeof(DBValue.SpecialPrinterID), drv["PRINTER_ID"].ToString());
        switch (printerID)
        {
          case DBValue.SpecialPrinterID.Auto:
            return SummarySheet.Properties.Resources.Str_Com_DB_PrinterAuto;
          case DBValue.SpecialPrinterID.File:
            return SummarySheet.Properties.Resources.Str_Com_ExortImage;
          default:
            return drv["PRINTER_NAME"].ToString();
        }
      }
      catch (Exception ex)
      {
        // A parse failure or a missing column is traced, and the name is shown empty.
        Trace.WriteLine(ex);
      }
      return string.Empty;
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }

    #endregion
  }
}
