/*
 * A WPF control that shows Y, M, C, density and count values for the ImageSourceController found
 * in its DataContext, marks one of them as selected, and lets mouse clicks step those values up or
 * down. The constructor ties the visibility of the imaging button, count border and spacer to bool
 * dependency properties. It also ties each element's border thickness, border brush and padding to
 * Selected, using converters that compare Selected with that element's own index. Clicking a YMCD
 * label finds the property to change from the last segment of the label's Content binding path,
 * then writes a stepped value through reflection. Count clicks add or subtract one, and the
 * imaging button raises ImagingClicked. YmcdConverter turns the integers into display text and
 * parses them back.
 */
using BaseLibrary.Common;
using PRIVARA.OrderController.Imaging.Properties;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    /// YmcdView
    ///   YMCD濃度変更と合わせて
    ///   撮影実施ボタンを持つビューです。
    public partial class YmcdView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Receives the controller read from DataContext at the moment of the click.
        /// </summary>
        public delegate void ImagingEventHandler(ImageSourceController io_imageSourceController);

        /// <summary>
        /// Starts at None (-1), which matches no element, so nothing is highlighted until a click
        /// or caller sets Selected while Selectable is true.
        /// </summary>
        private YmcdCountIndex m_selected = YmcdCountIndex.None;

        public YmcdCountIndex Selected
        {
            get { return m_selected; }
            // Selected is a plain property, not a dependency property, so the bindings built in
            // the constructor only refresh through PropertyChanged. When Selectable is false,
            // every assignment is dropped, so the highlight stays put even though clicks still
            // change values.
            set
            {
                if(Selectable)
                {
                    if(value != m_selected)
                    {
                        m_selected = value;
                        OnPropertyChanged(this.GetPropSym(__ => __.Selected));
                    }
                }
            }
        }

        public event ImagingEventHandler ImagingClicked;

        /// <summary>
        /// No default value is given, so each of these bool properties starts false: the imaging
        /// button, count border and spacer start collapsed, and Selectable starts off.
        /// </summary>
        public static readonly DependencyProperty ShowImagingProperty = DependencyProperty.Register("ShowImaging", typeof(bool), typeof(YmcdView), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowCountProperty = DependencyProperty.Register("ShowCount", typeof(bool), typeof(YmcdView), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowSpacerProperty = DependencyProperty.Register("ShowSpacer", typeof(bool), typeof(YmcdView), new UIPropertyMetadata());

        public static readonly DependencyProperty SelectableProperty = DependencyProperty.Register("Selectable", typeof(bool), typeof(YmcdView), new UIPropertyMetadata());

        public bool ShowImaging { get { return (bool)GetValue(ShowImagingProperty); } set { SetValue(ShowImagingProperty, value); } }

        public bool ShowCount { get { return (bool)GetValue(ShowCountProperty); } set { SetValue(ShowCountProperty, value); } }

        public bool ShowSpacer { get { return (bool)GetValue(ShowSpacerProperty); } set { SetValue(ShowSpacerProperty, value); } }

        public bool Selectable { get { return (bool)GetValue(SelectableProperty); } set { SetValue(SelectableProperty, value); } }

        public YmcdView()
        {
            InitializeComponent();

            // BooleanToVisibilityConverter maps true to Visible and false to Collapsed.
            _imaging.SetBinding(VisibilityProperty, new Binding(this.GetPropSym(__ => __.ShowImaging))
            {
                Source = this,
                Converter = new BooleanToVisibilityConverter()
            });

            _countBorder.SetBinding(VisibilityProperty, new Binding(this.GetPropSym(__ => __.ShowCount))
            {
                Source = this,
                Converter = new BooleanToVisibilityConverter()
            });

            _spacerBorder.SetBinding(VisibilityProperty, new Binding(this.GetPropSym(__ => __.ShowSpacer))
            {
                Source = this,
                Converter = new BooleanToVisibilityConverter()
            });

            // Each border gets thickness 2 when Selected equals its ConverterParameter and 1
            // otherwise.
            _yellowBorder.SetBinding(BorderThicknessProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderTicknessConverter(),
                ConverterParameter = YmcdCountIndex.Yellow
            });

            _magentaBorder.SetBinding(BorderThicknessProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderTicknessConverter(),
                ConverterParameter = YmcdCountIndex.Magenta
            });

            _cyanBorder.SetBinding(BorderThicknessProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderTicknessConverter(),
                ConverterParameter = YmcdCountIndex.Cyan
            });

            _densityBorder.SetBinding(BorderThicknessProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderTicknessConverter(),
                ConverterParameter = YmcdCountIndex.Density
            });

            // _countBorder is bound twice: its visibility follows ShowCount and its thickness
            // follows Selected.
            _countBorder.SetBinding(BorderThicknessProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderTicknessConverter(),
                ConverterParameter = YmcdCountIndex.Count
            });

            // The selected element's border is red and every other border is black.
            _yellowBorder.SetBinding(BorderBrushProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderBrushConverter(),
                ConverterParameter = YmcdCountIndex.Yellow
            });

            _magentaBorder.SetBinding(BorderBrushProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderBrushConverter(),
                ConverterParameter = YmcdCountIndex.Magenta
            });

            _cyanBorder.SetBinding(BorderBrushProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderBrushConverter(),
                ConverterParameter = YmcdCountIndex.Cyan
            });

            _densityBorder.SetBinding(BorderBrushProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderBrushConverter(),
                ConverterParameter = YmcdCountIndex.Density
            });

            _countBorder.SetBinding(BorderBrushProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new BorderBrushConverter(),
                ConverterParameter = YmcdCountIndex.Count
            });

            // Padding is 4 when the element is selected and 5 otherwise, so border thickness plus
            // padding is 6 either way (2+4 or 1+5).
            _yellow.SetBinding(PaddingProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new PaddingConverter(),
                ConverterParameter = YmcdCountIndex.Yellow
            });

            _magenta.SetBinding(PaddingProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new PaddingConverter(),
                ConverterParameter = YmcdCountIndex.Magenta
            });

            _cyan.SetBinding(PaddingProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new PaddingConverter(),
                ConverterParameter = YmcdCountIndex.Cyan
            });

            _density.SetBinding(PaddingProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new PaddingConverter(),
                ConverterParameter = YmcdCountIndex.Density
            });

            _count.SetBinding(PaddingProperty, new Binding(this.GetPropSym(__ => __.Selected))
            {
                Source = this,
                Converter = new PaddingConverter(),
                ConverterParameter = YmcdCountIndex.Count
            });
        }

        /// <summary>
        /// Nothing is raised if the DataContext is not an ImageSourceController or if no handler is
        /// attached.
        /// </summary>
        private void OnImagingClick(object in_sender, RoutedEventArgs in_e)
        {
            var src = this.DataContext as ImageSourceController;
            if(src == null)
                return;

            if(ImagingClicked != null)
                ImagingClicked.Invoke(src);
        }

        /// <summary>
        /// The sender must have a binding on Content. The last segment of its path must name both a
        /// YmcdCountIndex member and an int property of CorrectionParamYmcd, because that one name
        /// is used for Enum.Parse and for the reflection lookup.
        /// </summary>
        private void OnYmcdMouseUp(object in_sender, MouseButtonEventArgs in_e)
        {
            var src = this.DataContext as ImageSourceController;
            if(src == null)
                return;

            var targ = in_sender as DependencyObject;
            var binding = BindingOperations.GetBinding(targ, ContentProperty);
            var pathParam = binding.Path.Path.Split('.');
            var propName = pathParam[pathParam.Length - 1];

            // Selected is set before the value changes; when Selectable is false, this assignment
            // has no effect.
            Selected = (YmcdCountIndex)Enum.Parse(typeof(YmcdCountIndex), propName);

            // Only Control pressed alone forces a step of 1. Control combined with Shift, for
            // example, keeps the parameter's step.
            var step = (int)src.Parameter.Step;
            if(Keyboard.Modifiers == ModifierKeys.Control)
                step = 1;

            var label = in_sender as Label;
            // The element named _density moves 2 further than the others unless the step is 1. For
            // example, a Step of 5 becomes 7.
            if(label.Name == "_density" && step != 1)
                step += 2;

            var proInfo = typeof(CorrectionParamYmcd).GetProperty(propName);

            var oldVal = (int)proInfo.GetValue(src.Parameter.Ymcd, null);

            // Any button other than Left, such as Right or Middle, steps downward.
            var sign = 0;
            if(in_e.ChangedButton == MouseButton.Left)
                sign = 1;
            else
                sign = -1;

            // StepValue works out the new value from the current one, and the result is written
            // straight back onto src.Parameter.Ymcd.
            proInfo.SetValue(src.Parameter.Ymcd, StepValue(oldVal, step, sign), null);
        }

        /// <summary>
        /// A step of zero makes % throw. A value that is a multiple of the step moves by in_sign
        /// steps. Any other value snaps to the next multiple in the direction of in_sign (down when
        /// in_sign is 0), so the offset is not kept.
        /// </summary>
        public static int StepValue(int in_value, int in_step, int in_sign)
        {
            // Example: value 10, step 5, sign 1 gives 15; zero is always a multiple, so it takes
            // this branch.
            if(in_value % in_step == 0)
                return in_value + (in_step * in_sign);

            // tempStep is the distance from the value to the multiple nearer zero. For value 7 and
            // step 5, tempStep is 2: going up gives 10, going down gives 5.
            var tempStep = Math.Abs(in_value % in_step);
            if(in_value > 0)
            {
                if(in_sign > 0)
                    return in_value + (in_step - tempStep);
                else
                    return in_value - tempStep;
            }
            else
            {
                // For a negative value such as -7 with step 5, C# % gives -2, so tempStep is 2.
                // Going up gives -5, and going down gives -7-3 = -10.
                if(in_sign > 0)
                    return in_value + tempStep;
                else
                    return in_value - (in_step - tempStep);
            }
        }


        /// <summary>
        /// Selected moves to Count before the DataContext check, so the highlight changes even when
        /// there is no controller. The count changes by exactly 1, ignoring Step and Control.
        /// </summary>
        private void OnCountMouseUp(object in_sender, MouseButtonEventArgs in_e)
        {
            Selected = YmcdCountIndex.Count;

            var src = this.DataContext as ImageSourceController;
            if(src == null)
                return;

            if(in_e.ChangedButton == MouseButton.Left)
                src.Count = src.Count + 1;
            else
                src.Count = src.Count - 1;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so code outside the control can also raise PropertyChanged for any name.
        /// </summary>
        public void OnPropertyChanged(string in_propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
            }
        }

        /// <summary>
        /// Yellow, Magenta, Cyan and Density must match the binding path segments and the
        /// CorrectionParamYmcd property names, since OnYmcdMouseUp parses them by name. None (-1)
        /// makes every converter return the unselected style.
        /// </summary>
        public enum YmcdCountIndex
        {
            Yellow = 0,

            Magenta = 1,

            Cyan = 2,

            Density = 3,

            Count = 4,

            None = -1,
        }
    }

    /// Ymcd値から表示文字列へのコンバータ
    [ValueConversion(typeof(int), typeof(String))]
    public class YmcdConverter : IValueConverter
    {
        /// <summary>
        /// 0 becomes the neutral resource string. A positive value gets the plus resource in front,
        /// so 3 becomes that prefix followed by "3". A negative value becomes "-" plus its
        /// magnitude, so -4 becomes "-4".
        /// </summary>
        public object Convert(object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            var val = (int)in_value;
            if(val == 0)
                return Resources.Str_Com_Neutral;
            else if(val > 0)
                return Resources.Str_Com_Plus + val.ToString();
            else if(val < 0)
                return "-" + Math.Abs(val).ToString();
            else
                return val.ToString();
        }

        /// <summary>
        /// The neutral string maps back to 0. Anything int.TryParse rejects, including null,
        /// returns UnsetValue, so the binding leaves the source unchanged.
        /// </summary>
        public object ConvertBack
            (object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            var dispVal = in_value as String;
            if(dispVal == Resources.Str_Com_Neutral)
                return 0;

            int val;
            if(int.TryParse(dispVal, out val))
            {
                return val;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }

    /// <summary>
    /// ConverterParameter is the bound element's own index. The value and the parameter must both
    /// be YmcdCountIndex, or the casts throw.
    /// </summary>
    [ValueConversion(typeof(YmcdView.YmcdCountIndex), typeof(Thickness))]
    public class BorderTicknessConverter : IValueConverter
    {
        public object Convert(object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            return new Thickness((YmcdView.YmcdCountIndex)in_value == (YmcdView.YmcdCountIndex)in_parameter ? 2 : 1);
        }

        /// <summary>
        /// The highlight converters are one-way: ConvertBack never sends anything back to Selected.
        /// </summary>
        public object ConvertBack
            (object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// The sizes are chosen so that adding this padding to BorderTicknessConverter's thickness
    /// gives 6 in both states.
    /// </summary>
    [ValueConversion(typeof(YmcdView.YmcdCountIndex), typeof(Thickness))]
    public class PaddingConverter : IValueConverter
    {
        public object Convert(object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            return new Thickness((YmcdView.YmcdCountIndex)in_value == (YmcdView.YmcdCountIndex)in_parameter ? 4 : 5);
        }

        public object ConvertBack
           (object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// Uses the same comparison as the thickness converter, so the red colour and the thicker
    /// border always land on the same element.
    /// </summary>
    [ValueConversion(typeof(YmcdView.YmcdCountIndex), typeof(Brush))]
    public class BorderBrushConverter : IValueConverter
    {
        public object Convert(object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            return (YmcdView.YmcdCountIndex)in_value == (YmcdView.YmcdCountIndex)in_parameter ? Brushes.Red : Brushes.Black;
        }

        public object ConvertBack
            (object in_value, Type in_targetType, object in_parameter, System.Globalization.CultureInfo in_culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
