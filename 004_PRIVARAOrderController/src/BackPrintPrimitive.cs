/*
 * Holds the checkable back-print elements shown in the editor and turns the checked ones into a
 * stored string. Each BackPrintPrimitive raises PropertyChanged when its element or check state
 * changes. BackPrintFormatVM subscribes to items as they enter the collection, unsubscribes as
 * they leave, and re-raises their changes as its own, so one listener on the list sees edits to
 * any item. ToDBString walks the items in list order, keeps only the checked ones and joins their
 * numeric element values with commas.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    public class BackPrintPrimitive : INotifyPropertyChanged
    {
        private BackPrintElement type;
        public BackPrintElement Type
        {
            get { return type; }
            set
            {
                this.type = value;
                this.OnPropertyChanged(new {this.Type}.GetPropertyName());
            }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                this.isChecked = value;
                this.OnPropertyChanged(new { this.IsChecked }.GetPropertyName());
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class BackPrintFormatVM : ObservableCollection<BackPrintPrimitive>
    {
        private int selectedIndex = -1;
        public int SelectedIndex
        {
            get { return this.selectedIndex; }
            set
            {
                this.selectedIndex = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(new { this.SelectedIndex }.GetPropertyName()));
            }
        }

        /// <summary>
        /// A Move lists the moved item in both OldItems and NewItems, so it is unhooked and hooked
        /// again and ends with one subscription. The base call comes last, so handlers are in place
        /// before collection listeners run.
        /// </summary>
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in e.OldItems)
                    item.PropertyChanged -= ContainedElementChanged;
            }

            if (e.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in e.NewItems)
                    item.PropertyChanged += ContainedElementChanged;
            }

            base.OnCollectionChanged(e);
        }

        void ContainedElementChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e);
        }

        public string ToDBString()
        {
            var stringBuffer = "";

            var list = from x in this.Items where x.IsChecked select x;
            // For example, checked elements with values 3 and 1, in that order, give "3,1". No
            // checked items give an empty string.
            var collection = list.Select((e, i) => ((int)e.Type).ToString());
            stringBuffer = string.Join(",", collection);

            return stringBuffer;
        }
    }
}
