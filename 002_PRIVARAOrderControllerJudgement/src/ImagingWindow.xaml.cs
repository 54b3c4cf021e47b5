/*
 * Runs a modal correction dialog for one image, with every edit going to the ImageSourceController
 * passed into the constructor. That controller serves as the window's DataContext and holds the
 * rotation, paper size, red-eye points, YMCD correction values, print count and dirty flag. The
 * constructor turns a table of keyboard shortcuts into routed commands, whose handlers change the
 * count or the selected YMCD field. OnLoaded adds the red-eye overlay to the original image.
 * Toolbar handlers move, scale and rotate the edited view or add a guide grid. OnClosing asks
 * whether to save unsaved edits and waits for the controller's correction work to finish before
 * the window may close.
 */
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.Judgement.Adorners;
using PRIVARA.OrderController.SummarySheet.Properties;
using PRIVARA.OrderController.Imaging;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using KeyConfig = PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController.Judgement
{
    public partial class ImagingWindow : Window
    {
        #region const value
        /// <summary>
        /// Upper limit on red-eye points, used for both automatic detection and manual clicks on
        /// the original image.
        /// </summary>
        const int _max_redeye_num = 15;

        /// <summary>
        /// Distance passed to Translate for each click of the trimming arrow buttons.
        /// </summary>
        const int _shift_step = 3;

        /// <summary>
        /// Scale factor offset for the trimming scale buttons: each click passes 1.02 or 0.98 to
        /// Scale.
        /// </summary>
        const double _scale_step = 0.02;

        /// <summary>
        /// Angle passed to RotateAngle for each fine rotation click, in addition to the 90-step
        /// rotations kept by the controller.
        /// </summary>
        const double _rotate_step = 0.1;
        #endregion

        #region Global Variable
        /// <summary>
        /// Shared state for the whole dialog: the bindings, the red-eye overlay, the count and YMCD
        /// handlers and the closing logic all read and write this one instance.
        /// </summary>
        private ImageSourceController _imageSourceController;
        #endregion

        #region Constractor
        public ImagingWindow(ImageSourceController imageSourceController)
        {
            InitializeComponent();

            _imageSourceController = imageSourceController;
            
            // Bindings in the XAML resolve against the controller, except for the two elements
            // below, which bind to this window's own properties.
            DataContext = _imageSourceController;

            btnDivide.DataContext = this;

            _imageName.DataContext = this;
            // The original photo (red-eye clicks land on it) is set here, before the fit below needs it.
            _originalImageView.Source = _imageSourceController.OriginalImage;
            // Queued on the dispatcher so it runs after the constructor returns and the view has
            // been built, not during construction.
            Dispatcher.BeginInvoke(new InitialUpdate(() =>
            {
                _originalImageView.Magnify = -1;
            }));

            // Several gestures share one handler and differ only by Parameter. NumPad digits are
            // registered both with and without Ctrl so Ctrl+digit reaches OnPressNumkey, which
            // checks for Ctrl to force a step of 1.
            var shortcuts = new List<KeyBindingElement>
            {
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.F5),
                    Parameter = YmcdView.YmcdCountIndex.Yellow,
                    Handler = OnFocusYmcdCount
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.F6),
                    Parameter = YmcdView.YmcdCountIndex.Magenta,
                    Handler = OnFocusYmcdCount
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.F7),
                    Parameter = YmcdView.YmcdCountIndex.Cyan,
                    Handler = OnFocusYmcdCount
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.F8),
                    Parameter = YmcdView.YmcdCountIndex.Density,
                    Handler = OnFocusYmcdCount
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.F2),
                    Parameter = YmcdView.YmcdCountIndex.Count,
                    Handler = OnFocusYmcdCount
                },
                new KeyBindingElement // shortcut: decrement
                {
                    Gesture = new KeyGesture(Key.F9),
                    Parameter = false,
                    Handler = OnIncrement
                },
                new KeyBindingElement // shortcut: increment
                {
                    Gesture = new KeyGesture(Key.F10),
                    Parameter = true,
                    Handler = OnIncrement
                },
                new KeyBindingElement // shortcut: zero
                {
                    Gesture = new KeyGesture(Key.F4),
                    Parameter = null,
                    Handler = OnYmcdZero
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.F11),
                    Parameter = null,
                    Handler = OnCountZero
                },
                new KeyBindingElement // shortcut: decrement count
                {
                    Gesture = new KeyGesture(Key.Subtract),
                    Parameter = null,
                    Handler = OnDecrementCount
                },
                new KeyBindingElement // shortcut: increment count
                {
                    Gesture = new KeyGesture(Key.Add),
                    Parameter = null,
                    Handler = OnIncrementCount
                },
                new KeyBindingElement // shortcut: skip up count
                {
                    Gesture = new KeyGesture(Key.PageUp),
                    Parameter = true,
                    Handler = OnSkipCount
                },
                new KeyBindingElement  // shortcut: skip down count
                {
                    Gesture = new KeyGesture(Key.PageDown),
                    Parameter = false,
                    Handler = OnSkipCount
                },
                new KeyBindingElement // shortcut: clear count
                {
                    Gesture = new KeyGesture(Key.Delete),
                    Parameter = null,
                    Handler = OnCountClear
                },
                new KeyBindingElement // shortcut: numkey
                {
                    Gesture = new KeyGesture(Key.NumPad0),
                    Parameter = 0,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.NumPad0,ModifierKeys.Control),
                    Parameter = 0,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey1
                {
                    Gesture = new KeyGesture(Key.NumPad1),
                    Parameter = 1,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement 
                {
                    Gesture = new KeyGesture(Key.NumPad1,ModifierKeys.Control),
                    Parameter = 1,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey2
                {
                    Gesture = new KeyGesture(Key.NumPad2),
                    Parameter = 2,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement 
                {
                    Gesture = new KeyGesture(Key.NumPad2,ModifierKeys.Control),
                    Parameter = 2,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey3
                {
                    Gesture = new KeyGesture(Key.NumPad3),
                    Parameter = 3,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.NumPad3,ModifierKeys.Control),
                    Parameter = 3,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey4
                {
                    Gesture = new KeyGesture(Key.NumPad4),
                    Parameter = 4,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement 
                {
                    Gesture = new KeyGesture(Key.NumPad4,ModifierKeys.Control),
                    Parameter = 4,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey5
                {
                    Gesture = new KeyGesture(Key.NumPad5),
                    Parameter = 5,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.NumPad5,ModifierKeys.Control),
                    Parameter = 5,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey6
                {
                    Gesture = new KeyGesture(Key.NumPad6),
                    Parameter = 6,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement 
                {
                    Gesture = new KeyGesture(Key.NumPad6,ModifierKeys.Control),
                    Parameter = 6,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey7
                {
                    Gesture = new KeyGesture(Key.NumPad7),
                    Parameter = 7,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.NumPad7,ModifierKeys.Control),
                    Parameter = 7,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey8
                {
                    Gesture = new KeyGesture(Key.NumPad8),
                    Parameter = 8,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement 
                {
                    Gesture = new KeyGesture(Key.NumPad8,ModifierKeys.Control),
                    Parameter = 8,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: numkey9
                {
                    Gesture = new KeyGesture(Key.NumPad9),
                    Parameter = 9,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement
                {
                    Gesture = new KeyGesture(Key.NumPad9,ModifierKeys.Control),
                    Parameter = 9,
                    Handler = OnPressNumkey
                },
                new KeyBindingElement // shortcut: subtract
                {
                    Gesture = new KeyGesture(Key.Back),
                    Parameter = null,
                    Handler = OnCountSubtract
                }
            };
            // Each entry gets its own RoutedCommand, so a gesture runs only its own handler, and
            // its Parameter reaches that handler as ExecutedRoutedEventArgs.Parameter.
            foreach (var element in shortcuts)
            {
                var command = new RoutedCommand("JudgementViewCommand", typeof(JudgementView));
                CommandBindings.Add(new CommandBinding(command, element.Handler));
                var binding = new KeyBinding(command, element.Gesture);
                binding.CommandParameter = element.Parameter;
                InputBindings.Add(binding);
            }
        }
        #endregion

        #region PropertyChanged
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ShowCount is a plain auto-property with no change notification, so this binding
            // picks up the value it has when the window loads.
            _ymcd.SetBinding(YmcdView.ShowCountProperty, new Binding(this.GetPropSym(o => o.ShowCount)) { Source = this });
            _ymcd.Selectable = true;
            // Density starts out selected, so F9, F10 and F4 act on D until an F key picks another
            // field.
            _ymcd.Selected = YmcdView.YmcdCountIndex.Density;

            // The overlay is attached to the image element inside the original view, so plotted
            // points follow that element's rendered size.
            var adornmentLayer = _originalImageView.GetAdornerLayer();
            var redeyeAdorner = new PlotAdorner(_originalImageView.GetImageElement());
            // The overlay shares the controller's RedEyeList, so points added by auto-detection or
            // by clicks appear in it. OriginSize gives the pixel space the stored points are
            // measured in.
            redeyeAdorner.PlotList = _imageSourceController.RedEyeList;
            redeyeAdorner.OriginSize = new Size(_imageSourceController.OriginalImage.Width, _imageSourceController.OriginalImage.Height);
            adornmentLayer.Add(redeyeAdorner);

            // The overlay is shown only while Pivo.ManualCorrect is true, which is the same flag
            // that enables click-to-add in _originalImageView_Click.
            var visibilityBinding = new Binding("ManualCorrect")
            {
                Source = _imageSourceController.Parameter.Pivo,
                Converter = new BooleanToVisibilityConverter()
            };
            redeyeAdorner.SetBinding(UIElement.VisibilityProperty, visibilityBinding);
        }
        #endregion

        /// <summary>
        /// Shown in _imageName, whose DataContext is this window.
        /// </summary>
        public string ImageName
        {
            get;
            set;
        }

        /// <summary>
        /// Used with OrderID by ResetPaperSize and OnDivide, so the caller must set both before the
        /// dialog is used.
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
        /// Turns on the count shortcuts. Most count handlers return at once while it is false, and
        /// F2 cannot select Count.
        /// </summary>
        public bool ShowCount
        {
            get;
            set;
        }

        public double AutoFitPapaerWidth//自动缩放的纸张宽度
        {
            get;
            set;
        }

        #region Event
        #region Trimming Event
        private void OnTrimmingUp(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate(0, -_shift_step);
        }

        private void OnTrimmingLeft(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate(-_shift_step, 0);
        }

        private void OnTrimmingCenter(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.PositionReset);
        }

        private void OnTrimmingRight(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate(_shift_step, 0);
        }

        private void OnTrimmingDown(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Translate(0, _shift_step);
        }

        private void OnTrimmingDeflate(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Scale(1.0 + _scale_step);
        }

        private void OnTrimmingFit(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.FitReset);
        }

        private void OnTrimmingInflate(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.Scale(1.0 - _scale_step);
        }


        private void OnRotateSmallLeft(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.RotateAngle(-_rotate_step);
        }

        private void OnRotateSmallRight(object in_sender, RoutedEventArgs in_e)
        {
            _editedImageView.RotateAngle(_rotate_step);
        }

        /// <summary>
        /// Changes the rotation by 90 steps. The paper size is recomputed for the new rotation
        /// before the transform is reset, so that the fit uses the new paper shape.
        /// </summary>
        private void OnRotateLeft(object in_sender, RoutedEventArgs in_e)
        {
            _imageSourceController.Rotate -= 90;
            if (_imageSourceController.AutoFitPrint != ImageSourceController.AutoFitType.None)
            {
                ResetPaperSize();
            }
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        /// <summary>
        /// Portrait originals (height greater than width) get the controller's AutoRotationAngle.
        /// Landscape and square ones get 0.
        /// </summary>
        private void OnRotateDefault(object in_sender, RoutedEventArgs in_e)
        {
            if (_imageSourceController.OriginalImage.Height > _imageSourceController.OriginalImage.Width)
            {
                _imageSourceController.Rotate = ImageSourceController.AutoRotationAngle;
            }
            else
            {
                _imageSourceController.Rotate = 0;
            }
            if (_imageSourceController.AutoFitPrint != ImageSourceController.AutoFitType.None)
            {
                ResetPaperSize();
            }
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        private void OnRotateRight(object in_sender, RoutedEventArgs in_e)
        {
            _imageSourceController.Rotate += 90;
            if (_imageSourceController.AutoFitPrint != ImageSourceController.AutoFitType.None)
            {
                ResetPaperSize();
            }
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }

        /// <summary>
        /// Resets every transform parameter without touching rotation or paper size.
        /// </summary>
        private void OnResetFitting(object sender, RoutedEventArgs e)
        {
            _editedImageView.InitTransform(ImageEditControl.ResetParameterOptions.All);
        }
        
        /// <summary>
        /// Gets the paper size for this order, image and current rotation. It then raises
        /// PropertyChanged for PaperWidth and PaperHeight on the edited view so its bindings read
        /// the new size.
        /// </summary>
        private void ResetPaperSize()
        {
            Size newSize = ImageSourceControllerUtilities.GetNewPaperSize(OrderID, ImageNo, _imageSourceController.Rotate);
            _imageSourceController.PaperSize = newSize;
            _editedImageView.OnPropertyChanged("PaperWidth");
            _editedImageView.OnPropertyChanged("PaperHeight");
        }
        #endregion

        /// <summary>
        /// Detection is capped at the same number of points as manual clicks.
        /// </summary>
        private void OnAutoDetectRedEye(object in_sender, RoutedEventArgs in_e)
        {
            _imageSourceController.DetectAndSetRedEyePoint(_max_redeye_num);
        }

        /// <summary>
        /// Opens a modal preview of the edited image.
        /// </summary>
        private void OnEnlarge(object in_sender, RoutedEventArgs in_e)
        {
            var window = new EnlargeWindow();
            window.Owner = this;

            var image = ImageSourceController.OriginalImage;
            // The edited result is rendered with its longest side equal to the original's longest
            // pixel side: a 4000x3000 original gives 4000.
            int maxSide = Math.Max(image.PixelWidth, image.PixelHeight);
            window.Image = _editedImageView.RenderImageByTransform(maxSide);

            // Orientation 3, 6 and 8 map to 180, 90 and 270 degrees. Any other value leaves the
            // preview unrotated.
            switch (_imageSourceController.Orientation)
            {
                case 3:
                    window.Rotate = 180;
                    break;
                case 6:
                    window.Rotate = 90;
                    break;
                case 8:
                    window.Rotate = 270;
                    break;
                default:
                    window.Rotate = 0;
                    break;
            }

            window.ShowDialog();
            // A full collection is forced after the modal preview closes and its rendered image is
            // no longer referenced here.
            GC.Collect();
        }

        private void OnCommit(object in_sender, RoutedEventArgs in_e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it. OnClosing then
            // sees true and skips the save prompt.
            DialogResult = true;
        }

        /// <summary>
        /// Closing without committing while the controller is dirty asks Yes/No/Cancel. Yes clears
        /// Dirty and reports true, No keeps the current result, and Cancel stops the close.
        /// </summary>
        private void OnClosing(object in_sender, CancelEventArgs in_e)
        {
            if (DialogResult != true && _imageSourceController.Dirty)
            {
                var saveChanged = System.Windows.MessageBox.Show( SummarySheet.Properties.Resources.Str_Msg_SaveCorrection,
                    SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                switch(saveChanged)
                {
                    case MessageBoxResult.Yes:
                        _imageSourceController.Dirty = false;
                        DialogResult = true;    
                        break;
                    case MessageBoxResult.Cancel:
                        in_e.Cancel = true;
                        return;
                }

            }

            // Skipped when Cancel was chosen, since that path has already returned.
            if (!in_e.Cancel)
            {
                // The result is captured before the wait because the callback sets DialogResult
                // back to this value.
                var result = DialogResult;
                var isFinished = _imageSourceController.WaitForCorrecting(true, () => { DialogResult = result; });
                // If the controller's correction work has not finished, the close is cancelled and
                // the window stays open.
                if (!isFinished)
                {
                    in_e.Cancel = true;
                }
            }
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // The help file path comes from resources. The topic path is fixed to this dialog's
            // page.
            System.Windows.Forms.Help.ShowHelp(null, SummarySheet.Properties.Resources.Str_Com_HelpPath, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_10.htm");
        }

        public ImageSourceController ImageSourceController
        {
            get 
            { 
                return _imageSourceController; 
            }
        }

        /// <summary>
        /// Opens the OrderDivision dialog modally for this order and image, using the same
        /// controller.
        /// </summary>
        private void OnDivide(object sender, RoutedEventArgs e)
        {
            var parent = new OrderDivision(_imageSourceController, OrderID, ImageNo);
            parent.Owner = this;
            parent.ShowDialog();
        }
        #endregion

        #region 快捷键处理函数
        /// <summary>
        /// Gated by ShowCount in both modes, so the NumPad YMCD adjustments are also off while
        /// counts are hidden.
        /// </summary>
        private void OnPressNumkey(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            var key = (int)in_e.Parameter;
            // In NumPad mode the digits adjust YMCD: 7, 8 and 9 lower Y, M and C, 4, 5 and 6 raise
            // them, and 1 and 3 lower and raise D. The step is Parameter.Step, or 1 while Ctrl is
            // held.
            if (App.Current.Controller.JudgeShortcutKey == KeyConfig.JudgeShortcutKeyType.NumPad)
            {
                var stepDefault = (int)ImageSourceController.Parameter.Step;
                if (Keyboard.Modifiers == ModifierKeys.Control) stepDefault = 1;
                var multiplier = 0;
                switch (key)
                {
                    case 1:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                        multiplier = -1;
                        break;
                    case 3:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Density;
                        multiplier = +1;
                        break;
                    case 4:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Yellow;
                        multiplier = +1;
                        break;
                    case 5:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Magenta;
                        multiplier = +1;
                        break;
                    case 6:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Cyan;
                        multiplier = +1;
                        break;
                    case 7:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Yellow;
                        multiplier = -1;
                        break;
                    case 8:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Magenta;
                        multiplier = -1;
                        break;
                    case 9:
                        _ymcd.Selected = YmcdView.YmcdCountIndex.Cyan;
                        multiplier = -1;
                        break;
                    default:
                        break;
                }

                // The property is looked up by name from the selected enum member, so the names Y,
                // M, C and D in YmcdCountIndex must stay identical to the int properties of
                // CorrectionParamYmcd. Count (selected by F2) has no property, so keys 0 and 2
                // then do nothing.
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                if (prop == null)
                {
                    return;
                }
                var current = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                prop.SetValue(ImageSourceController.Parameter.Ymcd, YmcdView.StepValue(current, stepDefault, multiplier), null);
                return;
            }
            // In the other mode the digit is appended to the count. For example, a count of 12 and
            // key 3 gives 123, and the key is ignored if the result would exceed CountMax.
            var num = _imageSourceController.Count;
            var next = num * 10 + key;
            if (next > ImageSourceController.CountMax)
            {
                return;
            }
            _imageSourceController.Count = next;
        }

        /// <summary>
        /// F5 to F8 select Y, M, C or D, and F2 selects Count unless ShowCount is false.
        /// </summary>
        private void OnFocusYmcdCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            var selected = (YmcdView.YmcdCountIndex)in_e.Parameter;
            if (!ShowCount && selected == YmcdView.YmcdCountIndex.Count)
            {
                return;
            }
            var last = _ymcd.Selected;
            _ymcd.Selected = selected;
            // Pressing F2 again while Count is selected cycles the count: 0 goes to 1, then 11, 21
            // and so on up by 10, and any value at or above CountMax goes back to 0.
            if (_ymcd.Selected == last && last == YmcdView.YmcdCountIndex.Count)
            {
                // If press F2 continuously.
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

        /// <summary>
        /// Adds one to the count and leaves range checks to the controller.
        /// </summary>
        private void OnIncrementCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            _imageSourceController.Count += 1;
        }

        private void OnDecrementCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            _imageSourceController.Count -= 1;
        }

        /// <summary>
        /// PageUp adds 10 and PageDown subtracts 10. Range checks are left to the controller.
        /// </summary>
        private void OnSkipCount(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            _imageSourceController.Count += (bool)in_e.Parameter ? 10 : -10;
        }

        /// <summary>
        /// F9 and F10 are not gated by ShowCount. With Count selected they change the count by one.
        /// Otherwise they change the selected YMCD property by exactly 1, without
        /// YmcdView.StepValue. The property is found by the enum name, so that name must match a
        /// CorrectionParamYmcd property.
        /// </summary>
        private void OnIncrement(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (YmcdView.YmcdCountIndex.Count == _ymcd.Selected)
            {
                _imageSourceController.Count += (bool)in_e.Parameter ? 1 : -1;
            }
            else
            {
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                var origin = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                origin = origin + ((bool)in_e.Parameter ? 1 : -1);
                prop.SetValue(ImageSourceController.Parameter.Ymcd, origin, null);
            }
        }

        /// <summary>
        /// F4 sets the count to 1, not 0, when Count is selected. Otherwise it zeroes the selected
        /// YMCD property, found by name as in OnIncrement.
        /// </summary>
        private void OnYmcdZero(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (YmcdView.YmcdCountIndex.Count == _ymcd.Selected)
            {
                _imageSourceController.Count = 1;
            }
            else
            {
                var prop = typeof(CorrectionParamYmcd).GetProperty(_ymcd.Selected.ToString());
                var origin = (int)prop.GetValue(ImageSourceController.Parameter.Ymcd, null);
                origin = 0;
                prop.SetValue(ImageSourceController.Parameter.Ymcd, origin, null);
            }
        }

        /// <summary>
        /// F11 raises a count of 0 to 1 and leaves any other count as it is.
        /// </summary>
        private void OnCountZero(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            if (_imageSourceController.Count == 0)
            {
                _imageSourceController.Count = 1;
            }
        }

        /// <summary>
        /// Delete sets the count to 0.
        /// </summary>
        private void OnCountClear(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            if (_imageSourceController.Count != 0)
            {
                _imageSourceController.Count = 0;
            }
        }

        /// <summary>
        /// Backspace drops the last decimal digit: 123 becomes 12, then 1, then 0. A negative count
        /// is left as it is.
        /// </summary>
        private void OnCountSubtract(object in_sender, ExecutedRoutedEventArgs in_e)
        {
            if (!ShowCount)
            {
                return;
            }
            int number = _imageSourceController.Count;
            number /= 10;
            if (number < 0)
            {
                return;
            }
            _imageSourceController.Count = number;
        }

        /// <summary>
        /// Handles the digit keys on the top row, which are not in the shortcut table. They are
        /// appended to the count whatever ShowCount or the shortcut mode is.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // D0 to D9 are consecutive Key values, so one range test rejects every other key.
            if (e.Key < Key.D0 || e.Key > Key.D9)
            {
                return;
            }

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

            // Same append rule as the count branch of OnPressNumkey: a count of 4 and key 7 gives
            // 47, unless that exceeds CountMax.
            int value = _imageSourceController.Count;
            int next = value * 10 + num;
            if (next > ImageSourceController.CountMax)
            {
                return;
            }
            _imageSourceController.Count = next;
        }
        #endregion

        /// <summary>
        /// Adds a manual red-eye point only when manual correction is on and fewer than 15 points
        /// exist.
        /// </summary>
        private void _originalImageView_Click(object sender, RoutedEventArgs e)
        {
            if (!_imageSourceController.Parameter.Pivo.ManualCorrect)
            {
                return;
            }
            if (_imageSourceController.RedEyeList.Count >= _max_redeye_num)
            {
                return;
            }
            // The event is cast to CustomMouseEventArgs, so this handler relies on the view
            // raising Click with that type.
            var eventArgs = e as CustomMouseEventArgs;
            Point pos = eventArgs.OriginalPoint;
            var imageElement = _originalImageView.GetImageElement();
            Point point = new Point();
            // The click position in the rendered element is scaled to original pixels and
            // truncated. For example, an element 400 wide showing a 4000-wide original turns a
            // click at X 100 into 1000.
            point.X = (int)((pos.X / imageElement.RenderSize.Width) * _imageSourceController.OriginalImage.Width);
            point.Y = (int)((pos.Y / imageElement.RenderSize.Height) * _imageSourceController.OriginalImage.Height);

            _imageSourceController.RedEyeList.Add(point);
        }

        /// <summary>
        /// Builds the guide grid chosen in the combo box over the edited view's paper area.
        /// Choosing None leaves adorner null, so SetGridAdorner only removes the old grid.
        /// </summary>
        private void cmbGridType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var paperArea = _editedImageView.PaperArea;
            GridAdorner adorner = null;
            Guidelines selectedType = (Guidelines)e.AddedItems[0];
            switch (selectedType)
            {
                case Guidelines.IntervalGrid:
                    adorner = new IntervalGridAdorner(paperArea);
                    break;
                case Guidelines.EquallyGrid:
                    adorner = new EquallyGridAdorner(paperArea);
                    break;
                case Guidelines.GoldenRatioGrid:
                    adorner = new GoldenRatioGridAdorner(paperArea);
                    break;
                case Guidelines.GoldenSectionGrid:
                    adorner = new GoldenSectionGridAdorner(paperArea)
                        {
                            SubGridPen = new Pen(Brushes.Gray, 0.5),
                            DotSize = 3,
                            DotPen = new Pen(Brushes.Black, 1)
                        };
                    break;
                case Guidelines.RulerGrid:
                    adorner = new RulerGridAdorner(paperArea)
                    {
                        DivisionStep = 70,
                        SubGridPen = new Pen(Brushes.Gray, 0.5) { DashStyle = DashStyles.DashDot }
                    };
                    // The ruler's paper width and height follow the controller's RenderingSize,
                    // passed through MicroMmToMmConverter.
                    adorner.SetBinding(RulerGridAdorner.PaperWidthProperty,
                        new Binding("RenderingSize.Width") { Source = ImageSourceController, Converter = new MicroMmToMmConverter() });
                    adorner.SetBinding(RulerGridAdorner.PaperHeightProperty,
                        new Binding("RenderingSize.Height") { Source = ImageSourceController, Converter = new MicroMmToMmConverter() });
                
                    break;
                case Guidelines.None:
                    
                    break;
                default:
                    break;
            }
            if (adorner != null)
            {
                var pen = new Pen(Brushes.Gray, 1) { DashStyle = DashStyles.DashDot };
                adorner.GridPen = pen;
                // All grids share one dashed pen. They are excluded from hit testing so clicks
                // pass through to the paper area beneath.
                adorner.IsHitTestVisible = false;
            }
            SetGridAdorner(paperArea, adorner);
        }

        /// <summary>
        /// Removes the current adorner from the element before adding the new one, so that only one
        /// grid is shown at a time.
        /// </summary>
        private void SetGridAdorner(UIElement element, GridAdorner newGrid)
        {
            if (element == null)
            {
                return;
            }
            var layer = AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
            {
                return;
            }
            var adorners = layer.GetAdorners(element);
            if (adorners != null)
            {
                // Only the first adorner is removed, so the paper area is expected to carry no
                // adorner other than the grid.
                var adorner = adorners[0];
                layer.Remove(adorner);
            }

            if (newGrid == null)
            {
                return;
            }

            layer.Add(newGrid);
        }

        /// <summary>
        /// Parameterless delegate type for the deferred call queued in the constructor.
        /// </summary>
        private delegate void InitialUpdate();

        /// <summary>
        /// A double click on a slider's label resets that slider to 0. Labels are matched by their
        /// text against the localized resource strings, so a label's text must equal its resource
        /// string.
        /// </summary>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2) return;

            var block = sender as TextBlock;
            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_Sharpness)
            {
                slidSharpness.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_Brightness)
            {
                slidBrightness.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_Contrast)
            {
                slidContrast.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_Saturation)
            {
                slidSaturation.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_DenoisingValue)
            {
                slidNoiseLevel.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_SkinTreatmentValue)
            {
                slidFleshLevel.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_SceneValue)
            {
                slidSceneLevel.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_SmallFace)
            {
                slidSmallface.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_Skin)
            {
                slidWhitening.Value = 0;
                return;
            }

            if (block.Text == SummarySheet.Properties.Resources.Str_Com_APF_Slim)
            {
                slidSlim.Value = 0;
                return;
            }
        }
    }
}
