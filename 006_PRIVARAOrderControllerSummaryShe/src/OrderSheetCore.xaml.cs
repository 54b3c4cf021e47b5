/*
 * Builds a printable summary sheet for one order. Once OrderID is set, SetInfo reads queries from
 * OrderSheet.xml in the configured SQL folder. It loads the order's header row, the width and
 * length lists, and the accumulated detail rows. AddTotalRow appends a blank row and a total row,
 * the rows are bound to the Detail grid, and the grid's columns share the width left after
 * SheetMargin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using DB=PRIVARA.OrderController.DB;
using PrintType=PRIVARA.OrderController.DB.DBValue.ImagePrintType;

namespace PRIVARA.OrderController.SummarySheet {
    partial class OrderSheetCore : UserControl, INotifyPropertyChanged {

        public event PropertyChangedEventHandler PropertyChanged;

        private long _orderID;
        public long OrderID {
            get {
                return _orderID;
            }
            set {
                _orderID = value;
                PropertyChanged.Raise(this, () => OrderID);
            }
        }

        private long _totalNum;
        public long TotalNum {
            get {
                return _totalNum;
            }
            set {
                _totalNum = value;
                PropertyChanged.Raise(this, () => TotalNum);
            }
        }

        private Thickness _margin;
        public Thickness SheetMargin {
            get {
                return _margin;
            }
            set {
                _margin = value;
                PropertyChanged.Raise(this, () => SheetMargin);
            }
        }

        private DataRowView _info;
        public DataRowView Info {
            get {
                return _info;
            }
            set {
                _info = value;
                PropertyChanged.Raise(this, () => Info);
            }
        }

        private IEnumerable<DataRow> _widthList;
        public IEnumerable<DataRow> WidthList {
            get {
                return _widthList;
            }
            set {
                _widthList = value;
                PropertyChanged.Raise(this, () => WidthList);
            }
        }

        private IEnumerable<DataRow> _lengthList;
        public IEnumerable<DataRow> LengthList {
            get {
                return _lengthList;
            }
            set {
                _lengthList = value;
                PropertyChanged.Raise(this, () => LengthList);
            }
        }

        // 印刷物が増えた場合はここを修正します
        public static readonly long ItemType_Media = Enum.GetValues(typeof(PrintType)).Cast<int>().OrderBy(i => i).Last() + 1;
        /// <summary>
        /// Item type codes sit just past the highest print type value. With print types 0, 1 and 2,
        /// media rows get 3 and the total row gets 4, so neither code matches a print type.
        /// </summary>
        public static readonly long ItemType_Total = ItemType_Media + 1;

        // 一覧表に表示するクエリ
        private enum OrderSheetSQL {
            /// <summary>
            /// Each member's name is passed to the accessor to pick the query, so renaming a member
            /// changes which query runs.
            /// </summary>
            GetInfo,
            Accumulate,
            GetWidthList,
            GetLengthList
        }

        public OrderSheetCore() {
            InitializeComponent();
            // Uses the dispatcher thread's culture so that bindings format values by that culture
            // rather than WPF's default en-US.
            this.Language = XmlLanguage.GetLanguage(this.Dispatcher.Thread.CurrentCulture.IetfLanguageTag);
            Config.Reload();
        }

        public void SetInfo() {
            this.FontSize = 10;

            var accessor = new DB.OrderDBAccessor();
            accessor.SQLDefFile = System.IO.Path.Combine(ConfigurationManager.AppSettings["SQLFolder"], "OrderSheet.xml");
            var result = accessor.Execute((typeof(OrderSheetSQL).GetEnumName(OrderSheetSQL.GetInfo)), OrderID) as DataView;
            // Nothing below runs unless the info query returns a row, and only the first row is
            // kept. If their queries return nothing, WidthList and LengthList keep their earlier
            // values.
            if (result != null && result.Count != 0) {
                Info = result[0];

                var result2 = accessor.Execute(typeof(OrderSheetSQL).GetEnumName(OrderSheetSQL.GetWidthList), null) as DataView;
                if (result2 != null && result2.Count != 0) {
                    WidthList = result2.Table.Rows.Cast<DataRow>();
                }

                var result3 = accessor.Execute(typeof(OrderSheetSQL).GetEnumName(OrderSheetSQL.GetLengthList), null) as DataView;
                if (result3 != null && result3.Count != 0) {
                    LengthList = result3.Table.Rows.Cast<DataRow>();
                }

                long total;
                var detail = accessor.Execute(typeof(OrderSheetSQL).GetEnumName(OrderSheetSQL.Accumulate), OrderID, ItemType_Media, OrderID) as DataView;
                AddTotalRow(ref detail, out total);

                Detail.ItemsSource = detail;
                TotalNum = total;

                // If ActualWidth is 800, the margins are 20 each and there are 4 columns, each
                // column gets 190.
                double width = (ActualWidth - SheetMargin.Left - SheetMargin.Right) / Detail.Columns.Count;
                foreach (var column in Detail.Columns) {
                    column.Width = width;
                }
            }

            // Runs even when no order row was found.
            UpdateLayout();
        }

        private void AddTotalRow(ref DataView io_dv, out long out_totalNum) {
            out_totalNum = 0;
            // An empty view gives a total of zero and gets neither extra row.
            if (io_dv.Count == 0) {
                return;
            }

            DataTable dt = io_dv.Table;
            var addrow = dt.NewRow();

            var rows = dt.AsEnumerable();

            addrow["Type"] = ItemType_Total;
            // Both sums run now, before any row is added, so the blank row's empty fields are
            // never read. TotalPrice holds formatted text, so it is parsed back to decimal and
            // then reformatted.
            out_totalNum = (rows.Select(r => r.Field<long>("TotalNum")).Sum());
            addrow["TotalNum"] = out_totalNum;
            var tmp = rows.Select(r => ToPrice(r.Field<string>("TotalPrice"))).Sum();
            addrow["TotalPrice"] = tmp.ToString(Config.CurrencyStringFormat);

            // 空行
            dt.Rows.Add(dt.NewRow());
            // Added after the blank row, so the total is the grid's last row.
            dt.Rows.Add(addrow);
        }

        /// <summary>
        /// 変換済み文字列からカルチャ情報に基づきdecimal型に変換します。
        /// </summary>
        /// <param name="in_value">変換済み文字列</param>
        /// <returns>decimal型</returns>
        private decimal ToPrice(string in_value) {
            var converter = new PriceConverter();
            string str = converter.Convert(in_value, in_value.GetType(), null, this.Dispatcher.Thread.CurrentCulture).ToString();
            // The currency style accepts currency symbols and group separators, and parsing uses
            // the current thread culture.
            return decimal.Parse(str, System.Globalization.NumberStyles.Currency);
        }
    }
}
