/*
 * WPF multi-binding converters that combine several bound values into one result. They produce a
 * boolean formula over flags, a display string for print and paper sizes, that string with an
 * optional suffix, and an enabled flag for paper selection. PaperDispLengthConverter holds its own
 * PaperDispSizeConverter and passes it every value after the first, so both use the same two-value
 * layout for sizes. None of them supports writing back: each ConvertBack returns one placeholder
 * value per target type.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace PRIVARA.OrderController
{
  /// <summary>
  /// 複数のVALUEをBool演算
  /// </summary>
  public class BooleanFormulaConverter : IMultiValueConverter
  {
    //--------------------------------------------------
    // Public function
    //--------------------------------------------------

    /// <summary>
    /// BoolをBool式で変換
    /// </summary>
    /// <param name="values">Bool変換する値</param>
    /// <param name="targetType">返却する型</param>
    /// <param name="parameter">演算条件</param>
    /// <param name="culture">文化情報</param>
    /// <returns>処理結果</returns>
    /// <remarks>
    /// 演算条件はANDとORの他にXOR、NAND、NOR、XNORを指定できます
    /// </remarks>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      foreach (var v in values)
      {
        // Any null or non-bool input leaves the whole result unset, so the binding falls back
        // instead of computing on partial data; an empty array passes this check.
        if (v == null || v.GetType() != typeof(bool)) { return DependencyProperty.UnsetValue; }
      }
      
      // The parameter is compared after upper-casing, so "and" and "And" both select AND.
      switch (((string)parameter).ToUpper())
      {
        case "AND":
          // With no values All yields true, so AND gives true and NAND gives false.
          return (from v in values.Cast<bool>() select v).All(v => v);
        case "OR":
          return (from v in values.Cast<bool>() select v).Any(v => v);
        case "XOR":
          // XOR is true when an odd number of inputs are true: for true, true, false the count is
          // 2, 2 % 2 is 0, so XOR gives false and XNOR gives true.
          return ((from v in values.Cast<bool>() select v).Count(v => v) % 2) != 0;
        case "NAND":
          return !(from v in values.Cast<bool>() select v).All(v => v);
        case "NOR":
          return !(from v in values.Cast<bool>() select v).Any(v => v);
        case "XNOR":
          return ((from v in values.Cast<bool>() select v).Count(v => v) % 2) == 0;
      }

      // An operator name not listed above leaves the target unset.
      return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// Bool式の逆変換（無効値取得）
    /// </summary>
    /// <param name="value">逆変換したい値(無視されます)</param>
    /// <param name="targetTypes">逆変換で返却されるBool配列のサイズ</param>
    /// <param name="parameter">演算条件(無視されます)</param>
    /// <param name="culture">文化情報(無視されます)</param>
    /// <returns>Bindingの無効値を格納した配列</returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      // Binding.DoNothing for every source tells the binding to leave each source unchanged.
      return Enumerable.Repeat(Binding.DoNothing, targetTypes.Length).ToArray();
    }
  }

  /// <summary>
  /// 用紙サイズの表示文字列取得
  /// </summary>
  public class PaperDispSizeConverter : IMultiValueConverter
  {
    /// <summary>
    /// 値を変換する
    /// </summary>
    /// <param name="values">複数の値のリスト</param>
    /// <param name="targetType">変換先の型</param>
    /// <param name="parameter">パラメータ</param>
    /// <param name="culture">Cultrue</param>
    /// <returns>変換結果</returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Exactly two values are required, one per ValuesIndex member; any other count leaves the
      // target unchanged.
      if ((null == values) || (values.Length != Enum.GetValues(typeof(ValuesIndex)).Length))
      {
        return Binding.DoNothing;
      }

      // The as cast yields null for non-string values, and the checks below treat that like an
      // empty string.
      string printSize = values[(int)ValuesIndex.PrintSize] as string;
      string paperSize = values[(int)ValuesIndex.PaperSize] as string;
      // A paper size is shown only when it is present and differs from the print size: print "A4"
      // with paper "B5" gives "A4(B5)", while equal sizes give just "A4".
      if ((!string.IsNullOrEmpty(paperSize)) &&
          (printSize != paperSize))
      {
        return string.Format("{0}({1})", printSize, paperSize);
      }
      else if (!string.IsNullOrEmpty(printSize))
      {
        return printSize;
      }
      // With no usable print size and no differing paper size, the binding parameter becomes the
      // fallback text, or null if it is not a string.
      return parameter as string;
    }

    /// <summary>
    /// 無効な値を返す
    /// </summary>
    /// <param name="value">変換する値</param>
    /// <param name="targetTypes">変換先の型</param>
    /// <param name="parameter">パラメータ</param>
    /// <param name="culture">Cultrue</param>
    /// <returns>无效(DependencyProperty.UnsetValue)</returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      return Enumerable.Repeat((object)DependencyProperty.UnsetValue, targetTypes.Length).ToArray();
    }

    /// <summary>
    /// 引数Valuesのインデックス
    /// </summary>
    private enum ValuesIndex : int
    {
      /// <summary>
      /// 印刷サイズ
      /// </summary>
      PrintSize = 0,
      /// <summary>
      /// 用紙サイズ
      /// </summary>
      PaperSize = 1,
    }
  }

  /// <summary>
  /// 用紙サイズの表示文字列取得
  /// </summary>
  public class PaperDispLengthConverter : IMultiValueConverter
  {
    #region Member

    /// <summary>
    /// サイズ表示コンバータ
    /// </summary>
    private readonly PaperDispSizeConverter _dispSizeConverter = new PaperDispSizeConverter();

    #endregion

    #region Function

    /// <summary>
    /// 値を変換する
    /// </summary>
    /// <param name="values">複数の値のリスト</param>
    /// <param name="targetType">変換先の型</param>
    /// <param name="parameter">パラメータ</param>
    /// <param name="culture">Cultrue</param>
    /// <returns>変換結果</returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // The first value is the length flag and the rest are the size inputs, so at least one value
      // is needed.
      if ((null == values) || (0 == values.Length))
      {
        return Binding.DoNothing;
      }
      
      // Any nonzero value turns on the suffix.
      bool useLength = 0L != (long)values.First();
      // Skip(1) shifts the remaining values so they line up with the size converter's PrintSize
      // and PaperSize indexes.
      object dispSize = _dispSizeConverter.Convert(values.Skip(1).ToArray(), targetType, parameter, culture);
      // The suffix is appended only when the flag is set; otherwise the size result is returned as
      // is.
      return useLength ? dispSize + Encoding.Unicode.GetString(new byte[] { 0xB1, 0x00 }) /* ± */ : dispSize;
    }

    /// <summary>
    /// 無効な値を返す
    /// </summary>
    /// <param name="value">変換する値</param>
    /// <param name="targetTypes">変換先の型</param>
    /// <param name="parameter">パラメータ</param>
    /// <param name="culture">Cultrue</param>
    /// <returns>无效(DependencyProperty.UnsetValue)</returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      // Delegating keeps the write-back behaviour identical to the size converter's.
      return _dispSizeConverter.ConvertBack(value, targetTypes, parameter, culture);
    }

    #endregion
  }

  /// <summary>
  /// 用紙サイズが使用可能かを判定
  /// </summary>
  public class PaperEnabledConverter : IMultiValueConverter
  {
    /// <summary>
    /// 値を変換する
    /// </summary>
    /// <param name="values">複数の値のリスト</param>
    /// <param name="targetType">変換先の型</param>
    /// <param name="parameter">パラメータ</param>
    /// <param name="culture">Cultrue</param>
    /// <returns>変換結果</returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Both inputs must be present; a null in either one leaves the target unchanged.
      if ((null == values) || (values.Any(v => null == v)))
      {
        return Binding.DoNothing;
      }

      // values[0] must be a Visibility and values[1] a DataRowView, in that order, or these casts
      // throw.
      bool isUseOriginalSize = (Visibility)values[0] == Visibility.Visible;
      var paperData = (System.Data.DataRowView)values[1];
      // Paper lengths can be selected only when the row has both a width and a length, meaning
      // neither column is DBNull.
      bool isLengthSelect = true;
      isLengthSelect &= !(paperData["PAPER_WIDTH"]  is DBNull);
      isLengthSelect &= !(paperData["PAPER_LENGTH"] is DBNull);

      // The result is true only when the original-size element is Visible and both dimensions are
      // set; a Hidden or Collapsed element always gives false.
      return (false == isUseOriginalSize) ? false : isLengthSelect;
    }

    /// <summary>
    /// 無効な値を返す
    /// </summary>
    /// <param name="value">変換する値</param>
    /// <param name="targetTypes">変換先の型</param>
    /// <param name="parameter">パラメータ</param>
    /// <param name="culture">Cultrue</param>
    /// <returns>无效(DependencyProperty.UnsetValue)</returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      return Enumerable.Repeat((object)DependencyProperty.UnsetValue, targetTypes.Length).ToArray();
    }
  }
}
