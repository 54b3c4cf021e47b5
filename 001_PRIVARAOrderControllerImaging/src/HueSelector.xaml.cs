/*
 * Lets the user change a hue by dragging across a canvas, and converts the hue into a gradient
 * start point for bindings. The three mouse handlers share isDraging and offset: a left press
 * records the point and captures the mouse so moves outside still arrive, each move adds the
 * horizontal change to the Hue dependency property, and release ends the drag and frees the
 * capture.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// HueSelector.xaml 的交互逻辑
    /// </summary>
    public partial class HueSelector : UserControl
    {
        bool isDraging = false;
        Point offset;

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(HueSelector),
            new PropertyMetadata(Orientation.Horizontal));
        public static readonly DependencyProperty HueProperty = DependencyProperty.Register("Hue", typeof(double), typeof(HueSelector),
            new PropertyMetadata(0.0));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double Hue
        {
            get { return (double)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }

        public HueSelector()
        {
            InitializeComponent();

            // Bindings in the XAML under root resolve against this control, so they read
            // Orientation and Hue directly.
            root.DataContext = this;
        }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement canvas)
            {
                isDraging = true;
                offset = e.GetPosition(canvas);
                canvas.CaptureMouse();
            }
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDraging && sender is UIElement canvas)
            {
                Point current = e.GetPosition(canvas);
                // A drag across the whole control width changes Hue by −360: width 200 and a
                // 50-pixel move right give −90. Hue is not wrapped, so it can leave 0 to 360.
                double offsetHue = -(current.X - offset.X) / ActualWidth * 360;
                Hue += offsetHue;
                // Moving the reference point makes each event add only the change since the last
                // one.
                offset = current;
            }
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDraging && sender is UIElement canvas)
            {
                isDraging = false;
                canvas.ReleaseMouseCapture();
            }
        }
    }

    /// <summary>
    /// 计算水平渐变位置的转换器
    /// </summary>
    public class HorizontalGradientPointConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                double hue = (double)value;
                double init = double.Parse((string)parameter, culture);
                // Hue 90 with parameter "0.5" gives (0.25, 0): the hue becomes a fraction of a
                // turn and shifts the start point the opposite way. The parameter is parsed with
                // the binding culture; any failure is traced and yields (0, 0).
                Point result = new Point((-hue) / 360 + init, 0);
                return result;
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.Message);
                return new Point(0, 0);
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: a point cannot be turned back into a hue.
            throw new System.NotSupportedException();
        }
    }
}
