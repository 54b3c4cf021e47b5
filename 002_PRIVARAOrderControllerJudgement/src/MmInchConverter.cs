/*
 * Formats a length stored in thousandths of a millimetre as text in millimetres or inches, and
 * parses it back. The unit comes from the converter parameter, which must be a DB.Config.UnitType.
 * Null, DBNull and zero display as empty or null rather than as a number.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace PRIVARA.OrderController.Judgement
{
    [ValueConversion(typeof(long), typeof(string))]
    public class MmInchConverter : IValueConverter
    {
        #region IValueConverter members

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            string ret = "";
            // A database null shows as an empty string rather than throwing at the cast to long.
            if (DBNull.Value.Equals(value)) // DBNullの場合は、空の値を返却する
            {
                ret = "";
            }
            else // 変換対象の場合
            {
                long val = (long)value;
                // Zero is also shown as empty text, so a length of 0 cannot be told apart from a
                // missing one.
                if (0 == val)
                {
                    ret = "";
                }
                else
                {
                    string convStr;
                    decimal decVal;

                    // Worked numbers: 25400 gives "25.4" with mm and "1.00" with inch. The default
                    // branch behaves like mm.
                    switch ((DB.Config.UnitType)parameter)
                    {
                        case DB.Config.UnitType.mm: // mm変換
                            convStr = "F1";
                            decVal = (decimal)val / new decimal(1000);
                            break;
                        case DB.Config.UnitType.inch: // インチ変換
                            convStr = "F2";
                            decVal = (decimal)val / new decimal(25400);
                            break;
                        default: // Mmをデフォルト値とする
                            convStr = "F1";
                            decVal = (decimal)val / new decimal(1000);
                            break;
                    }
                    // The fixed-point format rounds to the stated number of decimals in the
                    // current culture. For example, 12345 in mm gives "12.3", and 12700 in inch
                    // gives "0.50".
                    ret = decVal.ToString(convStr);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reverses Convert with the same divisors, so "25.4" with mm and "1.00" with inch both
        /// give 25400. decimal.Parse uses the current culture, and the cast to long drops any
        /// fraction.
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var valStr = (string)value;
            decimal val;

            // パラメータに従って単位変換
            switch ((DB.Config.UnitType)parameter)
            {
                case DB.Config.UnitType.mm: // mm変換
                    val = decimal.Parse(valStr) * new decimal(1000);
                    break;
                case DB.Config.UnitType.inch: // インチ変換
                    val = decimal.Parse(valStr) * new decimal(25400);
                    break;
                default: // Mmをデフォルト値とする
                    val = decimal.Parse(valStr) * new decimal(1000);
                    break;
            }

            return (long)val;
        }

        #endregion
    }
}
