using BaseLibrary.Common;
using System;
using System.ComponentModel;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// The paper of the ImageSourceController in the DataContext (its RenderingSize, which the
    /// trimming, the print and the ruler measure), with the image as its trimming places it, and
    /// the trimming commands of the correction windows.
    /// </summary>
    public partial class ImageEditControl : UserControl, INotifyPropertyChanged
    {
        [Flags]
        public enum ResetParameterOptions
        {
            /// <summary>
            /// The image back to the centre of the paper.
            /// </summary>
            PositionReset = 1 << 0,
            /// <summary>
            /// The scale back to the one the fitting mode gives.
            /// </summary>
            FitReset = 1 << 1,
            /// <summary>
            /// Both, and the fine rotation back to 0.
            /// </summary>
            All = 0xff
        }

        public ImageEditControl()
        {
            InitializeComponent();

            _paperArea.SetBinding(WidthProperty, new Binding(this.GetPropSym(o => o.PaperWidth)) { Source = this });
            _paperArea.SetBinding(HeightProperty, new Binding(this.GetPropSym(o => o.PaperHeight)) { Source = this });
        }

        private ImageSourceController Controller
        {
            get { return DataContext as ImageSourceController; }
        }

        /// <summary>
        /// The paper in WPF units (96 per inch); 0 until the image is loaded (an auto-fit paper
        /// turns with the image).
        /// </summary>
        public double PaperWidth
        {
            get { return Controller == null || !Controller.HasImage ? 0 : UnitConversion.ToInch(Controller.RenderingSize.Width) * 96; }
        }

        public double PaperHeight
        {
            get { return Controller == null || !Controller.HasImage ? 0 : UnitConversion.ToInch(Controller.RenderingSize.Height) * 96; }
        }

        /// <summary>
        /// The element the paper is drawn in, for the grid adorners.
        /// </summary>
        public UIElement PaperArea
        {
            get { return _paperArea; }
        }

        /// <summary>
        /// Moves the image by in_x, in_y in paper units (96 per inch).
        /// </summary>
        public void Translate(double in_x, double in_y)
        {
            var controller = Controller;
            if (controller == null) return;
            var dpi = controller.PrintDpi / 96;
            controller.Transform.OffsetPoint += new Complex(in_x * dpi, in_y * dpi);
        }

        /// <summary>
        /// Multiplies the image's scale by in_factor.
        /// </summary>
        public void Scale(double in_factor)
        {
            var controller = Controller;
            if (controller == null) return;
            controller.Transform.Scaling(in_factor);
        }

        /// <summary>
        /// Turns the image by in_angle degrees (clockwise) about its centre.
        /// </summary>
        public void RotateAngle(double in_angle)
        {
            var controller = Controller;
            if (controller == null) return;
            var vector = controller.Transform.TransVector;
            controller.Transform.TransVector = Complex.FromPolarCoordinates(vector.Magnitude, vector.Phase + in_angle * Math.PI / 180);
        }

        /// <summary>
        /// Resets the parts of the trimming in_options names. The scale is the one LoadImage
        /// starts an image with for the controller's FittingMode.
        /// </summary>
        public void InitTransform(ResetParameterOptions in_options)
        {
            var controller = Controller;
            if (controller == null || !controller.HasImage) return;
            var transform = controller.Transform;

            var magnitude = transform.TransVector.Magnitude;
            if ((in_options & ResetParameterOptions.FitReset) != 0)
            {
                var paperX = UnitConversion.ToInch(controller.RenderingSize.Width) * controller.PrintDpi;
                var paperY = UnitConversion.ToInch(controller.RenderingSize.Height) * controller.PrintDpi;
                var image = controller.EditedImage;
                switch (controller.FittingMode)
                {
                    case FittingType.WholeImage:
                        magnitude = TransformData.CalculateDefaultScaling(controller.Rotate, image.Width, image.Height, paperX, paperY, true);
                        break;
                    case FittingType.Fill:
                        magnitude = TransformData.CalculateDefaultScaling(controller.Rotate, image.Width, image.Height, paperX, paperY, false);
                        break;
                    case FittingType.ActualSize:
                        magnitude = controller.ActualSizeScaling;
                        break;
                }
            }
            var phase = in_options == ResetParameterOptions.All ? 0 : transform.TransVector.Phase;

            if ((in_options & ResetParameterOptions.PositionReset) != 0)
            {
                transform.OffsetPoint = Complex.Zero;
            }
            transform.TransVector = Complex.FromPolarCoordinates(magnitude, phase);
        }

        /// <summary>
        /// The trimmed print as a bitmap whose longer side is in_maxSide pixels.
        /// </summary>
        public ImageSource RenderImageByTransform(int in_maxSide)
        {
            var controller = Controller;
            if (controller == null || !controller.HasImage) return null;
            return controller.ToComposableImage(controller.PrintDpi)
                .ResizeFitin(in_maxSide, in_maxSide)
                .ToBitmapSource();
        }

        private void OnDataContextChanged(object in_sender, DependencyPropertyChangedEventArgs in_e)
        {
            var old = in_e.OldValue as ImageSourceController;
            if (old != null)
            {
                old.PropertyChanged -= OnControllerChanged;
            }
            if (Controller != null)
            {
                Controller.PropertyChanged += OnControllerChanged;
            }
            OnControllerChanged(Controller, new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>
        /// Redraws the paper as ToComposableImage composes the print, on the edited image the
        /// controller shows.
        /// </summary>
        private void OnControllerChanged(object in_sender, PropertyChangedEventArgs in_e)
        {
            var controller = Controller;
            var name = in_e.PropertyName;
            if (!string.IsNullOrEmpty(name) && name != "Drawing" && name != "EditedImage" && name != "RenderingSize" && name != "ViewingRotate")
            {
                return;
            }
            OnPropertyChanged(this.GetPropSym(o => o.PaperWidth));
            OnPropertyChanged(this.GetPropSym(o => o.PaperHeight));
            _image.Source = null;
            if (controller == null || !controller.HasImage)
            {
                return;
            }
            var paper = new Rect(0, 0, PaperWidth, PaperHeight);
            var drawing = TransformedImage.RenderDrawing(
                controller.EditedImage,
                controller.ViewingRotate,
                Math.Round(UnitConversion.ToInch(controller.RenderingSize.Width) * controller.PrintDpi),
                Math.Round(UnitConversion.ToInch(controller.RenderingSize.Height) * controller.PrintDpi),
                controller.Transform.Value,
                controller.PrintDpi);
            _image.Source = new DrawingImage(new DrawingGroup
            {
                Children = { new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(paper)), drawing },
                ClipGeometry = new RectangleGeometry(paper),
            });
        }

        private void OnPaperMouseLeftButtonDown(object in_sender, MouseButtonEventArgs in_e)
        {
            if (in_e.ClickCount == 2)
            {
                RaiseEvent(new RoutedEventArgs(PaperDoubleClickEvent, this));
            }
        }

        #region Regsiter PaperDoubleClickEvent
        public event RoutedEventHandler PaperDoubleClick {
            add { AddHandler(PaperDoubleClickEvent, value); }
            remove { RemoveHandler(PaperDoubleClickEvent, value); }
        }
        public static readonly RoutedEvent PaperDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "PaperDoubleClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageEditControl));
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string in_propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
            }
        }
    }
}
