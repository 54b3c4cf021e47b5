/*
 * Shows one photo in its own window, decoded at most 2048 pixels wide and rotated by its EXIF
 * orientation. The caption is the file name for photos under the configured order data folder and
 * the full path otherwise. The caller sets SelectedPhoto, and optionally AllPhotos, before the
 * window loads. On load the photo's index in the list is found; next and previous buttons then
 * cycle with wrap-around, or are hidden when there is no list. Escape or a mouse press closes the
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using PRIVARA.OrderController;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// PhotoView.xaml の相互作用ロジック
    /// </summary>
    public partial class PhotoView : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Used as DecodePixelWidth; with only the width set, WPF scales the height to keep the
        /// aspect ratio.
        /// </summary>
        private const int decodemaxsize = 2048;

        public PhotoView()
        {
            InitializeComponent();
            this.PreviewKeyUp += new KeyEventHandler(HandleEsc);
        }

        Photo _photo;
        IList<Photo> _photos;
        int _selectedIndex = -1;

        public Photo SelectedPhoto
        {
            get { return _photo; }
            set
            {
                _photo = value; OnPropertyChanged(this.GetPropSym(o => o.SelectedPhoto));
            }
        }

        public IList<Photo> AllPhotos
        {
            get { return _photos; }
            set { _photos = value; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            private set { _selectedIndex = value; }
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (_photos == null)
            {
                btnNext.Visibility = btnPrev.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // If the photo is not in the list, IndexOf gives -1, so the first Next goes to
                // index 0 and the first Prev to the last item.
                SelectedIndex = _photos.IndexOf(_photo);
            }

            ViewPhoto();
        }

        private void ViewPhoto()
        {
            // 回転情報の取得
            double rotate = 0;
            
            // Only codes 3, 6 and 8 rotate, by 180, 90 and 270 degrees; null and every other code
            // leave the image unrotated.
            switch (_photo.Metadata.Orientaion)
            {
                case null:
                case 1:
                case 7:
                case 2:
                case 4:
                    rotate = 0;
                    break;
                case 3:
                    rotate = 180;
                    break;
                case 6:
                    rotate = 90;
                    break;
                case 8:
                    rotate = 270;
                    break;
            }

            // 画像の読み込み
            BitmapImage image = new BitmapImage();

            image.BeginInit();
            image.UriSource = new Uri(_photo.Path);
            // The decode width applies before the rotation, so for codes 6 and 8 it limits what
            // becomes the displayed height.
            image.DecodePixelWidth = decodemaxsize; // 画像のデコード サイズ設定
            image.EndInit();
            image.Freeze();

            // 画像の回転
            TransformedBitmap tb = new TransformedBitmap();
            tb.BeginInit();
            tb.Source = image;

            RotateTransform transform = new RotateTransform(rotate);
            tb.Transform = transform;
            tb.EndInit();

            ViewedPhoto.Source = tb;

            // 画像ファイル名と画像の格納場所のパスの長さを取得
            string DataFolderPath = App.Current.AppConfig.OrderDataFolder;
            // A prefix is taken only when the path is strictly longer than the folder path. An
            // equal or shorter path gives an empty prefix, fails the comparison, and shows the
            // full path.
            string subPath = (_photo.Path.Length > DataFolderPath.Length) ? _photo.Path.Substring(0, DataFolderPath.Length) : string.Empty;

            // 表示するファイルは注文データフォルダ内か
            if (string.Compare(DataFolderPath, subPath, true /*[IN]ignoreCase: 大小文字を区別しない*/) == 0)
            {
                // 注文データフォルダ内のファイルのみファイル名を表示
                ViewedCaption.Text = _photo.Name;
            }
            else
            {
                // 注文データフォルダ内でないファイルはパスで表示
                ViewedCaption.Text = _photo.Path;
            }
        }

        private BitmapSource Reduce(BitmapSource in_source)
        {
            double scaleX = (double)decodemaxsize / in_source.PixelWidth;
            double scaleY = (double)decodemaxsize / in_source.PixelHeight;

            double scaleRatio = Math.Min(1, Math.Min(scaleX, scaleY));
            if (scaleRatio < 1)
            {
                return new TransformedBitmap(in_source, new ScaleTransform(scaleRatio, scaleRatio));
            }
            return in_source;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (_photos != null)
            {
                SelectedIndex++;
                // Wraps past the end: with 5 photos, index 4 becomes 5 and then 0. With an empty
                // list, ElementAt(0) throws.
                if (_photos.Count <= SelectedIndex)
                {
                    SelectedIndex = 0;
                }

                SelectedPhoto = _photos.ElementAt(SelectedIndex);
                ViewPhoto();
            }
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (_photos != null)
            {
                SelectedIndex--;
                // Wraps below zero to the last index, Count - 1.
                if (SelectedIndex < 0)
                {
                    SelectedIndex = _photos.Count - 1;
                }

                SelectedPhoto = _photos.ElementAt(SelectedIndex);
                ViewPhoto();
            }
        }
    }
}
