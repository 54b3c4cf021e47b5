/*
 * Groups one printer's errors for display: PrinterID and PrinterName identify the group, List
 * holds its ErrorInfo items, and PrinterErrorLevel is derived from that list. Any change to List
 * raises PropertyChanged for PrinterErrorLevel so bindings refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BaseLibrary.Common;
using PRIVARA.OrderController.ErrorHandling;

namespace PRIVARA.OrderController.ErrorLauncher.Model
{
    public class PrinterErrorInfo : BindableBase
    {
        // プリンタID
        private long printerID;
        public long PrinterID
        {
            get { return printerID; }
            set { SetProperty(ref printerID, value); }
        }
        // プリンタ名
        private String printerName;
        public String PrinterName
        {
            get { return printerName; }
            set { SetProperty(ref printerName, value); }
        }
        // エラーレベル
        public ErrorLevel PrinterErrorLevel
        {
            get
            {
                // Max throws on an empty sequence, so an empty list is reported as the lowest
                // level, Information, instead.
                if (List.Count != 0)
                {
                    // Max compares the enum's underlying values, so the highest-valued level in
                    // the list wins.
                    return List.Max(o => o.ErrorLevel);
                }
                return ErrorLevel.Information; // 初期値
            }
        }
        // エラーリスト
        private ObservableCollection<ErrorInfo> list;

        public ObservableCollection<ErrorInfo> List
        {
            get { return list; }
            set 
            {
                SetProperty(ref list, value);
                // The handler is attached to whichever list was just assigned, so replace List
                // only through this setter to keep PrinterErrorLevel notifications working.
                List.CollectionChanged += List_CollectionChanged;
            }
        }

        void List_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The name is passed explicitly because CallerMemberName would supply this handler's
            // name, and it must match the property exactly.
            OnPropertyChanged("PrinterErrorLevel");
        }
    }
}
