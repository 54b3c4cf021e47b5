using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// The images of a folder (and, with AllDirectories, of its subfolders), found on a background
    /// worker and added as they are found.
    /// </summary>
    public class PhotoCollection : ObservableCollection<Photo>
    {
        private static readonly string[] _extensions = { ".jpg", ".jpeg", ".tif", ".tiff", ".png", ".bmp" };

        private string _path;
        private BackgroundWorker _worker;

        /// <summary> Setting it lists the folder again; null or empty leaves the list empty. </summary>
        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Path"));
                Update();
            }
        }

        /// <summary> Whether Path's subfolders are listed too; read when Path is set. </summary>
        public bool AllDirectories { get; set; }

        /// <summary> True while the folder is being listed. </summary>
        public bool IsRunWorker
        {
            get { return null != _worker && _worker.IsBusy; }
        }

        /// <summary> Drops the image data the photos hold. </summary>
        public void ClearImageData()
        {
            foreach (Photo photo in this)
            {
                photo.ClearImageData();
            }
        }

        private void Update()
        {
            if (null != _worker)
            {
                _worker.CancelAsync();
            }
            Clear();
            if (string.IsNullOrEmpty(_path) || !System.IO.Directory.Exists(_path))
            {
                return;
            }

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            var option = AllDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            string folder = _path;
            worker.DoWork += (s, e) =>
            {
                try
                {
                    foreach (string file in System.IO.Directory.EnumerateFiles(folder, "*", option))
                    {
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (_extensions.Contains(System.IO.Path.GetExtension(file).ToLowerInvariant()))
                        {
                            worker.ReportProgress(0, file);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A folder that cannot be read (no access, card pulled) ends the listing.
                    System.Diagnostics.Trace.WriteLine(ex);
                }
            };
            // Progress comes back on the thread that set Path, so the list is changed there.
            worker.ProgressChanged += (s, e) =>
            {
                if (worker == _worker)
                {
                    Add(new Photo((string)e.UserState));
                }
            };
            _worker = worker;
            worker.RunWorkerAsync();
        }
    }

    /// <summary>
    /// The images chosen for an order. Setting RegisteredPhotos adds those not in the list yet
    /// (all of them when CanDuplicate is set).
    /// </summary>
    public class RegistPhotoCollection : PhotoCollection
    {
        public bool CanDuplicate { get; set; }

        public IList<Photo> RegisteredPhotos
        {
            get { return this; }
            set
            {
                foreach (Photo photo in value)
                {
                    if (CanDuplicate || !this.Any(p => string.Equals(p.LocalPath, photo.LocalPath, StringComparison.OrdinalIgnoreCase)))
                    {
                        Add(photo);
                    }
                }
            }
        }
    }
}
