/*
 * A WPF user control that holds a sheet's size, a virtual sheet's size, margin, alignment and a
 * print-mark flag as dependency properties, so callers can set or bind them. The constructor makes
 * the control its own inner root's data context, so the markup's bindings read these properties.
 * Changing either alignment property raises the bubbling AlignmentChanged routed event; the size,
 * margin and flag properties raise nothing in this class when they change.
 */
using System.Windows;
using System.Windows.Controls;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// PaperPreviewControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PaperPreviewControl : UserControl
    {
        /// <summary>
        /// Defaults to 0 and has no change callback, so a new width reaches the view only through
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty PaperWidthProperty = DependencyProperty.Register("PaperWidth", typeof(double), typeof(PaperPreviewControl), new UIPropertyMetadata(0d));
        public double PaperWidth
        {
            get { return (double)GetValue(PaperWidthProperty); }
            set { SetValue(PaperWidthProperty, value); }
        }


        public static readonly DependencyProperty PaperHeightProperty = DependencyProperty.Register("PaperHeight", typeof(double), typeof(PaperPreviewControl), new UIPropertyMetadata(0d));
        public double PaperHeight
        {
            get { return (double)GetValue(PaperHeightProperty); }
            set { SetValue(PaperHeightProperty, value); }
        }


        /// <summary>
        /// The virtual size is kept separate from PaperWidth and PaperHeight; no code here derives
        /// either pair from the other.
        /// </summary>
        public static readonly DependencyProperty VirtualPaperWidthProperty = DependencyProperty.Register("VirtualPaperWidth", typeof(double), typeof(PaperPreviewControl), new UIPropertyMetadata(0d));
        public double VirtualPaperWidth
        {
            get { return (double)GetValue(VirtualPaperWidthProperty); }
            set { SetValue(VirtualPaperWidthProperty, value); }
        }


        public static readonly DependencyProperty VirtualPaperHeightProperty = DependencyProperty.Register("VirtualPaperHeight", typeof(double), typeof(PaperPreviewControl), new UIPropertyMetadata(0d));
        public double VirtualPaperHeight
        {
            get { return (double)GetValue(VirtualPaperHeightProperty); }
            set { SetValue(VirtualPaperHeightProperty, value); }
        }


        /// <summary>
        /// WPF calls OnAlignmentChanged only when the effective value changes, so setting Left
        /// again while it is already Left raises no event.
        /// </summary>
        public static readonly DependencyProperty HorizontalPaperAlignmentProperty = DependencyProperty.Register("HorizontalPaperAlignment", typeof(HorizontalAlignment), typeof(PaperPreviewControl), new UIPropertyMetadata(HorizontalAlignment.Left, OnAlignmentChanged));
        public HorizontalAlignment HorizontalPaperAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalPaperAlignmentProperty); }
            set { SetValue(HorizontalPaperAlignmentProperty, value); }
        }


        public static readonly DependencyProperty VerticalPaperAlignmentProperty = DependencyProperty.Register("VerticalPaperAlignment", typeof(VerticalAlignment), typeof(PaperPreviewControl), new UIPropertyMetadata(VerticalAlignment.Top, OnAlignmentChanged));
        public VerticalAlignment VerticalPaperAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalPaperAlignmentProperty); }
            set { SetValue(VerticalPaperAlignmentProperty, value); }
        }
        /// <summary>
        /// Shared by both alignment properties, so handlers are not told which one changed; they
        /// read the current values from the control.
        /// </summary>
        private static void OnAlignmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PaperPreviewControl ctrl = d as PaperPreviewControl;
            // The control is the source, and the event is raised on the control itself so that it
            // bubbles from there.
            var ev = new RoutedEventArgs(AlignmentChangedEvent, ctrl);
            ctrl.RaiseEvent(ev);
        }


        /// <summary>
        /// Thickness is a struct, so each control gets its own copy of this zero default.
        /// </summary>
        public static readonly DependencyProperty VirtualPaperMarginProperty = DependencyProperty.Register("VirtualPaperMargin", typeof(Thickness), typeof(PaperPreviewControl), new UIPropertyMetadata(new Thickness(0)));
        public Thickness VirtualPaperMargin
        {
            get { return (Thickness)GetValue(VirtualPaperMarginProperty); }
            set { SetValue(VirtualPaperMarginProperty, value); }
        }


        public static readonly DependencyProperty ShowAutoFitPrintMarkProperty = DependencyProperty.Register("ShowAutoFitPrintMark", typeof(bool), typeof(PaperPreviewControl), new PropertyMetadata(false));
        public bool ShowAutoFitPrintMark
        {
            get { return (bool)GetValue(ShowAutoFitPrintMarkProperty); }
            set { SetValue(ShowAutoFitPrintMarkProperty, value); }
        }


        /// <summary>
        /// Bubble routing lets an ancestor element handle AlignmentChanged without subscribing to
        /// this control directly.
        /// </summary>
        public static readonly RoutedEvent AlignmentChangedEvent = EventManager.RegisterRoutedEvent("AlignmentChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PaperPreviewControl));
        public event RoutedEventHandler AlignmentChanged
        {
            add { AddHandler(AlignmentChangedEvent, value); }
            remove { RemoveHandler(AlignmentChangedEvent, value); }
        }

        public PaperPreviewControl()
        {
            // InitializeComponent must run first because it creates the root element from the
            // markup.
            InitializeComponent();
            // The data context is set on root, not on the control, so the control's own inherited
            // DataContext stays free for the parent's bindings.
            root.DataContext = this;
        }
    }
}
