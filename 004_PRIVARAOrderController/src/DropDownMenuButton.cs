/*
 * Adds a toggle button that opens an attached context menu and draws a small indicator glyph
 * beside its content, plus two converters that turn the drop-down placement setting into a popup
 * placement and into that glyph's text. When the control is initialized, it ties its checked state
 * to the menu's open state in both directions and moves whatever content it was given into a dock
 * panel next to the indicator. Later left clicks flip the checked state, and the binding carries
 * the change through to the menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;


namespace PRIVARA.OrderController
{
    /// <summary>
    /// ドロップダウンメニューを開くボタンのコントロールのベースクラス
    /// </summary>
    public class DropDownMenuButton : ToggleButton
    {
        /// <summary>
        /// Defaults to null; OnInitialized wires up this menu only if it is assigned by the time
        /// the control is initialized.
        /// </summary>
        public static readonly DependencyProperty DropDownContextMenuProperty = DependencyProperty.Register("DropDownContextMenu", typeof(ContextMenu), typeof(DropDownMenuButton), new UIPropertyMetadata(null));


        /// <summary>
        /// ドロップダウンするメニュー
        /// </summary>
        public ContextMenu DropDownContextMenu
        {
            get { return (ContextMenu)this.GetValue(DropDownContextMenuProperty); }
            set { this.SetValue(DropDownContextMenuProperty, value); }
        }

        public static readonly DependencyProperty IndicatorPlacementProperty = DependencyProperty.Register("IndicatorPlacement", typeof(Dock), typeof(DropDownMenuButton), new UIPropertyMetadata(Dock.Right));

        /// <summary>
        /// 矢印UIの配置位置
        /// </summary>
        public Dock IndicatorPlacement
        {
            get { return (Dock)this.GetValue(IndicatorPlacementProperty); }
            set { this.SetValue(IndicatorPlacementProperty, value); }
        }

        public static readonly DependencyProperty MenuPlacementProperty = DependencyProperty.Register("MenuPlacement", typeof(DropDownMenuPlacementMode), typeof(DropDownMenuButton), new UIPropertyMetadata(DropDownMenuPlacementMode.Bottom));

        /// <summary>
        /// ドロップダウンメニューの表示位置（矢印の向きもこれに従います）
        /// </summary>
        public DropDownMenuPlacementMode MenuPlacement
        {
            get { return (DropDownMenuPlacementMode)this.GetValue(MenuPlacementProperty); }
            set { this.SetValue(MenuPlacementProperty, value); }
        }



        public static readonly DependencyProperty IndicatorBrushProperty = DependencyProperty.Register("IndicatorBrush", typeof(Brush), typeof(DropDownMenuButton), new UIPropertyMetadata(Brushes.Black));

        /// <summary>
        /// 矢印UIの色
        /// </summary>
        public Brush IndicatorBrush
        {
            get { return (Brush)this.GetValue(IndicatorBrushProperty); }
            set { this.SetValue(IndicatorBrushProperty, value); }
        }


        public static readonly DependencyProperty IndicatorVisibilityProperty = DependencyProperty.Register("IndicatorVisibility", typeof(Visibility), typeof(DropDownMenuButton), new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 矢印UIが見えているか
        /// </summary>
        public Visibility IndicatorVisibility
        {
            get { return (Visibility)this.GetValue(IndicatorVisibilityProperty); }
            set { this.SetValue(IndicatorVisibilityProperty, value); }
        }



        public DropDownMenuButton()
        {
            // Stretching the content lets the dock panel fill the whole button, so the indicator
            // sits at the docked edge instead of being centred with the content.
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
        }


        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            if (DropDownContextMenu != null)
            {
                // These handlers carry menu-to-button changes, including the menu closing on its
                // own, such as from a click elsewhere. The binding below carries the other
                // direction.
                DropDownContextMenu.Opened += delegate { IsChecked = true; };
                DropDownContextMenu.Closed += delegate { IsChecked = false; };

                // Because the binding is one-way-to-source, setting IsChecked writes IsOpen on the
                // menu. Toggling the button therefore opens or closes the menu without any code
                // calling the menu directly.
                this.SetBinding(IsCheckedProperty, new Binding("DropDownContextMenu.IsOpen") { Source = this, Mode = BindingMode.OneWayToSource });
                // The placement target is the button itself, so the MenuPlacement side is measured
                // against it rather than the mouse position.
                DropDownContextMenu.PlacementTarget = this;
                DropDownContextMenu.SetBinding(ContextMenu.PlacementProperty, new Binding("MenuPlacement") { Source = this, Converter = new PlacementConverter() });
            }

            // Non-element content, such as a plain string, is wrapped in a ContentPresenter so it
            // can become a child of the dock panel. Content is cleared first because one element
            // cannot stay as the button's content and also be added to the panel.
            UIElement childContainer = Content as UIElement ?? new ContentPresenter { Content = Content };
            Content = null;

            var container = new DockPanel();

            TextBlock indicator = new TextBlock();
            // The text from the converter below is drawn in the Marlett font, so each placement
            // gets its own indicator character.
            indicator.FontFamily = new FontFamily("Marlett");
            indicator.VerticalAlignment = VerticalAlignment.Center;
            indicator.HorizontalAlignment = HorizontalAlignment.Center;
            indicator.SetBinding(TextBlock.ForegroundProperty, new Binding("IndicatorBrush") { Source = this });
            indicator.SetBinding(TextBlock.TextProperty, new Binding("MenuPlacement") { Source = this, Converter = new PlacementIndicatorTextConverter() });
            indicator.SetBinding(DockPanel.DockProperty, new Binding("IndicatorPlacement") { Source = this });
            indicator.SetBinding(VisibilityProperty, new Binding("IndicatorVisibility") { Source = this });

            // The indicator is added before the content: a dock panel fills the remaining space
            // with its last child by default, so the content takes whatever space the docked
            // indicator leaves.
            container.Children.Add(indicator);
            container.Children.Add(childContainer);

            Content = container;
        }


        /// <summary>
        /// マウスを押すとドロップダウンメニューを開きます。
        /// </summary>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Without a menu, or for buttons other than the left, the event passes through
            // untouched and ordinary toggle-button behaviour applies.
            if (DropDownContextMenu == null)
                return;

            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            // Flipping IsChecked opens or closes the menu through the binding set up in
            // OnInitialized. Marking the preview event handled stops the base button from running
            // its own click toggle on top of this one.
            IsChecked = !IsChecked;
            e.Handled = true;
        }



    }


    public class PlacementConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values outside the four named placements fall back to Bottom. For example, the
            // default MenuPlacement of Bottom gives PlacementMode.Bottom, which opens the menu
            // below the button.
            var ret = PlacementMode.Bottom;

            DropDownMenuPlacementMode placement = (DropDownMenuPlacementMode)value;

            switch (placement)
            {
                case DropDownMenuPlacementMode.Left:
                    ret = PlacementMode.Left;
                    break;
                case DropDownMenuPlacementMode.Right:
                    ret = PlacementMode.Right;
                    break;
                case DropDownMenuPlacementMode.Top:
                    ret = PlacementMode.Top;
                    break;
                case DropDownMenuPlacementMode.Bottom:
                    ret = PlacementMode.Bottom;
                    break;
                default:
                    ret = PlacementMode.Bottom;
                    break;
            }

            return ret;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }



    }

    public class PlacementIndicatorTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each of the four placements maps to a one-character string. Bottom and any unnamed
            // value share the same character.
            string ret = string.Empty;

            DropDownMenuPlacementMode placement = (DropDownMenuPlacementMode)value;

            switch (placement)
            {
                case DropDownMenuPlacementMode.Left:
                    ret = "3";
                    break;
                case DropDownMenuPlacementMode.Right:
                    ret = "4";
                    break;
                case DropDownMenuPlacementMode.Top:
                    ret = "5";
                    break;
                case DropDownMenuPlacementMode.Bottom:
                    ret = "6";
                    break;
                default:
                    ret = "6";
                    break;
            }

            return ret;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }



    }



}
