/*
 * Displays one image tile for judging an order and lets the operator change its count and its
 * yellow, magenta, cyan and density correction values from the keyboard, the mouse and a popup. An
 * ImageSourceController assigned from outside holds the image, the count and the correction
 * parameters, and every handler reads and writes that shared object; a YmcdView child shows which
 * value is selected. When the control loads, function keys, keypad keys and editing keys are
 * turned into commands, each carrying a parameter that its handler unpacks. Double-clicking the
 * paper opens a correction window on a full-size clone of the controller and copies chosen
 * parameter groups back only when the dialog is accepted. Several count handlers return early
 * while ShowCount is false, and F11 at a non-zero count raises NextImage.
 */
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.Judgement.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;
using PRIVARA.OrderController.DB;
using System.Collections.Generic;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// 判断用画像
    /// </summary>
    public partial class JudgementView : UserControl, INotifyPropertyChanged
    {
        //画像が無い時に表示する不明画像
        private static ImageSource _badImage = null;

        //背景でのぼかし効果
        public static readonly DependencyProperty EnableBlackoutEffectProperty = DependencyProperty.Register(
            "EnableBlackoutEffect"
            , typeof(bool)
            , typeof(JudgementView)
            , new UIPropertyMetadata(true));    //標準はオン

        //マウスでの画像編集可能
        public static readonly DependencyProperty IsMouseEditableProperty = DependencyProperty.Register(
            "IsMouseEditable"
            , typeof(Boolean)
            , typeof(JudgementView)
            , new PropertyMetadata(true));

        /// <summary>
        /// Set through the ImageSourceController property; the key and mouse handlers dereference
        /// it directly, so a controller must be assigned before input arrives.
        /// </summary>
        private ImageSourceController _imageSourceController = null;          //補正処理クラス(真っ黒判定で利用)
        private bool           _selected      = false;         //選択されているか
        /// <summary>
        /// Backs ShowCount, which the constructor binds onto YmcdView.ShowCountProperty; it starts
        /// true, so the count is shown and editable by default.
        /// </summary>
        private bool           _showCount     = true;          //カウントの表示

        private string _imageName;   //画像名
        public JudgementView()
        {
            // InitializeComponent must run first so the named children (_ymcd, _popup, _imageGrid)
            // exist before they are used.
            InitializeComponent();
            // XAML bindings resolve against this control's own properties, and the setters'
            // PropertyChanged notifications keep them current.
            this.DataContext = this;

            //カウント表示／非表示には依存プロパティにバインドして簡潔に記述する
            _ymcd.Selectable = true;
            // The binding path comes from the ShowCount lambda through GetPropSym. Source = this
            // ties the binding to this control whatever _ymcd's DataContext is. Because ShowCount
            // is a plain property, changes reach YmcdView only through the notification in its
            // setter.
            _ymcd.SetBinding(YmcdView.ShowCountProperty,
                new Binding(SymbolExtentions.GetPropSym<JudgementView, bool>(this, o => o.ShowCount))
                {
                    Source = this,
                });
        }


        //伝票調整画面を開いた際のイベント
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each entry pairs a gesture with a handler and with the value that handler receives
            // as in_e.Parameter. F2 and F5 to F8 carry YMCD indices, and direction keys carry true
            // or false. Keypad keys carry digits 0 to 9, and null is used where the handler
            // ignores the parameter. Every keypad digit is listed both bare and with Control,
            // because OnPressNumkey uses a step of 1 when Control is held.
            var list = new List<KeyBindingElement>()
            {
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F5),       Parameter = YmcdView.YmcdCountIndex.Yellow,  Handler = OnFocusYmcdCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F6),       Parameter = YmcdView.YmcdCountIndex.Magenta, Handler = OnFocusYmcdCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F7),       Parameter = YmcdView.YmcdCountIndex.Cyan,    Handler = OnFocusYmcdCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F8),       Parameter = YmcdView.YmcdCountIndex.Density,   Handler = OnFocusYmcdCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F2),       Parameter = YmcdView.YmcdCountIndex.Count,   Handler = OnFocusYmcdCount },

                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F9),       Parameter = false,                           Handler = OnIncrement },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F10),      Parameter = true,                            Handler = OnIncrement },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F4),       Parameter = null,                            Handler = OnYmcdZero },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.F11),      Parameter = null,                            Handler = OnCountZero },

                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Subtract), Parameter = null,                            Handler = OnDecrementCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Add),      Parameter = null,                            Handler = OnIncrementCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Prior),    Parameter = true,                            Handler = OnSkipCount },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Next),     Parameter = false,                           Handler = OnSkipCount },

                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Delete),   Parameter = null,                            Handler = OnCountClear },

                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad0),                       Parameter = 0,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad0,ModifierKeys.Control),  Parameter = 0,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad1),                       Parameter = 1,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad1,ModifierKeys.Control),  Parameter = 1,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad2),                       Parameter = 2,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad2,ModifierKeys.Control),  Parameter = 2,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad3),                       Parameter = 3,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad3,ModifierKeys.Control),  Parameter = 3,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad4),                       Parameter = 4,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad4,ModifierKeys.Control),  Parameter = 4,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad5),                       Parameter = 5,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad5,ModifierKeys.Control),  Parameter = 5,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad6),                       Parameter = 6,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad6,ModifierKeys.Control),  Parameter = 6,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad7),                       Parameter = 7,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad7,ModifierKeys.Control),  Parameter = 7,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad8),                       Parameter = 8,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad8,ModifierKeys.Control),  Parameter = 8,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad9),                       Parameter = 9,             Handler = OnPressNumkey },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.NumPad9,ModifierKeys.Control),  Parameter = 9,             Handler = OnPressNumkey },

                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Back),     Parameter = null,                            Handler = OnCountSubtract },
                new KeyBindingElement(){ Gesture = new KeyGesture(Key.Space),    Parameter = null,                            Handler = OnSwitchPopup }
            };

            // ショートカットキー登録
            foreach(var element in list)
            {
                // Each entry gets a fresh RoutedCommand, so each KeyBinding reaches only the
                // CommandBinding that holds its own handler.
                var command = new RoutedCommand("JudgementViewCommand", typeof(JudgementView));
                this.CommandBindings.Add(new CommandBinding(command, element.Handler));
                var binding = new KeyBinding(command, element.Gesture);
                // Handlers read this back from ExecutedRoutedEventArgs.Parameter, so its runtime
                // type must match each handler's cast (YmcdCountIndex, bool or int).
                binding.CommandParameter = element.Parameter;
                this.InputBindings.Add(binding);
            }
        }
        /// <summary>
        /// 画像操作のための補正クラス
        /// </summary>
        public ImageSourceController ImageSourceController
        {
            get
            {
                return _imageSourceController;
            }
            set
            {
                // Assigning the same instance again does nothing, so the mode reset, subscription
                // and popup closing run once per distinct controller.
                if (_imageSourceController != value)
                {
                    _imageSourceController = value;

                    // 伝票調整画面から更新されると、真っ黒判定、イメージ判定がそれぞれ呼ばれる。
                    // 判定終了までに相当な時間がかかるので、判定に時間がかからないものだけにするため
                    // 真っ黒判定のみ行う。
                    if (_imageSourceController != null)
                    {
                        // Any newly assigned controller is set to validate in Default mode, as
                        // the dialog clone is.
                        _imageSourceController.VaridationMode = ImageSourceController.VaridationType.Default;
                        // IsMouseEditable is derived from the new controller's margin warning and
                        // rotation angle.
                        UpdateIsMouseEditable(_imageSourceController);
                        _imageSourceController.PropertyChanged += OnControllerChanged;
                    }

                    // A popup left open for the previous image is closed whenever the controller
                    // changes, including when it is cleared to null.
                    _popup.IsOpen = false;

                    // An empty property name tells WPF bindings that every property may have
                    // changed, so HasImage, BadImage and the rest are re-evaluated together.
                    OnPropertyChanged(string.Empty);
                }
            }
        }
        /// <summary>
        /// True when any controller is attached; whether that controller loaded an image is the
        /// separate _imageSourceController.HasImage check used by BadImage and GetMagnify.
        /// </summary>
        public bool HasImage{ get { return null != _imageSourceController; } }
        /// <summary>
        /// 画像が読み込まれなかった場合
        /// </summary>
        public ImageSource BadImage
        {
            get 
            {
                // With no controller there is no tile content at all, so no placeholder is
                // returned either.
                if (!HasImage)
                {
                    return null;
                }

                // Only an attached controller that has no image gets the unknown bitmap.
                if (_imageSourceController.HasImage)
                {
                    return null;
                }

                // The bitmap is created on first need from the application resource and cached in
                // the static field, so all JudgementView instances share one ImageSource.
                if (null == _badImage) 
                {
                    _badImage = new BitmapImage(new Uri("pack://application:,,,/Images/Unknown.bmp"));
                }

                return _badImage;
            }
        }
        /// <summary>
        /// このビューが選択された時に設定。
        /// </summary>
        public Boolean Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;

                    // Selecting the view highlights Density, which the keypad and F9/F10 then
                    // adjust until another entry is chosen. Deselecting clears the highlight and
                    // closes the popup.
                    if (_selected)
                    {
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                    }
                    else
                    {
                        _ymcd.Selected = YmcdView.YmcdCountIndex.None;

                        _popup.IsOpen = false;
                    }

                    OnPropertyChanged(SymbolExtentions.GetPropSym<JudgementView, bool>(this, o => o.Selected));
                }

            }
        }
        /// <summary>
        /// 背景でのぼかし効果
        /// </summary>
        public Boolean EnableBlackoutEffect
        {
            get
            {
                return (Boolean)GetValue(EnableBlackoutEffectProperty);
            }
            set
            {
                // Stored as a dependency property, so XAML sees the same value; it is copied into
                // the correction window's checkbox when that window is built.
                SetValue(EnableBlackoutEffectProperty, value);
            }
        }
        /// <summary>
        /// マウスでの画像編集が可能か
        /// </summary>
        public Boolean IsMouseEditable
        {
            get
            {
                return (Boolean)GetValue(IsMouseEditableProperty);
            }
            set
            {
                // Within this class only UpdateIsMouseEditable writes it; the initial true comes
                // from the property metadata.
                SetValue(IsMouseEditableProperty, value);
            }
        }

        /// <summary>
        /// カウント表示／非表示
        /// </summary>
        public bool ShowCount
        {
            get
            {
                return _showCount;
            }
            set
            {
                if (_showCount != value)
                {
                    _showCount = value;
                    // This notification carries the change through the constructor's binding to
                    // _ymcd; without it YmcdView would keep the old state.
                    OnPropertyChanged(SymbolExtentions.GetPropSym<JudgementView, bool>(this, o => o.ShowCount));
                }
            }
        }
        /// <summary>
        /// 画像名
        /// </summary>
        public string ImageName
        {
            get
            {
                return _imageName;
            }
            set
            {
                if (_imageName != value)
                {
                    _imageName = value;
                    // ImageName is passed on to the correction window when CreateCorrectionWindow
                    // builds it.
                    OnPropertyChanged(SymbolExtentions.GetPropSym<JudgementView, string>(this, o => o.ImageName));
                }
            }
        }
        /// <summary>
        /// 画像No
        /// </summary>
        public long ImageNo { get; set; }
        /// <summary>
        /// 注文ID
        /// </summary>
        public long OrderID { get; set; }
        /// <summary>
        /// 注文親ID
        /// </summary>
        public long ParentID { get; set; }
        /// <summary>
        /// 番号のキーが押されたときのイベント
        /// </summary>
        /// <param name="sender">画像合成部分</param>
        /// <param name="in_e">キーイベント</param>
        private void OnPressNumkey(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // The early return covers both modes, so hiding the count also disables the keypad
            // YMCD adjustments.
            if (!this.ShowCount)
            {
                return;
            }

            // The keypad bindings supply the digit 0 to 9 as an int, so this cast matches.
            int num = (int)in_e.Parameter;

            // In NumPad mode the keypad works as a direction pad for correction values; in any
            // other mode digits are typed into the count.
            if (App.Current.Controller.JudgeShortcutKey == JudgeShortcutKeyType.NumPad)
            {
                // The default step comes from the controller's correction parameters. The
                // Ctrl+NumPad gestures force fine steps of 1.
                int step = (int)ImageSourceController.Parameter.Step;

                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    step = 1;
                }

                int sign = 0;

                // The top row 7/8/9 lowers yellow, magenta and cyan, and the middle row 4/5/6
                // raises them. 1 lowers density and 3 raises it. The selection moves to the
                // adjusted entry so the display follows the key.
                switch (num)
                {
                    case 1:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                        sign = -1;
                        break;
                    case 3:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                        sign = +1;
                        break;
                    case 4:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Yellow;
                        sign = +1;
                        break;
                    case 5:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Magenta;
                        sign = +1;
                        break;
                    case 6:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Cyan;
                        sign = +1;
                        break;
                    case 7:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Yellow;
                        sign = -1;
                        break;
                    case 8:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Magenta;
                        sign = -1;
                        break;
                    case 9:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Cyan;
                        sign = -1;
                        break;
                    case 0:
                        break;
                }

                // Keys 2 and 0 leave sign at 0 and keep the current selection. Then an aligned
                // value stays as it is and an unaligned one is snapped down to the step. Count
                // (selected by F2) has no property, so these keys then do nothing.
                var property = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                // The lookup uses the enum name of the selected entry, so CorrectionParamYmcd
                // needs int properties named exactly Yellow, Magenta, Cyan and Density.
                if (property == null)
                {
                    return;
                }
                int value = (int)property.GetValue(ImageSourceController.Parameter.Ymcd, null);

                // YmcdView.StepValue computes the new value from the current one, the step and the
                // sign, and the reflected setter writes it onto the controller's Ymcd parameters.
                property.SetValue(ImageSourceController.Parameter.Ymcd, YmcdView.StepValue(value, step, sign), null);
            }
            else
            {
                int oldCount = _imageSourceController.Count;
                // Digits append on the right: a count of 12 followed by 5 gives 12*10+5 = 125. A
                // result above CountMax is dropped and the count keeps its old value.
                int newCount = oldCount * 10 + num;

                if (newCount > ImageSourceController.CountMax)
                {
                    return;
                }

                _imageSourceController.Count = newCount;
            }
        }
        /// <summary>
        /// キーが押された際のイベント
        /// </summary>
        /// <param name="sender">このオブジェクト自身</param>
        /// <param name="e">キーイベント</param>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Top-row digit keys come through KeyDown rather than the Loaded bindings. They always
            // append to the count, without the ShowCount or NumPad-mode checks used for the
            // keypad.
            if (Key.D1 <= e.Key && e.Key <= Key.D9 || Key.D0 == e.Key)
            {
                int num = 0;

                switch(e.Key)
                {
                    case Key.D1:
                        num = 1;
                        break;
                    case Key.D2:
                        num = 2;
                        break;
                    case Key.D3:
                        num = 3;
                        break;
                    case Key.D4:
                        num = 4;
                        break;
                    case Key.D5:
                        num = 5;
                        break;
                    case Key.D6:
                        num = 6;
                        break;
                    case Key.D7:
                        num = 7;
                        break;
                    case Key.D8:
                        num = 8;
                        break;
                    case Key.D9:
                        num = 9;
                        break;
                    case Key.D0:
                        num = 0;
                        break;
                }

                int oldCount = _imageSourceController.Count;
                // This uses the same append-and-limit rule as the keypad count path: typing 4 then
                // 2 on a count of 0 gives 4 and then 42, unless 42 exceeds CountMax.
                int newCount = oldCount * 10 + num;

                if (newCount > ImageSourceController.CountMax)
                {
                    return;
                }

                _imageSourceController.Count = newCount;
            }
        }
        /// <summary>
        /// Y,M,C,D押された際のイベント
        /// </summary>
        /// <param name="sender">同じYMCD表示でも他インスタンスが存在し、区別がつくように</param>
        /// <param name="in_e">間違い入力対応/param>
        private void OnFocusYmcdCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // The F2 and F5 to F8 bindings store a YmcdCountIndex as their parameter, so this cast
            // matches them.
            YmcdView.YmcdCountIndex index = (YmcdView.YmcdCountIndex)in_e.Parameter;

            //不要な部分のため、フォーカスを移行させない
            if (!ShowCount)
            {
                // While the count is hidden, F2 must not move the selection onto it; the colour
                // keys still work.
                if (YmcdView.YmcdCountIndex.Count == index)
                {
                    return;
                }
            }
            
            //ショートカットキーhack対応
            YmcdView.YmcdCountIndex oldIndex = _ymcd.Selected;
            _ymcd.Selected = index;

            // Pressing F2 again while Count is already selected cycles the count instead of
            // reselecting it. A count of 0 becomes 1, a count at or above CountMax wraps to 0, and
            // anything else grows by 10, so repeated presses from 0 give 1, 11, 21 and so on.
            if (_ymcd.Selected == oldIndex && oldIndex == YmcdView.YmcdCountIndex.Count)
            {
                if (_imageSourceController.Count == 0)
                {
                    _imageSourceController.Count = 1;
                }
                else if (ImageSourceController.CountMax <= _imageSourceController.Count)
                {
                    _imageSourceController.Count = 0;
                }
                else
                {
                    _imageSourceController.Count += 10;
                }
            }
        }
        /// <summary>
        /// + が押されたときのイベント
        /// </summary>
        /// <param name="sender">同じYMCD表示でも他インスタンスが存在し、区別がつくように</param>
        /// <param name="in_e">間違い入力対応/param>
        private void OnIncrementCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!this.ShowCount)
            {
                return;
            }

            // Numeric keypad + and - change the count by one whichever YMCD entry is selected.
            _imageSourceController.Count += 1;
        }
        /// <summary>
        /// - が押されたときのイベント
        /// </summary>
        /// <param name="sender">同じYMCD表示でも他インスタンスが存在し、区別がつくように</param>
        /// <param name="in_e">間違い入力対応/param>
        private void OnDecrementCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            //不要な部分のため、フォーカスを移行させない
            if (!this.ShowCount)
            {
                return;
            }

            _imageSourceController.Count -= 1;
        }

        /// <summary>
        /// ↑↓が押されたときのイベント
        /// </summary>
        /// <param name="sender">同じYMCD表示でも他インスタンスが存在し、区別がつくように</param>
        /// <param name="in_e">間違い入力対応/param>
        private void OnSkipCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            //不要な部分のため、フォーカスを移行させない
            if (!this.ShowCount)
            {
                return;
            }

            // Page Up was bound with true and Page Down with false, so they move the count by +10
            // and -10.
            _imageSourceController.Count += ((bool)in_e.Parameter ? +10 : -10);
        }

        /// <summary>
        /// ■色のデータを加算
        /// </summary>
        /// <param name="in_parameter">実行するパタメーター相対値</param>
        private void OnIncrement(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // 位置調整用のプロパティ処理
            if (YmcdView.YmcdCountIndex.Count == _ymcd.Selected)
            {
                // F10 (true) and F9 (false) step by exactly one unit and ignore the Step used by
                // the keypad path. With Count selected they change the count, and otherwise the
                // selected YMCD value.
                _imageSourceController.Count += ((bool)in_e.Parameter ? +1 : -1);
            }
            else
            {
                // This is the same name-based reflection lookup as OnPressNumkey, but the value is
                // written back directly rather than through YmcdView.StepValue.
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                int value = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                value += ((bool)in_e.Parameter ? +1 : -1);

                prop.SetValue(ImageSourceController.Parameter.Ymcd, value, null);
            }
        }
        /// <summary>
        /// ■色のデータをゼロに
        /// </summary>
        /// <param name="in_parameter">実行するパタメーター相対値</param>
        private void OnYmcdZero(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // 枚数の処理
            if (YmcdView.YmcdCountIndex.Count == _ymcd.Selected)
            {
                // With the count selected, F4 resets the count to 1 rather than 0.
                _imageSourceController.Count = 1;
            }
            // 位置調整用のプロパティ処理
            else
            {
                // Otherwise the selected colour or density value is set to 0 through its reflected
                // property.
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                int value = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                value = 0;

                prop.SetValue(ImageSourceController.Parameter.Ymcd, value, null);
            }
        }
        /// <summary>
        /// 枚数表示をゼロにもどす
        /// </summary>
        /// <param name="in_parameter">実行するパタメーター相対値</param>
        private void OnCountZero(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            //不要な部分のため、フォーカスを移行させない
            if (!this.ShowCount)
            {
                return;
            }

            // F11 flips between the two ends. A count of 0 becomes 1; any other count is cleared
            // to 0 and NextImage is raised with this view as sender.
            if (this._imageSourceController.Count == 0)
            {   // 超, 超修正
                _imageSourceController.Count = 1;
            }
            else
            {
                _imageSourceController.Count = 0;

                // 行送り
                if (null != this.NextImage)
                {
                    NextImage(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 枚数を送る
        /// </summary>
        /// <param name="in_parameter">実行するパタメーター相対値</param>
        private void OnCountClear(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            //不要な部分のため、フォーカスを移行させない
            if (!this.ShowCount)
            {
                return;
            }

            // Delete clears a non-zero count to 0. Unlike F11, it never raises NextImage and never
            // turns 0 into 1.
            if (this._imageSourceController.Count != 0)
            {
                _imageSourceController.Count = 0;
            }
        }

        /// <summary>
        /// Backspace系を押したときのイベント
        /// </summary>
        /// <param name="in_parameter">実行するパタメーター相対値</param>
        private void OnCountSubtract(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            //不要な部分のため、フォーカスを移行させない
            if (!this.ShowCount)
            {
                return;
            }

            int count = _imageSourceController.Count;
            // Backspace drops the last digit by integer division: 125 becomes 12, then 1, then 0,
            // and 0 stays 0.
            int newCount = count / 10;   // 小数点ハネ

            // Integer division truncates toward zero, so this returns early only for a count of
            // -10 or below, e.g. -25 / 10 = -2.
            if (newCount < 0)
            {
                return;
            }

            _imageSourceController.Count = newCount;
        }

        /// <summary>
        /// Spaceを押したときのイベント
        /// </summary>
        /// <param name="in_parameter">実行するパタメーター相対値</param>
        private void OnSwitchPopup(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // Space toggles the same popup as a right click on the grid.
            _popup.IsOpen = !_popup.IsOpen;
        }

        // 行送り(前後中指に通知)
        public event EventHandler NextImage;

        // 画像補正処理呼び出しイベント
        private void OnImagingClicked(ImageSourceController in_imageSourceController)
        {
            try
            {
                // The wait cursor is set application-wide. The correction window's Loaded handler
                // clears it once the dialog appears, and the finally block clears it if a failure
                // comes first.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Editing happens on a clone, so a cancelled dialog leaves the tile's controller
                // unchanged.
                var clone = in_imageSourceController.Clone() as ImageSourceController;
                // The full-size clone validates as the tiles do. It uses the 128-bit float format on Windows
                // major version 6 or later and Bgr24 otherwise.
                clone.VaridationMode = ImageSourceController.VaridationType.Default;
                clone.ViewFormat = Environment.OSVersion.Version.Major >= 6 ? PixelFormats.Rgba128Float : PixelFormats.Bgr24;
                // Thumbnail and intermediate-image use are switched off on the clone only; the
                // tile's own controller keeps its settings.
                clone.UseThumbnail = false;
                clone.UseIntermediateImage = false;
                // MaxPixelSize takes the larger of the maximized primary screen width and height,
                // e.g. 1920 for a 1920 x 1040 area.
                clone.MaxPixelSize = (int)Math.Max(System.Windows.SystemParameters.MaximizedPrimaryScreenWidth
                            , System.Windows.SystemParameters.MaximizedPrimaryScreenHeight);
                // All the clone settings above are assigned before LoadImage runs.
                clone.LoadImage(false);
                var w = CreateCorrectionWindow(clone);

                // ShowDialog returns null or false when cancelled, and then nothing is copied. A
                // true result copies only the Count, Trimming, PaperSize, Correct and Redeye
                // parameter groups.
                if (w.ShowDialog() ?? false)
                {
                    in_imageSourceController.CopyParameters(clone
                                                            , ImageSourceController.CopyParameterOptions.Count
                                                            | ImageSourceController.CopyParameterOptions.Trimming
                                                            | ImageSourceController.CopyParameterOptions.PaperSize
                                                            | ImageSourceController.CopyParameterOptions.Correct
                                                            | ImageSourceController.CopyParameterOptions.Redeye);
                    // After the copy, Dirty is cleared and IsMouseEditable is recomputed from the
                    // controller as it now stands.
                    in_imageSourceController.Dirty = false;
                    UpdateIsMouseEditable(in_imageSourceController);
                }
                w = null;
                clone = null;
                // The references are dropped and a collection is forced, so the full-size clone
                // and its window can be reclaimed at once rather than at a later collection.
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                // Failures while cloning, loading or showing the window are shown in a message box
                // instead of leaving the double-click handler.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        // 記憶してある設定でボタン描画＆補正ウィンドウの生成
        private Window CreateCorrectionWindow(ImageSourceController clone)
        {
            // CorrectionType is read from the application controller on each call, so a changed
            // setting applies to the next window opened.
            var editType = App.Current.Controller.CorrectionType;
            Window window = null;

            if (editType == CorrectionWindowType.Normal)
            {
                // Both window types receive the same identifiers, ShowCount and blackout flag. The
                // nested initializer sets IsChecked on the window's existing
                // _chkEnableBlackoutEffect rather than replacing the checkbox.
                window = new ImagingWindow(clone)
                {
                    Owner = Window.GetWindow(this),
                    ImageName = this.ImageName,
                    ImageNo = this.ImageNo,
                    OrderID = this.OrderID,
                    ParentID = this.ParentID,
                    ShowCount = this.ShowCount,
                    _chkEnableBlackoutEffect = { IsChecked = this.EnableBlackoutEffect },
                };
            }
            else
            {
                window = new ImagingDetailWindow(clone)
                {
                    Owner = Window.GetWindow(this),
                    ImageName = this.ImageName,
                    ImageNo = this.ImageNo,
                    OrderID = this.OrderID,
                    ParentID = this.ParentID,
                    ShowCount = this.ShowCount,
                    _chkEnableBlackoutEffect = { IsChecked = this.EnableBlackoutEffect },
                };
            }

            // ShowDialog blocks until the window closes, so the wait cursor is cleared from the
            // window's Loaded event instead.
            window.Loaded += (in_sender, in_e) =>
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            };

            return window;
        }
        // 補正ウィンドウでマウスによる位置調整可能かどうかの判定        
        private void UpdateIsMouseEditable(ImageSourceController controller)
        {
            // 以下に該当したら不可(あの状態を編集できると、紙の中身が露出したりして混乱するため)
            if (controller.IsMarginWarning || controller.Transform.Angle != 0)
            {
                // Both conditions are read from the controller passed in; every call in this class
                // passes the tile's own controller.
                IsMouseEditable = false;
            }
            else
            {
                IsMouseEditable = true;
            }
        }

        private void OnPaperDoubleClicked(object sender, RoutedEventArgs e)
        {
            // A double-click opens the correction window on this tile's controller.
            OnImagingClicked(_imageSourceController);
        }

        private void OnMouseDown(object in_sender, MouseButtonEventArgs in_e)
        {
            // Taking focus on mouse down fires OnGotFocus, which selects the view, and lets the
            // input bindings registered in UserControl_Loaded receive keys.
            this.Focus();
        }

        private void OnGotFocus(object in_sender, RoutedEventArgs in_e)
        {
            // Gaining focus selects the view, which highlights Density in YmcdView.
            Selected = true;
        }

        public double GetMagnify()
        {
            // With no controller or no loaded image, the factor falls back to 1.
            if (!HasImage)
            {
                return 1;
            }

            if (!_imageSourceController.HasImage)
            {
                return 1;
            }

            // The factor fits the edited image inside _imageGrid without distortion. For a 400 x
            // 300 grid and an 800 x 400 image, width gives 0.5 and height gives 0.75, and the
            // smaller 0.5 is returned.
            double rateByWidth = _imageGrid.ActualWidth / _imageSourceController.EditedImage.Width;
            double rateByHeight = _imageGrid.ActualHeight / _imageSourceController.EditedImage.Height;

            return rateByWidth < rateByHeight ? rateByWidth : rateByHeight;    // 小さい方
        }

        private void OnControllerChanged(object in_sender, PropertyChangedEventArgs in_e)
        {
        }

        // プロパティが変更された際のイベント
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string in_propertyName)
        {
            // Public so callers outside the setters can raise a notification; nothing is raised
            // while no handler is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
            }
        }

        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ポップアップの開閉
            _popup.IsOpen = !_popup.IsOpen;
        }
    }
}
