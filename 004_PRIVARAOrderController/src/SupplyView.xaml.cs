/*
 * WPF user control that exposes a data row and a data view as dependency properties. Each
 * property's change callback hands the new value to the control's DataContext whenever that
 * context implements ISupplyData, so values bound on the control reach the context object.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace PRIVARA.OrderController
{
    public partial class SupplyView : UserControl
    {
        public SupplyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null, so SupplyData_Changed first runs when a non-null row is assigned.
        /// </summary>
        public static readonly DependencyProperty SupplyDataProperty = 
            DependencyProperty.Register("SupplyData", typeof(DataRowView), typeof(SupplyView), 
        new FrameworkPropertyMetadata(null, SupplyData_Changed));
        public DataRowView SupplyData
        {
            set { SetValue(SupplyDataProperty, value); }
            get { return (DataRowView)GetValue(SupplyDataProperty); }
        }

        public static readonly DependencyProperty PaperTypeProperty =
            DependencyProperty.Register("PaperType", typeof(DataView), typeof(SupplyView),
        new FrameworkPropertyMetadata(null, PaperType_Changed));
        public DataView PaperType
        {
            set { SetValue(PaperTypeProperty, value); }
            get { return (DataView)GetValue(PaperTypeProperty); }
        }


        /// <summary>
        /// Forwards only when the DataContext is ISupplyData at the moment of change; a DataContext
        /// assigned afterwards does not receive the value already held.
        /// </summary>
        private static void SupplyData_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SupplyView)
            {
                if (((SupplyView)d).DataContext is ISupplyData)
                {
                    ((ISupplyData)((SupplyView)d).DataContext).SupplyData = e.NewValue as DataRowView;
                }
            }
        }

        /// <summary>
        /// Same forwarding rule as SupplyData_Changed, applied to the paper type view.
        /// </summary>
        private static void PaperType_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SupplyView)
            {
                if (((SupplyView)d).DataContext is ISupplyData)
                {
                    ((ISupplyData)((SupplyView)d).DataContext).PaperType = e.NewValue as DataView;
                }
            }

        }
    }
}
