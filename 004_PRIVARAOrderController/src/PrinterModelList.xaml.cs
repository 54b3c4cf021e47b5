/*
 * Window in which the user moves printer model entries between a registered list and an
 * unregistered list. Both lists are fixed ObservableCollection instances; the property setters
 * copy new contents into them instead of swapping the instances, so XAML bindings keep pointing at
 * the same objects. The register and unregister handlers move the selected entry across and keep a
 * neighbouring entry selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// PrinterModelList.xaml の相互作用ロジック
    /// </summary>
    public partial class PrinterModelList : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        private readonly ObservableCollection<Tuple<string, bool>> _registered = new ObservableCollection<Tuple<string, bool>>();
        public ObservableCollection<Tuple<string, bool>> Registered
        {
            get { return _registered; }
            // Assigning this property's own collection back to it empties it, because Replace
            // clears before copying.
            set { _registered.Replace(value); OnPropertyChanged(this.GetPropSym(o => o.Registered)); }
        }

        private readonly ObservableCollection<Tuple<string, bool>> _unregistered = new ObservableCollection<Tuple<string, bool>>();
        public ObservableCollection<Tuple<string, bool>> Unregistered
        {
            get { return _unregistered; }
            set { _unregistered.Replace(value); OnPropertyChanged(this.GetPropSym(o => o.Unregistered)); }
        }

        public PrinterModelList()
        {
            InitializeComponent();
        }

        private void OnRegister(object sender, RoutedEventArgs e)
        {
            MoveItem(Unregistered, Registered, listUnregistered);
        }

        private void OnUnregister(object sender, RoutedEventArgs e)
        {
            MoveItem(Registered, Unregistered, listRegistered);
        }

        /// <summary>
        /// The list box passed is the one that shows in_from, as both callers do; without a
        /// selection nothing happens.
        /// </summary>
        private void MoveItem(ObservableCollection<Tuple<string, bool>> in_from, ObservableCollection<Tuple<string, bool>> io_to, ListBox io_listBox)
        {
            if (io_listBox.SelectedIndex != -1)
            {
                int index = io_listBox.SelectedIndex;
                var item = (Tuple<string, bool>)io_listBox.SelectedItem;
                // Remove drops the first entry equal to the selected one; Tuple compares by value,
                // so when there are duplicates the earliest copy goes.
                in_from.Remove(item);
                io_to.Add(item);
                // Keeps the selection at the same position, clamped to the new last item: moving
                // index 2 out of 3 entries leaves 2 entries and selects index 1; moving the last
                // remaining entry gives -1, which clears the selection.
                io_listBox.SelectedIndex = Math.Min(index, io_listBox.Items.Count - 1);
            }
        }
    }
}
