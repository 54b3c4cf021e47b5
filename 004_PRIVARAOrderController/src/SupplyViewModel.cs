using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using PRIVARA.OrderController.DB;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// What SupplyView shows of the printer chosen in the status bar: its ink and paper as the print
    /// engine writes them when asked (RequestUpdatePrinterState), INK_REMAINING as "colour:remaining"
    /// and PAPER_REMAINING as "paper type:width" pairs, separated by commas.
    /// </summary>
    public class SupplyViewModel : ISupplyData, INotifyPropertyChanged
    {
        private DataRowView _supplyData;
        private DataView _paperType;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary> The printer's row of the printer list. </summary>
        public DataRowView SupplyData
        {
            get { return _supplyData; }
            set { _supplyData = value; OnPropertyChanged(string.Empty); }
        }

        /// <summary> The paper types (PAPER_TYPE_ID, PAPER_TYPE_NAME), which name the paper. </summary>
        public DataView PaperType
        {
            get { return _paperType; }
            set { _paperType = value; OnPropertyChanged(string.Empty); }
        }

        /// <summary> Each ink with what remains of it, e.g. "Cyan 80". </summary>
        public string Ink
        {
            get { return Format("INK_REMAINING", id => ((DBValue.Ink)id).ToString()); }
        }

        /// <summary> Each paper loaded with its width, e.g. "Glossy 152"; a type not listed shows its ID. </summary>
        public string Paper
        {
            get
            {
                return Format("PAPER_REMAINING", id => (null == _paperType) ? id.ToString()
                    : _paperType.Cast<DataRowView>().Where(r => id == (long)r["PAPER_TYPE_ID"]).Select(r => (string)r["PAPER_TYPE_NAME"]).DefaultIfEmpty(id.ToString()).First());
            }
        }

        private string Format(string in_column, Func<long, string> in_name)
        {
            string value = (null == _supplyData) ? null : _supplyData[in_column] as string;
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return string.Join("  ", value.Split(',').Select(p => p.Split(':')).Select(p => in_name(long.Parse(p[0])) + " " + p[1]));
        }

        private void OnPropertyChanged(string in_name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(in_name));
        }
    }
}
