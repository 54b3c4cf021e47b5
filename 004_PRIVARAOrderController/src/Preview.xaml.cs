/*
 * Window that shows the photos passed to its constructor. Once the window has loaded, it pushes
 * them into the RegistPhotoCollection declared as the XAML resource "Photos", and it clears that
 * collection's image data when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.ComponentModel;


namespace PRIVARA.OrderController
{
    /// <summary>
    /// Preview.xaml の相互作用ロジック
    /// </summary>
    public partial class Preview : OwnerWindowPlacement
    {
        private RegistPhotoCollection _photos;
        private IList<Photo> _selectedPhotos;

        public Preview(IList<Photo> in_selectedPhotos)
        {
            InitializeComponent();
            _photos = (RegistPhotoCollection)(this.Resources["Photos"] as System.Windows.Data.ObjectDataProvider).Data;
            _selectedPhotos = in_selectedPhotos;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A null or empty list leaves the collection untouched; CanDuplicate is set before
            // RegisteredPhotos is assigned.
            if (_selectedPhotos != null && 0 < _selectedPhotos.Count)
            {
                _photos.CanDuplicate = true;
                _photos.RegisteredPhotos = _selectedPhotos;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _photos.ClearImageData();
        }
    }
}
