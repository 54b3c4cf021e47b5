/*
 * Shows one image for judging and correcting, and keeps every edit in a single
 * ImageSourceController, which also serves as the window's DataContext. That controller holds the
 * rotation, paper size, red-eye point list, print count and YMCD correction values. The
 * constructor maps function keys and numpad keys to routed commands whose handlers change those
 * values. OnLoaded then places a point-plot adorner over the original photo, and clicks on the
 * photo add red-eye points to the same list that adorner draws from. The trimming, rotation and
 * grid handlers act on _editedImageView. OnClosing asks about uncommitted edits and waits on
 * unfinished correction work before it lets the window close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.Judgement.Adorners;
using PRIVARA.OrderController.SummarySheet.Properties;
namespace PRIVARA.OrderController.Judgement
{
    using InitialUpdate = Action;



    public partial class ImagingDetailWindow : Window
    {
        #region  field

        /// <summary>
        /// Caps the red-eye list for both automatic detection and manual clicks on the original
        /// photo, so both paths stop at the same total of 15 points.
        /// </summary>
        private const int _max_redeye_num = 15;
        /// <summary>
        /// Offset passed to _editedImageView.Translate by each arrow-style trimming button, in
        /// whatever units that control uses.
        /// </summary>
        private const int _shift_step     = 3;
        /// <summary>
        /// Each scale button multiplies the current zoom by 1.02 or 0.98, so repeated presses
        /// compound rather than add.
        /// </summary>
        private const double _scale_step = 0.02;   // 裁剪编辑时放大缩小步长
        private const double _rotate_step = 0.1;   // 裁剪编辑时顺时针或逆时针旋转的角度

        /// <summary>
        /// Shared by nearly every handler here; it is also the DataContext, so XAML bindings and
        /// code-behind read and write the same instance.
        /// </summary>
        private ImageSourceController _imageSourceController;

        #endregion

        #region SpecialMethod
        public ImagingDetailWindow(ImageSourceController imageSourceController)
        {
            InitializeComponent();

            // The divide button and the name label bind to the window itself, so they can see
            // ImageName, OrderID and the other window properties rather than the controller.
            this.DataContext = _imageSourceController = imageSourceController;
            btnDivide.DataContext = this;
            _imageName.DataContext = this;
            // The original photo (red-eye clicks land on it) is set here, before the fit below needs it.
            _originalImageView.Source = _imageSourceController.OriginalImage;

            // Queued on the dispatcher so it runs only after the constructor returns and the work
            // already queued has run, not while the window is still being built.
            this.Dispatcher.BeginInvoke((InitialUpdate)(() =>
            {
                _originalImageView.Magnify = -1;
            }));

            // Each entry pairs a gesture with the handler it triggers and an optional parameter.
            // The handlers cast that parameter to the exact type used here (YmcdCountIndex, bool
            // or int), so a new entry must supply the matching type.
            var shortcutItems = new List<KeyBindingElement>()
            {
                new KeyBindingElement()
                {
                    // The Ctrl+NumPad entries further down reuse the plain digit's parameter.
                    // OnPressNumkey tells them apart by reading Keyboard.Modifiers.
                    Gesture = new KeyGesture(Key.F5),
                    Parameter = YmcdView.YmcdCountIndex.Yellow,
                    Handler = OnFocusYmcdCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F6),
                    Parameter = YmcdView.YmcdCountIndex.Magenta,
                    Handler = OnFocusYmcdCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F7),
                    Parameter = YmcdView.YmcdCountIndex.Cyan,
                    Handler = OnFocusYmcdCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F8),
                    Parameter = YmcdView.YmcdCountIndex.Density,
                    Handler = OnFocusYmcdCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F2),
                    Parameter = YmcdView.YmcdCountIndex.Count,
                    Handler = OnFocusYmcdCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F9),
                    Parameter = false,
                    Handler = OnIncrement,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F10),
                    Parameter = true,
                    Handler = OnIncrement,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F4),
                    Handler = OnYmcdZero,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.F11),
                    Handler = OnCountZero,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Subtract),
                    Handler = OnDecrementCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Add),
                    Handler = OnIncrementCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Prior),
                    Parameter = true,
                    Handler = OnSkipCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Next),
                    Parameter = false,
                    Handler = OnSkipCount,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Delete),
                    Handler = OnCountClear,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad0),
                    Parameter = 0,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad0, ModifierKeys.Control),
                    Parameter = 0,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad1),
                    Parameter = 1,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad1,ModifierKeys.Control),
                    Parameter = 1,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad2),
                    Parameter = 2,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad2,ModifierKeys.Control),
                    Parameter = 2,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad3),
                    Parameter = 3,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad3,ModifierKeys.Control),
                    Parameter = 3,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad4),
                    Parameter = 4,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad4,ModifierKeys.Control),
                    Parameter = 4,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad5),
                    Parameter = 5,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad5,ModifierKeys.Control),
                    Parameter = 5,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad6),
                    Parameter = 6,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad6,ModifierKeys.Control),
                    Parameter = 6,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad7),
                    Parameter = 7,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad7,ModifierKeys.Control),
                    Parameter = 7,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad8),
                    Parameter = 8,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad8,ModifierKeys.Control),
                    Parameter = 8,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad9),
                    Parameter = 9,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.NumPad9,ModifierKeys.Control),
                    Parameter = 9,
                    Handler = OnPressNumkey,
                },
                new KeyBindingElement()
                {
                    Gesture = new KeyGesture(Key.Back),
                    Handler = OnCountSubtract,
                },
            };

            // Every shortcut gets its own RoutedCommand instance, so a binding fires only its own
            // handler even though they all share one command name.
            foreach (var item in shortcutItems)
            {
                var routedCommand = new RoutedCommand("JudgementViewCommand", typeof(JudgementView));
                this.CommandBindings.Add(new CommandBinding(routedCommand, item.Handler));

                var inputBinding = new KeyBinding(routedCommand, item.Gesture);
                // Whatever is set here arrives in the handler as
                // ExecutedRoutedEventArgs.Parameter.
                inputBinding.CommandParameter = item.Parameter;
                this.InputBindings.Add(inputBinding);
            }
        }
        #endregion

        #region Event

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ShowCount is a plain auto-property whose setter raises no change notification, so
            // the value must already be set when the window loads for _ymcd to pick it up.
            _ymcd.SetBinding(YmcdView.ShowCountProperty, new Binding(this.GetPropSym<ImagingDetailWindow, bool>(o => o.ShowCount)) { Source = this });
            // Density starts as the selected item, so numpad or F9/F10 input before any F-key
            // focus changes the density value.
            _ymcd.Selectable = true;
            _ymcd.Selected = YmcdView.YmcdCountIndex.Density;

            // 红眼坐标拾取
            var layer = _originalImageView.GetAdornerLayer();
            // The adorner is attached to the image element inside _originalImageView, so its
            // plotted points line up with the element that the click handler measures.
            var redPlot = new PlotAdorner(_originalImageView.GetImageElement());
            // Uses the same list instance that auto-detection and _originalImageView_Click fill,
            // rather than a copy.
            redPlot.PlotList = _imageSourceController.RedEyeList;
            // Gives the adorner the image size that click positions are scaled to, so stored
            // points and drawn points share one coordinate space.
            redPlot.OriginSize = new Size(_imageSourceController.OriginalImage.Width, _imageSourceController.OriginalImage.Height);
            layer.Add(redPlot);
            // The plot is hidden (Collapsed) whenever Pivo.ManualCorrect is false. That is the
            // same flag that makes _originalImageView_Click ignore clicks.
            var visibilityBinding = new Binding("ManualCorrect") { Source = _imageSourceController.Parameter.Pivo, Converter = new BooleanToVisibilityConverter() };
            redPlot.SetBinding(VisibilityProperty, (BindingBase)visibilityBinding);
        }

        #endregion

        #region Property

        public string ImageName
        {
            get;
            set;
        }

        /// <summary>
        /// Used together with OrderID to look up the paper size in ResetPaperSize and to open the
        /// order division dialog.
        /// </summary>
        public long ImageNo
        {
            get;
            set;
        }

        public long OrderID
        {
            get;
            set;
        }

        public long ParentID
        {
            get;
            set;
        }

        /// <summary>
        /// Turns the count shortcuts on. When false, most count handlers return at once, and the F2
        /// focus shortcut is ignored.
        /// </summary>
        public bool ShowCount
        {
            get;
            set;
        }

        public double AutoFitPapaerWidth
        {
            get;
            set;
        }

        #endregion

        private void OnTrimmingUp(object in_sender, RoutedEventArgs in_e)
        {
            // A negative y moves the trimmed image up by one shift step. The other three direction
            // handlers differ only in sign and axis.
            _editedImageView.Translate( 0, -_shift_step);
        }

        private void OnTrimmingLeft(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate(-_shift_step, 0);
        }

        private void OnTrimmingCenter(object in_sender, RoutedEventArgs in_e)
        {
            // Resets only the position part of the edit transform; scale and rotation are left as
            // they are.
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.PositionReset);
        }

        private void OnTrimmingRight(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate( _shift_step, 0);
        }

        private void OnTrimmingDown(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate( 0, _shift_step);
        }

        private void OnTrimmingDeflate(object in_sender, RoutedEventArgs in_e)
        {
            // Multiplies the scale by 1.02. OnTrimmingInflate below multiplies it by 0.98.
            _editedImageView.Scale(1.0 + _scale_step);
        }

        private void OnTrimmingFit(object in_sender, RoutedEventArgs in_e)
        {
            // Resets the transform to the control's fitted state.
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.FitReset);
        }

        private void OnTrimmingInflate(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Scale(1.0 - _scale_step);
        }

        private void OnRotateSmallLeft(object in_sender, RoutedEventArgs in_e)
        {
            // Nudges the fine rotation by one rotate step. This is separate from the 90-degree
            // steps kept in the controller's Rotate.
            _editedImageView.RotateAngle(-_rotate_step);
        }

        private void OnRotateSmallRight(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.RotateAngle(_rotate_step);
        }

        private void OnRotateLeft(object in_sender, RoutedEventArgs in_e)
        {   
            // Changes the controller's rotation, not the edit view. The paper size, which may
            // depend on orientation, must be refreshed before the transform is reset.
            _imageSourceController.Rotate -= 90;                        // 逆时针旋转90度
            if (_imageSourceController.AutoFitPrint != ImageSourceController.AutoFitType.None)
            {
                ResetPaperSize();   // 开启了自动缩放有效时，重新计算支持之后图像实际喷印尺寸
            }
            // Runs after ResetPaperSize so that the full reset uses the new paper dimensions.
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        private void OnRotateDefault(object in_sender, RoutedEventArgs in_e)
        {

            // A portrait original (taller than wide) gets AutoRotationAngle. A square or landscape
            // image gets 0, for example 2000x2000 gives 0.
            if (_imageSourceController.OriginalImage.Height > _imageSourceController.OriginalImage.Width)
            {
                // 满足自动旋转则旋转
                _imageSourceController.Rotate = ImageSourceController.AutoRotationAngle;
            }
            else
            {
                _imageSourceController.Rotate = 0;                      // 恢复0度旋转
            }

            if (_imageSourceController.AutoFitPrint != ImageSourceController.AutoFitType.None)
            {
                ResetPaperSize();   // 开启了自动缩放有效时，重新计算支持之后图像实际喷印尺寸
            }
            // Same order as the 90-degree handlers: refresh the paper size first, then reset every
            // transform part.
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        private void OnRotateRight(object in_sender, RoutedEventArgs in_e)
        {
            _imageSourceController.Rotate += 90;                        // 顺时针旋转90度
            if (_imageSourceController.AutoFitPrint != ImageSourceController.AutoFitType.None)
            {
                ResetPaperSize();   // 开启了自动缩放有效时，重新计算支持之后图像实际喷印尺寸
            }
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        private void OnResetFitting(object sender, RoutedEventArgs e)
        {
            // Unlike the rotation handlers, this resets the edit transform without touching Rotate
            // or the paper size.
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        /// <summary>
        /// 使用用户指定的图像旋转方式，重新计算图像实际喷印用纸大小
        /// </summary>
        private void ResetPaperSize()
        {
            // The new size depends on the order, the image number and the current Rotate, so
            // OrderID and ImageNo must be set before any rotation is used with auto-fit on.
            Size size = ImageSourceControllerUtilities.GetNewPaperSize(OrderID, ImageNo, _imageSourceController.Rotate);
            _imageSourceController.PaperSize = size;
            // The edit view is told by name that both paper properties changed, so its bindings
            // read the new PaperSize again.
            _editedImageView.OnPropertyChanged("PaperWidth");
            _editedImageView.OnPropertyChanged("PaperHeight");
        }

        private void OnAutoDetectRedEye(object in_sender, RoutedEventArgs in_e)
        {
            // Detection is capped at the same maximum as manual picking. How it merges with
            // existing points is decided by the controller.
            _imageSourceController.DetectAndSetRedEyePoint(_max_redeye_num);
        }

        

        private void OnEnlarge(Object in_sender, RoutedEventArgs in_e)
        {
            // 全屏显示窗口
            EnlargeWindow enlarge = new EnlargeWindow();
            enlarge.Owner = this;
            BitmapSource image = ImageSourceController.OriginalImage;
            // Renders at the original's longer pixel side, for example 3000 for a 3000x2000 image,
            // so the enlarged view keeps full resolution on both orientations.
            int width = Math.Max(image.PixelWidth, image.PixelHeight);
            enlarge.Image = _editedImageView.RenderImageByTransform(width);
            // Maps the orientation tag to degrees for the enlarge window. Tags other than the
            // three rotations, including an unrotated one, give 0.
            switch (_imageSourceController.Orientation)
            {
                case OrientationTag.Rotate180:
                    enlarge.Rotate = 180;
                    break;

                case OrientationTag.Rotate90:
                    enlarge.Rotate = 90;
                    break;

                case OrientationTag.Rotate270:
                    enlarge.Rotate = 270;
                    break;
                default:
                    enlarge.Rotate = 0;
                    break;
            }
            // Blocks until the enlarge window closes, so the collection below runs only after the
            // rendered image is no longer shown.
            enlarge.ShowDialog();

            // 强制GC,呼出GC线程.
            GC.Collect();
        }

        private void OnCommit(object in_sender, RoutedEventArgs in_e)
        {
            // Setting DialogResult closes a dialog window. OnClosing then skips the save prompt
            // because DialogResult is already true.
            DialogResult = true;
        }

        private void OnClosing(object in_sender, CancelEventArgs in_e)
        {
            // 窗口关闭前，如果图像编辑参数尚未提交，则提示用户确认
            if (!(DialogResult ?? false) && _imageSourceController.Dirty)
            {
                // Yes marks the edits as committed and closes with true. No closes without
                // changing DialogResult. Cancel keeps the window open.
                var result = MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_SaveCorrection, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        _imageSourceController.Dirty = false;
                        DialogResult = true;
                        break;

                    case MessageBoxResult.Cancel:
                        in_e.Cancel = true;
                        break;
                }
            }

            // Reached both after the prompt and when there was nothing to ask, unless the user
            // chose Cancel.
            if (!in_e.Cancel)
            {
                // 窗口关闭前，如果尚有图像编辑事务未完成，则等待其结束
                var result = DialogResult;      // 避免 WaitForCorrecting 方法任务未结束，图片队列还为空，引用错误空变量，导致结果丢失的问题
                // If correction work is still running, the close is cancelled here. The callback
                // later sets DialogResult to the value captured now, and setting DialogResult on a
                // window opened with ShowDialog closes it again with that result.
                if (!_imageSourceController.WaitForCorrecting(true, () => DialogResult = result))
                {
                    in_e.Cancel = true;         // 等到另外线程结束时，再重新触发自身的 Close 方法
                }
            }
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // Opens a fixed topic of the help file named in resources. The null parent means the
            // help window is not owned by this window.
            System.Windows.Forms.Help.ShowHelp(null, SummarySheet.Properties.Resources.Str_Com_HelpPath, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_10.htm");
        }

        private void OnDivide(object sender, RoutedEventArgs e)
        {
            // Opens the division dialog modally for the same controller and image. Changes it
            // makes land in the shared controller.
            var window = new OrderDivision(_imageSourceController, OrderID, ImageNo);
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// Exposes the same instance held in _imageSourceController. Handlers in this class use
        /// either path interchangeably.
        /// </summary>
        public ImageSourceController ImageSourceController
        {
            get { return _imageSourceController; }
        }

        private void OnPressNumkey(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }
            // Always an int from 0 to 9, taken from the NumPad key bindings.
            var num = (int)in_e.Parameter;

            // 判断按键类型
            if (App.Current.Controller.JudgeShortcutKey == DB.Config.JudgeShortcutKeyType.NumPad)
            {
                // 修正选中进度参数
                var offset = (int)ImageSourceController.Parameter.Step;
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    offset = 1;
                }

                // flag gives the direction passed to StepValue: -1 lowers, 1 raises, and 0 (keys 0
                // and 2) keeps the current selection with no direction.
                var flag = 0;
                // Layout: 4/5/6 raise Yellow/Magenta/Cyan, 7/8/9 lower them, and 3 and 1 raise and
                // lower Density. Each of these keys also moves the selection to that item.
                switch (num)
                {
                    case 1:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                        flag = -1;
                        break;

                    case 3:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                        flag = 1;
                        break;

                    case 4:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Yellow;
                        flag = 1;
                        break;

                    case 5:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Magenta;
                        flag = 1;
                        break;

                    case 6:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Cyan;
                        flag = 1;
                        break;

                    case 7:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Yellow;
                        flag = -1;
                        break;

                    case 8:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Magenta;
                        flag = -1;
                        break;

                    case 9:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Cyan;
                        flag = -1;
                        break;

                    case 0:
                        break;
                }
                // The property is looked up by the enum member's name. Each YmcdCountIndex used
                // here must therefore have a same-named int property on CorrectionParamYmcd, or
                // prop is null. Count (selected by F2) has none, so keys 0 and 2 then do nothing.
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                if (prop == null)
                {
                    return;
                }
                // The reflected property is read and written as int, so each matching property on
                // CorrectionParamYmcd must be an int.
                var value = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);

                // StepValue computes the new value from the current one, the offset and the
                // direction, for example Yellow with Step 5 and key 7 gives StepValue(value, 5,
                // -1).
                prop.SetValue(ImageSourceController.Parameter.Ymcd, YmcdView.StepValue(value, offset, flag), null);

            }
            else
            {
                // 修正计数项
                var oldValue = _imageSourceController.Count;
                // Appends the digit to the count as typed text would. For example, count 12 and
                // key 3 give 123, which is kept only if it does not exceed CountMax.
                var newValue = oldValue * 10 + num;

                if ((int)newValue > ImageSourceController.CountMax)
                {
                    return;
                }

                _imageSourceController.Count = (int)newValue;
            }
        }

        private void OnFocusYmcdCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // Comes from the F2 and F5–F8 bindings. Only F2 selects Count, so it alone is blocked
            // when ShowCount is false.
            var ymcd = (YmcdView.YmcdCountIndex)in_e.Parameter;
            if (!ShowCount && ymcd == YmcdView.YmcdCountIndex.Count)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            var oldSelected = _ymcd.Selected;
            _ymcd.Selected = ymcd;

            // 如果选择的项与原先选择的项是同一项且是计数项，则将计数值累加10
            if (_ymcd.Selected == oldSelected && oldSelected == YmcdView.YmcdCountIndex.Count)
            {
                if (_imageSourceController.Count == 0)
                {
                    _imageSourceController.Count = 1;
                }
                else if (_imageSourceController.Count >= ImageSourceController.CountMax)
                {
                    _imageSourceController.Count = 0;
                }
                else
                {
                    _imageSourceController.Count += 10;
                }
            }
        }

        private void OnIncrementCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            // No bounds are applied in this handler; any limit on Count comes from the controller.
            _imageSourceController.Count += 1;
        }

        private void OnDecrementCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            _imageSourceController.Count -= 1;
        }

        private void OnSkipCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            // PageUp (Prior) adds 10 and PageDown (Next) subtracts 10.
            _imageSourceController.Count += ((bool)in_e.Parameter ? 10 : -10);
        }

        private void OnIncrement(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            // F9 and F10 are not gated by ShowCount. They step the selected item by exactly 1: the
            // count when Count is selected, otherwise the YMCD property with the same name.
            if (YmcdView.YmcdCountIndex.Count == _ymcd.Selected)
            {
                _imageSourceController.Count += ((bool)in_e.Parameter ? 1 : -1);
            }
            else 
            {
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                var value = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                // Adds the raw ±1 directly, without StepValue or the configured Step that the
                // numpad path uses.
                value += ((bool)in_e.Parameter ? 1 : -1);
                prop.SetValue(ImageSourceController.Parameter.Ymcd, value, null);
            }   
        }

        private void OnYmcdZero(object in_sender, ExecutedRoutedEventArgs in_e)
        {
             // F4 resets the selected item: Count goes to 1, while a YMCD value goes to 0.
             if (YmcdView.YmcdCountIndex.Count == _ymcd.Selected)
             {
                 _imageSourceController.Count = 1;
             }
             else
             {
                 var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                 var value = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                 value = 0;
                 prop.SetValue(ImageSourceController.Parameter.Ymcd, value, null);
             }
        }

        private void OnCountZero(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            // F11 only acts on a zero count, raising it to 1. Any other count is left unchanged.
            if (_imageSourceController.Count == 0)
            {
                _imageSourceController.Count = 1;
            }
        }

        private void OnCountClear(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            if (_imageSourceController.Count != 0)
            {
                // Delete sets the count to 0 whatever its current value.
                _imageSourceController.Count = 0;
            }
        }

        private void OnCountSubtract(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                // 屏蔽不是复合视图的情形
                return;
            }

            var count = _imageSourceController.Count;
            // Backspace removes the last typed digit by integer division, for example 123 becomes
            // 12 and 5 becomes 0.
            var newValue = count / 10;
            if (newValue < 0)
            {
                // 有效数值必须大于 0
                return;
            }

            _imageSourceController.Count = newValue;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // 只留0键盘数字键
            if (e.Key < Key.D0 || e.Key > Key.D9)
            {
                return;
            }

            // The switch turns the key into its digit; D0 keeps the initial 0.
            int num = 0;
            switch (e.Key)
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

            // Appends the digit to the count in the same way as the non-NumPad branch of
            // OnPressNumkey. Unlike that handler, this one does not check ShowCount or the
            // shortcut mode.
            var oldValue = _imageSourceController.Count;
            var newValue = oldValue * 10 + num;
            if (newValue > ImageSourceController.CountMax)
            {
                return;
            }
            _imageSourceController.Count = newValue;
        }

        private void _originalImageView_Click(object sender, RoutedEventArgs e)
        {
            // 手动拾取标记为假，不需处理
            if (!_imageSourceController.Parameter.Pivo.ManualCorrect)
            {
                return;
            }

            // 追加的红眼点大于最大标记个数，不需处理
            if (_imageSourceController.RedEyeList.Count >= _max_redeye_num)
            {
                return;
            }

            // The click event from _originalImageView is expected to be a CustomMouseEventArgs,
            // whose OriginalPoint is in the rendered element's coordinates.
            var eventArgs = (CustomMouseEventArgs)e;
            var point = eventArgs.OriginalPoint;            // 红眼位置
            var canvas = _originalImageView.GetImageElement();

            var drawPoint = new Point();                    // 换算到图像上
            // Scales the click from rendered size to image size and truncates it. For example, a
            // click at (100, 50) on a 400x300 render of a 1600x1200 image becomes (400, 200).
            drawPoint.X = (int)(point.X / canvas.RenderSize.Width * _imageSourceController.OriginalImage.Width);
            drawPoint.Y = (int)(point.Y / canvas.RenderSize.Height * _imageSourceController.OriginalImage.Height);

            // The point goes into the shared RedEyeList, the same list the PlotAdorner was given
            // in OnLoaded.
            _imageSourceController.RedEyeList.Add(drawPoint);
        }

        private void cmbGridType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every grid adorns PaperArea of the edit view, so it lines up with the printed region
            // rather than the whole image.
            var paper = _editedImageView.PaperArea;
            GridAdorner grid = null;
            // Only the first newly selected item is read, and it must be a Guidelines value.
            switch ((Guidelines)e.AddedItems[0])
            {
                case Guidelines.IntervalGrid:
                    grid = new IntervalGridAdorner(paper);
                    break;

                case Guidelines.EquallyGrid:
                    grid = new EquallyGridAdorner(paper);
                    break;

                case Guidelines.GoldenRatioGrid:
                    grid = new GoldenRatioGridAdorner(paper);
                    break;

                case Guidelines.GoldenSectionGrid:
                    grid = new GoldenSectionGridAdorner(paper)
                    {
                        SubGridPen = new Pen(Brushes.Gray, 0.5),
                        DotSize = 3,
                        DotPen = new Pen(Brushes.Black, 1),
                    };
                    break;

                case Guidelines.RulerGrid:
                    grid = new RulerGridAdorner(paper)
                    {
                        DivisionStep = 70,                          // 每70mm一个大格
                        SubGridPen = new Pen(Brushes.Gray, 0.5)
                        {
                            DashStyle = DashStyles.DashDot
                        },
                    };
                    // The ruler reads its paper dimensions from the controller's RenderingSize
                    // through MicroMmToMmConverter. The bindings keep the ruler in step when
                    // RenderingSize changes.
                    grid.SetBinding(RulerGridAdorner.PaperWidthProperty, new Binding("RenderingSize.Width") { Source = ImageSourceController, Converter = new MicroMmToMmConverter() });
                    grid.SetBinding(RulerGridAdorner.PaperHeightProperty, new Binding("RenderingSize.Height") { Source = ImageSourceController, Converter = new MicroMmToMmConverter() });
                    break;

                // Leaves grid null, so SetGridAdorner only removes the current grid.
                case Guidelines.None:
                    break;
            }

            if (grid != null)
            {
                var pen = new Pen(Brushes.Gray, 1)
                {
                    DashStyle = DashStyles.DashDot
                };
                grid.GridPen = pen;
                // The grid must not catch mouse input, so drags and clicks still reach the paper
                // area underneath.
                grid.IsHitTestVisible = false;
            }

            // Called for every selection, including None, so the previous grid is always removed
            // first.
            SetGridAdorner(paper, grid);
        }

        /// <summary>
        /// 添加裁剪Grid的装饰
        /// </summary>
        /// <param name="element"></param>
        /// <param name="newGrid"></param>
        private void SetGridAdorner(UIElement element, GridAdorner newGrid)
        {
            // The paper area or its adorner layer may not exist yet. In that case nothing is
            // removed or added.
            if (element == null)
            {
                return;
            }

            // 取容器表面， 并放置上表面
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer == null)
            {
                return;
            }

            var adorners = adornerLayer.GetAdorners(element);

            // 删除旧的装饰
            if (adorners != null)
            {
                // Only the first adorner on the element is removed, so this method expects the
                // paper area to carry at most the one grid it added earlier.
                var removeAdorner = adorners[0]; // 目前只可能有一个装饰，最早添加的GridAdorner
                adornerLayer.Remove(removeAdorner);
            }

            // A null grid means the call just clears the previous one.
            if (newGrid == null)
            {
                return;
            }

            //添加新的格线表格装饰
            adornerLayer.Add(newGrid);
        }

        /// <summary>
        /// 双击参数名称，将对应参数值清零
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only on a double-click; single clicks on a label are ignored.
            if (e.ClickCount != 2)
            {
                return;
            }

            var textBlock = sender as TextBlock;

            // The label's text is compared with the localized resource strings, so the displayed
            // text must match a resource exactly. A label that matches none of them does nothing.
            if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_Sharpness)
            {
                // Setting the slider's Value resets the parameter through the slider's own
                // binding; this handler does not touch the controller directly.
                slidSharpness.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_Brightness)
            {
                slidBrightness.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_Contrast)
            {
                slidContrast.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_Saturation)
            {
                slidSaturation.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_DenoisingValue)
            {
                slidNoiseLevel.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_SkinTreatmentValue)
            {
                slidFleshLevel.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_SceneValue)
            {
                slidSceneLevel.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_SmallFace)
            {
                slidSmallface.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_Skin)
            {
                slidWhitening.Value = 0;
            }
            else if (textBlock.Text == SummarySheet.Properties.Resources.Str_Com_APF_Slim)
            {
                slidSlim.Value = 0;
            }
        }
    }
}
