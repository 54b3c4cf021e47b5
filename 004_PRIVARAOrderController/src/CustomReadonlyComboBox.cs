/*
 * ComboBox that can swap itself for a read-only TextBox in the same spot. EndInit sets up the
 * link: it records the combo box's own visibility and enabled state, copies size, margin and
 * alignment onto a private TextBox, moves any ReadOnlyText binding onto it, and adds it to the
 * parent panel. After that, ReadOnlyTextEnabled switches which of the two is shown and enabled,
 * restoring the recorded combo state when it is turned off. The background, tooltip and max-width
 * properties push their values straight onto the TextBox, and IsEditableEx forwards to the base
 * IsEditable and raises IsEditableExChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// カスタムリードオンリーコンボボックス。
    /// 要はComboBox。
    /// 
    /// 編集不可の状態では、コンボボックスの代わりに同じ位置へ読み取り専用テキストボックスを表示する。
    /// テキストボックスは初期化完了時にコンボボックスの親パネルへ追加され、
    /// 表示位置・サイズ・文字揃えはコンボボックスの設定を引き継ぐ。
    /// </summary>
    internal class CustomReadonlyComboBox : ComboBox
    {
        #region アセンブリ内からのみアクセスする変数

        /// <summary>
        /// アセンブリ内から利用する読み取り専用テキストボックス生成
        /// </summary>
        private readonly TextBox _textBox = new TextBox { IsReadOnly = true };
        /// <summary>
        /// _cmbIsEnabled and _cmbVisibility hold the state that leaving read-only mode restores.
        /// They are captured only in EndInit, so later changes to IsEnabled or Visibility are lost
        /// when read-only mode is toggled on and off.
        /// </summary>
        private bool _cmbIsEnabled = true;

        #endregion

        #region プロパティ

        /// <summary>
        /// 編集可否。変更時にIsEditableへ反映する。
        /// </summary>
        public bool IsEditableEx
        {
            get { return (bool)GetValue(IsEditableProperty); }
            // Setting goes through IsEditableExProperty, whose change callback copies the value
            // into IsEditable.
            set { SetValue(IsEditableExProperty, value); }
        }

        /// <summary>
        /// This DependencyProperty enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty IsEditableExProperty =
            DependencyProperty.Register("IsEditableEx",
                                        typeof(bool),
                                        typeof(CustomReadonlyComboBox),
                                        new FrameworkPropertyMetadata(OnIsEditableExChanged));

        #endregion

        #region IsEditableExプロパティ変更時の処理

        /// <summary>
        /// Provides derived classes an opportunity to handle changes to the IsEditableEx property.
        /// </summary>
        public event PropertyChangedCallback IsEditableExChanged;

        /// <summary>
        /// IsEditableEx更新時はSetValue->PropertiesChange->ここ、単にセットするだけ。
        /// </summary>
        private static void OnIsEditableExChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = sender as CustomReadonlyComboBox;
            if (comboBox == null) return;

            // The new value goes to the base IsEditable, and UpdateLayout forces a synchronous
            // layout pass before subscribers are notified.
            comboBox.IsEditable = (bool)e.NewValue;
            comboBox.UpdateLayout();

            //購読者がいれば通知する
            if (comboBox.IsEditableExChanged != null)
            {
                // Subscribers get the combo box as sender, and e carries the old and new
                // IsEditableEx values.
                comboBox.IsEditableExChanged(comboBox, e);
            }
        }


        #endregion

        #region 読み取り専用テキストボックスの背景色プロパティ

        /// <summary>
        /// 読み取り専用テキストボックスの背景色
        /// </summary>
        public Brush ReadOnlyTextBackground
        {
            get { return (Brush)GetValue(ReadOnlyTextBackgroundProperty); }
            set { SetValue(ReadOnlyTextBackgroundProperty, value); }
        }

        /// <summary>
        /// This DependencyProperty enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ReadOnlyTextBackgroundProperty =
            DependencyProperty.Register("ReadOnlyTextBackground",
                                        typeof(Brush),
                                        typeof(CustomReadonlyComboBox),
                                        new FrameworkPropertyMetadata(OnReadOnlyTextBackgroundChanged));

        /// <summary>
        /// ReadOnlyTextBackground更新時はSetValue->PropertiesChange->ここ、単にセットするだけ。
        /// </summary>
        private static void OnReadOnlyTextBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = sender as CustomReadonlyComboBox;
            // These callbacks touch only the private TextBox object, so values set before EndInit
            // are kept when the TextBox is added to the panel later.
            if (comboBox != null)
                comboBox._textBox.Background = (Brush)e.NewValue;
        }

        #endregion

        /// <summary>
        /// 読み取り専用テキストボックスのツールチップテキスト
        /// </summary>
        public string ReadOnlyTextTooltip
        {
            get { return (string)GetValue(ReadOnlyTextTooltipProperty); }
            set { SetValue(ReadOnlyTextTooltipProperty, value); }
        }

        /// <summary>
        /// 読み取り専用テキストボックスのツールチップテキストプロパティ
        /// </summary>
        public static readonly DependencyProperty ReadOnlyTextTooltipProperty =
            DependencyProperty.Register("ReadOnlyTextTooltip",
                                        typeof(string),
                                        typeof(CustomReadonlyComboBox),
                                        new FrameworkPropertyMetadata(OnReadOnlyTextTooltipChanged));

        /// <summary>
        /// 読み取り専用テキストボックスのツールチップテキスト変更時処理
        /// </summary>
        private static void OnReadOnlyTextTooltipChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = sender as CustomReadonlyComboBox;
            if (comboBox != null)
                comboBox._textBox.ToolTip = (string)e.NewValue;
        }

        /// <summary>
        /// 読み取り専用テキストボックスの最大幅
        /// </summary>
        public long ReadOnlyTextMaxWidth
        {
            get { return (long)GetValue(ReadOnlyTextMaxWidthProperty); }
            set { SetValue(ReadOnlyTextMaxWidthProperty, value); }
        }

        /// <summary>
        /// This DependencyProperty enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ReadOnlyTextMaxWidthProperty =
            DependencyProperty.Register("ReadOnlyTextMaxWidth",
                                        typeof(long),
                                        typeof(CustomReadonlyComboBox),
                                        new FrameworkPropertyMetadata(OnReadOnlyTextMaxWidthChanged));

        /// <summary>
        /// 読み取り専用テキストボックスの最大幅変更時処理
        /// </summary>
        private static void OnReadOnlyTextMaxWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = sender as CustomReadonlyComboBox;
            // The long becomes a double for MaxWidth; e.g. 200 limits the TextBox to 200
            // device-independent pixels. The registered default of 0 never reaches the TextBox,
            // because the callback runs only on a change.
            if (comboBox != null)
                comboBox._textBox.MaxWidth = (long)e.NewValue;
        }

        #region エラー表示処理用のプロパティ

        /// <summary>
        /// This DependencyProperty enables animation, styling, binding, etc...
        /// </summary>
        internal static readonly DependencyPropertyKey ReadOnlyTextHasErrorPropertyKey =
            DependencyProperty.RegisterReadOnly("ReadOnlyTextHasError",
                                                typeof(bool),
                                                typeof(CustomReadonlyComboBox),
                                                new PropertyMetadata(false));

        /// <summary>
        /// エラー状態プロパティ
        /// </summary>
        public static readonly DependencyProperty ReadOnlyTextHasErrorProperty = ReadOnlyTextHasErrorPropertyKey.DependencyProperty;

        /// <summary>
        /// エラー状態
        /// </summary>
        public bool ReadOnlyTextHasError
        {
            get { return (bool)GetValue(ReadOnlyTextHasErrorProperty); }
            // The key is internal and the setter protected, so bindings can read this value but
            // only this class, derived classes, or assembly code holding the key can change it.
            protected set { SetValue(ReadOnlyTextHasErrorPropertyKey, value); }
        }

        #endregion

        #region 読み取り専用テキストボックスの有効/無効プロパティ

        /// <summary>
        /// 読み取り専用テキストボックスの有効/無効状態
        /// </summary>
        public bool ReadOnlyTextEnabled
        {
            get { return (bool)GetValue(ReadOnlyTextEnabledProperty); }
            set { SetValue(ReadOnlyTextEnabledProperty, value); }
        }

        /// <summary>
        /// 読み取り専用テキストボックスの有効/無効状態プロパティ
        /// </summary>
        public static readonly DependencyProperty ReadOnlyTextEnabledProperty =
            DependencyProperty.Register("ReadOnlyTextEnabled",
                                        typeof(bool),
                                        typeof(CustomReadonlyComboBox),
                                        new FrameworkPropertyMetadata(OnReadOnlyTextEnabledChanged));

        /// <summary>
        /// 読み取り専用テキストボックスの有効/無効状態変更時処理
        /// </summary>
        private static void OnReadOnlyTextEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = sender as CustomReadonlyComboBox;
            // The callback runs only on a real change, so the first true it sees is a change from
            // the default false, and setting false while already false does nothing.
            if (comboBox != null)
            {
                //有効ならば
                if ((bool)e.NewValue)
                {
                    // In read-only mode the combo box is collapsed, taking no space, and disabled,
                    // while the TextBox takes its place in the same cell.
                    comboBox.Visibility = Visibility.Collapsed;
                    comboBox.IsEnabled = false;

                    comboBox._textBox.Visibility = Visibility.Visible;
                    comboBox._textBox.IsEnabled = true;
                }
                //無効ならば
                else
                {
                    // The restored values are those recorded in EndInit, not the values the combo
                    // box had just before read-only mode was turned on.
                    comboBox.Visibility = comboBox._cmbVisibility;
                    comboBox.IsEnabled = comboBox._cmbIsEnabled;

                    comboBox._textBox.Visibility = Visibility.Collapsed;
                    comboBox._textBox.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// コンボボックスの表示状態を保持する変数
        /// </summary>
        private Visibility _cmbVisibility;

        /// <summary>
        /// 初期化完了時に読み取り専用テキストボックスを設定し、親パネルへ追加する
        /// </summary>
        public override void EndInit()
        {
            // base.EndInit runs first, so every XAML attribute is already applied before it is
            // copied below: Width, Margin, grid position and any ReadOnlyText binding.
            base.EndInit();

            // The saved state is what is restored when read-only display is turned off. With
            // read-only display already on, the box is collapsed and disabled by now, so the
            // defaults (visible, enabled) are kept instead.
            if (!ReadOnlyTextEnabled)
            {
                _cmbVisibility = Visibility;
                _cmbIsEnabled = IsEnabled;
            }

            // The TextBox starts in the opposite state to the combo box. A visible combo gives a
            // collapsed TextBox, while a Hidden or Collapsed combo, such as one already collapsed
            // by read-only mode, gives a visible TextBox.
            _textBox.Visibility = (Visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;

            // Size, margin and alignment are copied only once, so later changes on the combo box
            // are not mirrored; an Auto (NaN) width or height stays Auto on the TextBox.
            _textBox.Width = Width;
            _textBox.Height = Height;

            _textBox.Margin = Margin;

            _textBox.HorizontalAlignment = HorizontalAlignment;
            _textBox.VerticalAlignment = VerticalAlignment;
            _textBox.HorizontalContentAlignment = HorizontalContentAlignment;
            _textBox.VerticalContentAlignment = VerticalContentAlignment;

            // Only a binding on ReadOnlyText reaches the TextBox, so a plain value assigned to
            // ReadOnlyText is never shown. The same Binding object is applied to Text, so a
            // source-less path resolves against the TextBox's own DataContext, which it inherits
            // from the panel once added.
            var binding = System.Windows.Data.BindingOperations.GetBinding(this, ReadOnlyTextProperty);
            if (binding != null)
            {
                _textBox.SetBinding(TextBox.TextProperty, binding);
            }

            // The TextBox joins the visual tree only when the parent is a Panel. The copied Grid
            // attached values place it in the same cell and span, and have no effect in other
            // panels.
            var parent = Parent as Panel;
            if (parent != null)
            {
                parent.Children.Add(_textBox);
                Grid.SetColumn(_textBox, Grid.GetColumn(this));
                Grid.SetColumnSpan(_textBox, Grid.GetColumnSpan(this));
                Grid.SetRow(_textBox, Grid.GetRow(this));
                Grid.SetRowSpan(_textBox, Grid.GetRowSpan(this));
            }
        }

        #endregion

        #region 読み取り専用テキストボックスの値プロパティ

        /// <summary>
        /// 読み取り専用テキストボックスの値
        /// </summary>
        public string ReadOnlyText
        {
            get { return (string)GetValue(ReadOnlyTextProperty); }
            set { SetValue(ReadOnlyTextProperty, value); }
        }

        /// <summary>
        /// 読み取り専用テキストボックス値プロパティ
        /// </summary>
        public static readonly DependencyProperty ReadOnlyTextProperty =
            DependencyProperty.Register("ReadOnlyText", typeof(string), typeof(CustomReadonlyComboBox));

        #endregion

    }
}
