/*
 * Integer spinner driven by mouse clicks. A left-button release adds one while Value is below
 * Maximum, and a right-button release subtracts one while Value is above Minimum. Value binds
 * two-way by default, so each step is written back to its binding source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PRIVARA.OrderController.Judgement.Controls
{
    /// <summary>
    /// IntegerUpDownButton.xaml の相互作用ロジック
    /// </summary>
    public partial class IntegerUpDownButton : UserControl
    {
        #region Fields

        /// <summary>
        /// BindsTwoWayByDefault lets a plain Binding on Value push the clicked steps back to the
        /// source without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(int),
                typeof(IntegerUpDownButton),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Maximum defaults to 999 and Minimum to 0. Neither is enforced on Value when it is set
        /// directly or through a binding.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(
                "Maximum",
                typeof(int),
                typeof(IntegerUpDownButton),
                new PropertyMetadata(999));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(
                "Minimum",
                typeof(int),
                typeof(IntegerUpDownButton),
                new PropertyMetadata(0));

        #endregion


        #region Functions

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public IntegerUpDownButton()
        {
            InitializeComponent();

            // The DataContext is set on the inner root rather than on the control itself. Inner
            // bindings then resolve against this control, while the control still inherits its
            // outer DataContext for bindings placed on it.
            this.root.DataContext = this;
        }

        #endregion


        #region Events

        private void root_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // If Value is already at or above Maximum, nothing happens. For example, with Maximum
            // 999, a Value of 999 stays 999.
            if (Value < Maximum)
            {
                Value += 1;
            }
        }

        private void root_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The mirror of the increment. Value stops at Minimum, so with the default of 0 it
            // never goes below 0 through clicks.
            if (Minimum < Value)
            {
                Value -= 1;
            }
        }

        #endregion
    }
}
