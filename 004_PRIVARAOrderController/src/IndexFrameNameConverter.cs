/*
 * Converter that builds an index sheet's display name from a DataRowView, deciding first by
 * INDEX_PRINT and falling back to DIVISION; non-row input gives UnsetValue, so the binding uses
 * its fallback.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// インデックスシートの"No."の値を判定してそれに応じた名称を返すコンバータ
    /// </summary>
    public class IndexFrameNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DataRowView)
            {
                DataRowView drv = (DataRowView)value;
                // INDEX_PRINT, and DIVISION below, are unboxed directly as Int64, so these columns
                // must hold longs; DBNull or another numeric type throws.
                var index_print = (Int64)drv["INDEX_PRINT"];
                if (index_print >= 0 && index_print <= 1)
                {
                    switch ((int)index_print)
                    {
                        case 0:
                            return "----";
                        case 1:
                            // e.g. INDEX_COLUMN 4, INDEX_ROW 5 and INDEX_FRAME_TYPE_NAME "A" give
                            // "4x5(A)".
                            return string.Format("{0}x{1}({2})", drv["INDEX_COLUMN"], drv["INDEX_ROW"], drv["INDEX_FRAME_TYPE_NAME"]);
                        default:
                            break;
                    }

                }
                // An INDEX_PRINT outside 0..1 reaches this line: DIVISION 0 shows "----", and any
                // other value shows CHILD_NAME as stored.
                if ((Int64)drv["DIVISION"] == 0) return "----";
                else return drv["CHILD_NAME"];
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
