// Stand-in for the TWAIN scanner wrapper (PRIVARA.OrderController.Imaging.Twain) that 004's
// TwainView uses. The scanner driver and its data source manager cannot be had here: this wrapper
// finds no data source, so no device is selected and a transfer brings in no image.
namespace PRIVARA.OrderController.Imaging
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    public class Twain : IDisposable
    {
        private readonly Window _owner;
        private readonly string _workdir;
        private readonly List<string> _xfered = new List<string>();
        private string _identity = string.Empty;

        /// <summary> Scans go into in_workdir; in_owner is the window the device dialogs belong to. </summary>
        public Twain(Window in_owner, string in_workdir)
        {
            _owner = in_owner;
            _workdir = in_workdir;
        }

        /// <summary> The image files the last transfer wrote. </summary>
        public IEnumerable<string> Xfered
        {
            get { return _xfered; }
        }

        /// <summary> The selected data source's name; empty while none is selected. </summary>
        public string GetIdentity()
        {
            return _identity;
        }

        /// <summary> Offers the data sources to choose from; with none installed the selection stays empty. </summary>
        public void DeviceSelect()
        {
            _identity = string.Empty;
        }

        /// <summary> Scans from the selected source into the work folder; false when there is no source to scan from. </summary>
        public bool Xfer()
        {
            _xfered.Clear();
            return !string.IsNullOrEmpty(_identity);
        }

        public void Dispose()
        {
            _xfered.Clear();
        }
    }
}
