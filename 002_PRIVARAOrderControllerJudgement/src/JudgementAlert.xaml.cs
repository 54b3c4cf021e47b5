using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PRIVARA.OrderController.Imaging;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// User control for alert on the judgement window.
    /// </summary>
    public partial class JudgementAlert : UserControl
    {
        #region public static events
        /// <summary>
        /// Dependency property of the Orientation property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty
              = DependencyProperty.Register("Orientation", typeof(Orientation),
                typeof(JudgementAlert), new UIPropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// Dependency property of the ImageSource property.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty
             = DependencyProperty.Register("ImageSource", typeof(ImageSourceController), typeof(JudgementAlert),
                 new UIPropertyMetadata(null));
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the Orientation of the JudgementAlert.
        /// </summary>
        /// <returns>Orientation</returns>
        public Orientation Orientation
        {
            // Orientation defaults to Horizontal through the registered metadata. Bindings and
            // styles set the dependency property directly, so logic added to this wrapper would be
            // bypassed.
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the image source if [ImageSourceController]
        /// </summary>
        /// <returns></returns>
        public ImageSourceController ImageSource
        {
            // ImageSource defaults to null, so bindings under root must handle a missing
            // controller until the owner assigns one.
            get { return (ImageSourceController)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public JudgementAlert()
        {
            InitializeComponent();
            // Only root gets this control as DataContext. A DataContext the parent sets on the
            // JudgementAlert element stays in place, while children of root bind to Orientation
            // and ImageSource here.
            root.DataContext = this;
        }
        #endregion
    }

    /// <summary>
    /// Converts from bool to 'System.Windows.Visibility'.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class IconVisibilityConverter : IValueConverter
    {
        #region public methods
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything but a boxed true, including null or a non-bool, gives Hidden rather than
            // Collapsed, so the icon keeps its layout space.
            return (value is bool && (bool)value) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible maps back to true; Hidden and Collapsed both give false.
            return (value is Visibility && (Visibility)value == Visibility.Visible);
        }
        #endregion
    }

    /// <summary>
    /// Converts from bool to 'System.Windows.Visibility' for debug mode.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class IconVisibility4DebugConverter : IValueConverter
    {
        #region public methods
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This also requires App.IsDebug to be Visible. App.IsDebug returns Collapsed, so
            // every input gives Hidden.
            return (value is bool && (bool)value && App.IsDebug == Visibility.Visible) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unlike Convert, the reverse direction ignores App.IsDebug.
            return (value is Visibility && (Visibility)value == Visibility.Visible);
        }
        #endregion
    }

    /// <summary>
    /// Converts from PrintDirection to System.Windows.Visibility.
    /// </summary>
    [ValueConversion(typeof(ImageSourceController.PrintDirection), typeof(Visibility))]
    public class PrintDirectionToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unchecked cast needs a boxed PrintDirection. A null or unset binding value
            // throws here.
            ImageSourceController.PrintDirection direction = (ImageSourceController.PrintDirection)value;
            // The converter parameter must be a string naming a PrintDirection member. Enum.Parse
            // is case-sensitive and throws on a null or unknown name.
            ImageSourceController.PrintDirection target
                = (ImageSourceController.PrintDirection)Enum.Parse(typeof(ImageSourceController.PrintDirection), parameter as string);

            // A mismatch collapses, so elements bound with different parameters can share one slot
            // and only the matching one takes space.
            return direction == target ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay binding would throw on write-back.
            throw new NotImplementedException();
        }
        #endregion
    }
}
