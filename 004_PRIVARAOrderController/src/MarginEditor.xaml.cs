/*
 * A WPF control edits the four sides of a margin as text and keeps them in step with a Thickness64
 * Value held in thousandths. Setting a side string parses it, multiplies it by 1000, writes it
 * into Value and raises the bubbling MarginChanged event, which a change of Value itself also
 * raises. In the other direction, choosing a preset or calling OnUpdateSelection copies Value back
 * into the four strings through UpdateMargin. While typing, the text boxes are cut to one decimal
 * place, and HasError reflects the validation state of all four boxes together.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Globalization;
using PRIVARA.OrderController.Properties;
using PRIVARA.OrderController.SummarySheet.Properties;

namespace PRIVARA.OrderController {
    /// <summary>
    /// Logic for MarginEditor.xaml
    /// </summary>
    public partial class MarginEditor : UserControl {
        /// <summary>
        /// Read once from the current culture when the type loads; TruncateDecimalText uses it to
        /// find where the decimals start.
        /// </summary>
        private static readonly string NumberDecimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

        public EditPreset.Thickness64 Value {
            get { return (EditPreset.Thickness64)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// Defaults to zero on all sides; any change raises MarginChanged through OnValueChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(EditPreset.Thickness64), typeof(MarginEditor),
            new FrameworkPropertyMetadata(new EditPreset.Thickness64(0), new PropertyChangedCallback(OnValueChanged)));

        public string Left {
            get { return (string)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }
        /// <summary>
        /// Each of the four side strings defaults to "0.0" and shares OnMarginChanged, which tells
        /// the sides apart by e.Property.
        /// </summary>
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(string), typeof(MarginEditor),
            new FrameworkPropertyMetadata("0.0", new PropertyChangedCallback(OnMarginChanged)));

        public string Top {
            get { return (string)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(string), typeof(MarginEditor),
            new FrameworkPropertyMetadata("0.0", new PropertyChangedCallback(OnMarginChanged)));

        public string Right {
            get { return (string)GetValue(RightProperty); }
            set { SetValue(RightProperty, value); }
        }
        public static readonly DependencyProperty RightProperty =
            DependencyProperty.Register("Right", typeof(string), typeof(MarginEditor),
            new FrameworkPropertyMetadata("0.0", new PropertyChangedCallback(OnMarginChanged)));

        public string Bottom {
            get { return (string)GetValue(BottomProperty); }
            set { SetValue(BottomProperty, value); }
        }
        public static readonly DependencyProperty BottomProperty =
            DependencyProperty.Register("Bottom", typeof(string), typeof(MarginEditor),
            new FrameworkPropertyMetadata("0.0", new PropertyChangedCallback(OnMarginChanged)));

        /// <summary>
        /// Only OnMarginError sets this, which is why the setter is protected.
        /// </summary>
        public bool HasError {
            get { return (bool)GetValue(HasErrorProperty); }
            protected set { SetValue(HasErrorProperty, value); }
        }
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.Register("HasError", typeof(bool), typeof(MarginEditor), new PropertyMetadata(false));

        // Routed event
        public static readonly RoutedEvent MarginChangedEvent = EventManager.RegisterRoutedEvent(
            "MarginChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MarginEditor));

        public event RoutedEventHandler MarginChanged {
            add { this.AddHandler(MarginChangedEvent, value); }
            remove { this.RemoveHandler(MarginChangedEvent, value); }
        }

        public ObservableCollection<MarginPreset> Presets { get; set; }


        /// <summary>
        /// Runs whenever the new Value differs from the old one, including when OnMarginChanged
        /// assigns it back, so a side edit that changes Value raises MarginChanged here and again
        /// at the end of OnMarginChanged.
        /// </summary>
        private static void OnValueChanged(DependencyObject source, DependencyPropertyChangedEventArgs e) {
            MarginEditor control = source as MarginEditor;

            RoutedEventArgs newEventArgs = new RoutedEventArgs(MarginChangedEvent, control);
            control.RaiseEvent(newEventArgs);
        }
        private static void OnMarginChanged(DependencyObject source, DependencyPropertyChangedEventArgs e) {
            MarginEditor control = source as MarginEditor;
            EditPreset.Thickness64 margin = control.Value;
            // The text becomes thousandths with the cast truncating toward zero, so "2.5" gives
            // 2500; double.Parse uses the current culture and throws on text it cannot read.
            long tmp = (long)( double.Parse((String)e.NewValue) * 1000 );

            // Only the side whose property changed is overwritten; the other three keep their
            // current values from Value.
            if (e.Property == LeftProperty) {
                margin.Left = tmp;
            } else if (e.Property == TopProperty) {
                margin.Top = tmp;
            } else if (e.Property == RightProperty) {
                margin.Right = tmp;
            } else if (e.Property == BottomProperty) {
                margin.Bottom = tmp;
            }

            control.Value = margin;

            RoutedEventArgs newEventArgs = new RoutedEventArgs(MarginChangedEvent, control);
            control.RaiseEvent(newEventArgs);
        }

        #region Public method
        public MarginEditor() {
            InitializeComponent();
            // Bindings in the XAML under root resolve against this control's own properties.
            root.DataContext = this;
            // Bindings then format and parse numbers with the same culture that double.Parse and
            // NumberDecimalSeparator use.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);

            // Preset values are in thousandths, so 3000 shows as "3.00" once UpdateMargin runs and
            // -2000 shows as "-2.00".
            Presets = new ObservableCollection<MarginPreset> {
                new MarginPreset {
                    PresetName = SummarySheet.Properties.Resources.Str_Com_DB_Border_Cropping,
                    Value = new EditPreset.Thickness64(-2000)
                },
                new MarginPreset {
                    PresetName = SummarySheet.Properties.Resources.Str_Com_DB_Border_None,
                    Value = new EditPreset.Thickness64(0)
                },
                new MarginPreset {
                    PresetName = SummarySheet.Properties.Resources.Str_Com_DB_Border_Small,
                    Value = new EditPreset.Thickness64(3000)
                },
                new MarginPreset {
                    PresetName = SummarySheet.Properties.Resources.Str_Com_DB_Border_Middle,
                    Value = new EditPreset.Thickness64(5000)
                },
                new MarginPreset {
                    PresetName = SummarySheet.Properties.Resources.Str_Com_DB_Border_Large,
                    Value = new EditPreset.Thickness64(10000)
                }
            };
        }
        #endregion

        #region Private method
        private void cmbPreset_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // No item was added when the selection is cleared, for example by OnUpdateSelection
            // setting the index to -1.
            if (0 == e.AddedItems.Count) return;

            var preset = (MarginPreset)e.AddedItems[0];
            Value = preset.Value;

            // Pushes the preset into the four strings; each assignment passes through
            // OnMarginChanged and writes the same side back into Value.
            UpdateMargin();
        }
        
        private void OnMarginTextChanged(object sender, TextChangedEventArgs e) {
            if (!(sender is TextBox)) return;

            // The boxes accept at most one digit after the decimal separator.
            TruncateDecimalText((TextBox)sender, 1);

            // Marking the event handled stops it from bubbling past this control.
            e.Handled = true;
        }

        /// <summary>
        /// Text that does not parse, or has no separator, is left alone; for "12.345" with one
        /// decimal, the separator is at 2, truncateIndex is 4, and the text becomes "12.3".
        /// </summary>
        private void TruncateDecimalText(TextBox textBox, int decimalNum) {
            double value;
            if (!double.TryParse(textBox.Text, out value)) {
                return;
            }

            int separatorIndex = textBox.Text.IndexOf(NumberDecimalSeparator);
            if(separatorIndex < 0) {
                return;
            }

            int truncateIndex = separatorIndex + decimalNum + 1;

            if(textBox.Text.Length > truncateIndex) {
                // 切り詰める
                int selectStart = textBox.SelectionStart;
                textBox.Text = textBox.Text.Substring(0, truncateIndex);
                // カーソル位置は切り詰めの前後で位置を記憶し再設定する
                textBox.Select(selectStart, 0);
            }
        }

        /// <summary>
        /// Recomputed from all four boxes rather than from e, so fixing one box leaves HasError
        /// true while any other box is still invalid.
        /// </summary>
        private void OnMarginError(object sender, System.Windows.Controls.ValidationErrorEventArgs e) {
            bool hasError = false;

            hasError |= Validation.GetHasError(txtTop);
            hasError |= Validation.GetHasError(txtLeft);
            hasError |= Validation.GetHasError(txtRight);
            hasError |= Validation.GetHasError(txtBottom);

            this.HasError = hasError;
        }
        #endregion
        #region Public interface
        /// <summary>
        /// Clearing the selection lets the user pick the same preset again and still raise
        /// SelectionChanged, and then the strings are refreshed from Value.
        /// </summary>
        public void OnUpdateSelection() {
            cmbPreset.SelectedIndex = -1;
            UpdateMargin();
        }
        #endregion
        #region Private interface
        private void UpdateMargin() {
            EditPreset.Thickness64 margin = Value;

            // Thousandths go back to units with two decimals in the current culture, so 2500
            // becomes "2.50".
            Left = (margin.Left / 1000.0).ToString("0.00");
            Top = (margin.Top / 1000.0).ToString("0.00");
            Right = (margin.Right / 1000.0).ToString("0.00");
            Bottom = (margin.Bottom / 1000.0).ToString("0.00");
        }
        #endregion
    }
}
