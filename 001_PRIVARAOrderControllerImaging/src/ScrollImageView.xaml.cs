/*
 * Shows an image inside a scroll viewer, either fitted to the viewer or at a fixed percentage, and
 * reports zoom, scroll position and clicks. Changes to Source, Rotate or Magnify all go through
 * OnMagnifyChanged. That method either binds the image size to the viewer's size or sets it from
 * the source size and scrolls to keep the view centered. Scroll position flows both ways through
 * ScrollSize. Clicks are raised again as a bubbling Click event carrying the point relative to the
 * image.
 */
using BaseLibrary.Common;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging {
    public partial class ScrollImageView : UserControl, INotifyPropertyChanged {
        public ScrollImageView() {
            InitializeComponent();
            // Bindings declared under the canvas resolve against this control's own properties.
            _canvas.DataContext = this;
        }

        #region DependencyProperty:Source
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source",
                                        typeof(ImageSource),
                                        typeof(ScrollImageView),
                                        new UIPropertyMetadata(OnSourceChanged));
        private static void OnSourceChanged(DependencyObject in_d, DependencyPropertyChangedEventArgs in_e) {
            var control = in_d as ScrollImageView;
            // Passing the current magnify as both the new and old value redoes the sizing for the
            // new image without changing the zoom. At a percentage zoom the centering ratio is 1,
            // so the current center is kept.
            control.OnMagnifyChanged(control._current_magnify, control._current_magnify);
        }
        public ImageSource Source {
            get {
                return (ImageSource)GetValue(SourceProperty);
            }
            set {
                SetValue(SourceProperty, value);
            }
        }
        #endregion // DependencyProperty:Source
        #region DependencyProperty:Rotate
        public static readonly DependencyProperty RotateProperty =
            DependencyProperty.Register("Rotate",
                                        typeof(int),
                                        typeof(ScrollImageView),
                                        new UIPropertyMetadata(OnRotateChanged));
        public int Rotate {
            get { return (int)GetValue(RotateProperty); }
            set { SetValue(RotateProperty, value); }
        }
        private static void OnRotateChanged(DependencyObject in_d, DependencyPropertyChangedEventArgs in_e) {
            var control = in_d as ScrollImageView;
            control.OnMagnifyChanged(control._current_magnify, control._current_magnify);
        }
        #endregion // DependencyProperty:Rotate
        #region DependencyProperty:Magnify
        /// <summary>
        /// Fitin is a marker, not a percentage. Every other Magnify value is read as a percent, so
        /// DotbyDot shows the image at Source.Width by Source.Height.
        /// </summary>
        public const int Fitin = -1;
        public const int DotbyDot = 100;

        private int _current_magnify = Fitin;
        public int Magnify {
            get { return _current_magnify; }
            set {
                var before_magnify = _current_magnify;
                this._current_magnify = value;
                OnMagnifyChanged(_current_magnify, before_magnify);
                OnPropertyChanged(this.GetPropSym(o => o.Magnify));
            }
        }
        public double FitinMagnify {
            get {
                return getMagnify();
            }
        }
        /// <summary>
        /// Returns the scale actually in effect. In Fitin mode it is measured from layout: an image
        /// laid out 500 wide over a 1000-wide source gives 0.5. Otherwise 150 gives 1.5, and with
        /// no Source the result is 1.0.
        /// </summary>
        private double getMagnify() {
            if (null == Source) {
                return 1.0;
            }
            if (Fitin == _current_magnify) {
                return _image.ActualWidth / Source.Width;
            }
            else {
                return _current_magnify / 100.0;
            }
        }
        private void OnScrolViewerSizeChanged(object in_sender, SizeChangedEventArgs in_e) {
            // Fitinモードの再計算
            if (Fitin == _current_magnify) {
                // align layout
                this.UpdateLayout();
                this.OnPropertyChanged(this.GetPropSym(o => o.FitinMagnify));
            }
        }
        #endregion // DependencyProperty:Magnify

        #region DependencyProperty:ScrollSize
        private Size _scrollSize = new Size(0.0, 0.0);
        public Size ScrollSize {
            get { return _scrollSize; }
            set {
                if (value != this._scrollSize) {
                    this._scrollSize = value;
                    // Scrolling happens only when the value differs, so writing back the value the
                    // scroll handler just reported does not scroll again.
                    this._scrollViewer.ScrollToHorizontalOffset(this._scrollSize.Width);
                    this._scrollViewer.ScrollToVerticalOffset(this._scrollSize.Height);
                    OnPropertyChanged(this.GetPropSym(o => o.ScrollSize));
                }
            }
        }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        private void OnScrollViewerScrollChanged(object in_sender, ScrollChangedEventArgs in_e) {
            // The backing field is written directly rather than through the setter, so reporting a
            // user scroll issues no further ScrollTo call.
            this._scrollSize.Width = in_e.HorizontalOffset;
            this._scrollSize.Height = in_e.VerticalOffset;
            OnPropertyChanged(this.GetPropSym(o => o.ScrollSize));
        }
        #endregion // DependencyProperty:ScrollSize

        private void OnMagnifyChanged(int in_new_magnify, int in_before_magnify) {
            if (null == Source) return;
            // Angles of 90 or 270 count as rotated (270 % 180 is 90); 0 and 180 do not.
            bool isRotate = 0 != (Rotate % 180);
            if (Fitin == in_new_magnify) {
                // The image size is bound to the viewer's actual size, with width and height
                // swapped when rotated. The image then follows later viewer resizes without
                // further calls.
                _image.SetBinding(isRotate ? FrameworkElement.HeightProperty : FrameworkElement.WidthProperty, new Binding(_scrollViewer.GetPropSym(o => o.ActualWidth)) { Source = _scrollViewer });
                _image.SetBinding(isRotate ? FrameworkElement.WidthProperty : FrameworkElement.HeightProperty, new Binding(_scrollViewer.GetPropSym(o => o.ActualHeight)) { Source = _scrollViewer });
                // disable ScrollViewer display
                this._scrollViewer.HorizontalScrollBarVisibility = _scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                // align layout
                this.UpdateLayout();
                this.OnPropertyChanged(this.GetPropSym(o => o.FitinMagnify));
                return;
            }

            double size = this._current_magnify / 100.0;
            // These local values replace the Fitin bindings, so the image stops following the
            // viewer size.
            this._image.Width = this.Source.Width * size;
            this._image.Height = this.Source.Height * size;
            // enable ScrollViewer display
            this._scrollViewer.VerticalScrollBarVisibility = this._scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;

            #region adjust visual area
            double before_size = 1.0;
            bool is_FitIn = true;
            // Coming from Fitin, there is no earlier percentage to scale from, so the image is
            // centered instead of keeping the previous view center.
            if (Fitin != in_before_magnify) {
                before_size = in_before_magnify / 100.0;
                is_FitIn = false;
            }
            double width = isRotate ? this._image.Height : this._image.Width;
            double height = isRotate ? this._image.Width : this._image.Height;
            // width scroll調節
            if (width > this._scrollViewer.ActualWidth) {
                double horizontalOffset;
                if (is_FitIn) {
                    horizontalOffset = width / 2.0;
                }
                else {
                    // 現在のStreenPixelの中心座標を算出
                    horizontalOffset = (this._scrollViewer.HorizontalOffset + this._scrollViewer.ActualWidth * 0.5) * size / before_size;
                }
                // Subtracting half the viewer width turns the center point into a left offset. For
                // example, going from 100 to 200 in an 800-wide viewer at offset 300, the center
                // 700 becomes 1400, and the new offset is 1000.
                this._scrollViewer.ScrollToHorizontalOffset(horizontalOffset - this._scrollViewer.ActualWidth * 0.5);
            }
            // height scroll調節
            if (height > this._scrollViewer.ActualHeight) {
                double verticalOffset;
                if (is_FitIn) {
                    verticalOffset = height / 2.0;
                }
                else {
                    // 現在のStreenPixelの中心座標を算出
                    verticalOffset = (this._scrollViewer.VerticalOffset + this._scrollViewer.ActualHeight * 0.5) * size / before_size;
                }
                // An axis on which the image fits inside the viewer keeps its current offset.
                this._scrollViewer.ScrollToVerticalOffset(verticalOffset - this._scrollViewer.ActualHeight * 0.5);
            }
            #endregion
        }
        /// <summary>
        /// Returns null when no adorner layer exists above the image.
        /// </summary>
        public AdornerLayer GetAdornerLayer() {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_image);
            return (adornerLayer);
        }
        public UIElement GetImageElement() {
            return _image;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string in_propertyName) {
            if (null != this.PropertyChanged) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
            }
        }

        private void OnImageLButtonDown(object sender, MouseButtonEventArgs e) {
            Point pt = e.MouseDevice.GetPosition(this._image);
            // The position is relative to _image, not to this control.
            var args = new CustomMouseEventArgs(ClickEvent, pt);
            RaiseEvent(args);
        }
        #region Regsiter ClickEvent
        public event RoutedEventHandler Click {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }
        /// <summary>
        /// Handlers receive a RoutedEventHandler signature and cast the args to
        /// CustomMouseEventArgs to read OriginalPoint.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
            "Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScrollImageView)); 
        #endregion
    }

    #region CustomMouseEventArgs
    /// <summary>
    /// Routed event arguments carrying the click point, which is fixed at construction.
    /// </summary>
    public class CustomMouseEventArgs : RoutedEventArgs {
        readonly Point originalPoint;
        public Point OriginalPoint { get { return originalPoint; } }
        public CustomMouseEventArgs(RoutedEvent routedEvent, Point pt)
            : base(routedEvent) {
            this.originalPoint = pt;
        }
    }
    #endregion
}
