/*
 * Wraps a native Apf parameter struct through a pointer supplied by its creator, giving each field
 * a property that clamps the requested value into a fixed range, writes it through the pointer and
 * raises PropertyChanged. Each clamped property has Min and Max companions that return the same
 * bounds its setter enforces. The object listens to its own notices, so a change to Correct or
 * Scene, or an all-properties notice, also raises SceneLevelEnabled, which is derived from those
 * two fields. NeedsSampling is derived as well but is never announced. Nothing here frees the
 * struct, so its memory must outlive this object.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 補正パラメータApf情報
    /// </summary>
    public class CorrectionParamApf : INotifyPropertyChanged
    {
        /// <summary>
        /// Points into native memory that this class never frees; every getter and setter
        /// dereferences it, so it must stay valid for this object's whole lifetime.
        /// </summary>
        unsafe internal sApf* _apf;

        /// <summary>
        /// The pointer is stored as given, with no null check, and is first dereferenced by the
        /// first property access.
        /// </summary>
        unsafe internal CorrectionParamApf(sApf* in_apf)
        {
            _apf = in_apf;


            try
            {
                // Because this handler is added before any outside one, a Correct or Scene notice
                // reaches OnParamChanged first, so outside listeners receive SceneLevelEnabled
                // before the notice that caused it.
                this.PropertyChanged += OnParamChanged;

            }
            catch(Exception e)
            {

            }

        }

        #region プロパティ

        /// <summary>
        /// 補正モード
        /// </summary>
        unsafe public bool Correct
        {
            get
            {
                // Any nonzero native byte reads as true, not only 1.
                return (0 != _apf->correct);
            }
            set
            {

                // True is written as 1 and false as 0; for example, if the native byte holds 2,
                // Correct reads true, yet setting true still writes 1 and raises Correct because 2
                // differs from 1.
                byte uppervalue = (value == true) ? (byte)1 : (byte)0;

                if (_apf->correct != uppervalue)
                {
                    if (((uint)uppervalue <= 1))
                    {
                        _apf->correct = uppervalue;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofCorrect));
                    }
                    else
                    {
                        _apf->correct = 1;
                        this.raise_PropertyChanged(this,new PropertyChangedEventArgs(nameofCorrect) );
                    }

                }
            }
        }

        /// <summary>
        /// 補正モード範囲(最小)
        /// </summary>
        public bool CorrectMin
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 補正モード範囲(最大)
        /// </summary>
        public bool CorrectMax
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// シーン指定
        /// </summary>
        unsafe public ApfScene Scene
        {
            get
            {
                // Casts the raw int without clamping, so an out-of-range native value comes back
                // as an undefined enum value.
                return (ApfScene)_apf->scene;
            }
            set
            {
                // The check uses the unclamped request, so asking for a value past Filmphoto while
                // Filmphoto is stored rewrites Filmphoto and raises Scene again.
                if (_apf->scene != (int)value)
                {
                    int uppervalue = (int)value;

                    // Values from Standard to Filmphoto are stored as given; a request below 1
                    // becomes Standard and any other out-of-range request becomes Filmphoto, and
                    // every Scene notice also triggers SceneLevelEnabled through OnParamChanged.
                    if ((((int)ApfScene.Standard <= uppervalue)
                        && ((int)ApfScene.Filmphoto >= uppervalue)))
                    {
                        _apf->scene = (int)value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofScene));
                    }
                    else if (uppervalue < 1)
                    {
                        _apf->scene = (int)ApfScene.Standard;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofScene));
                    }
                    else
                    {
                        _apf->scene = (int)ApfScene.Filmphoto;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofScene));

                    }

                }
            }
        }

        /// <summary>
        /// シーン指定範囲(最小)
        /// </summary>
        public ApfScene SceneMin
        {
            // These bounds must match the literals in the Scene setter, so change both together.
            get
            {
                return ApfScene.Standard;
            }
        }

        /// <summary>
        /// シーン指定範囲(最大)
        /// </summary>
        public ApfScene SceneMax
        {
            get
            {
                return ApfScene.Filmphoto;
            }
        }

        /// <summary>
        /// シーン指定補正レベル
        ///</summary>
        unsafe public int SceneLevel
        {
            get
            {
                // Returns the raw field; clamping happens only on set, so a native value outside
                // -5..5 reads back unchanged.
                return _apf->scene_level;
            }
            set
            {
                // An equal request does nothing, but an out-of-range one is compared unclamped:
                // with 5 stored, setting 9 writes 5 again and still raises SceneLevel.
                if (_apf->scene_level != value)
                {
                    int uppervalue = (int)value;

                    // The range is -5 to 5, so for example -8 is stored as -5 and 3 as 3;
                    // SceneLevelMin and SceneLevelMax return the same literals.
                    if ((((int)-5 <= uppervalue)
                        && ((int)5 >= uppervalue)))
                    {
                        _apf->scene_level = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSceneLevel));
                    }
                    else if (uppervalue < -5)
                    {
                        _apf->scene_level = -5;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSceneLevel));
                    }
                    else
                    {
                        _apf->scene_level = 5;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSceneLevel));

                    }

                }
            }
        }

        /// <summary>
        /// シーン指定補正レベル範囲(最小)
        /// </summary>
        public int SceneLevelMin
        {
            get
            {
                return -5;
            }
        }

        /// <summary>
        /// シーン指定補正レベル範囲(最大)
        /// </summary>
        public int SceneLevelMax
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// 暗い所補正レベル
        /// </summary>
        unsafe public int Shadow
        {
            get
            {
                return _apf->shadow;
            }
            set
            {
                // Clamped to -20..20: -25 is stored as -20, 30 as 20, and 7 is kept; a request
                // equal to the stored value raises nothing.
                if (_apf->shadow != value)
                {
                    int uppervalue = (int)value;

                    // ShadowMin and ShadowMax repeat these two literals, so a changed range needs
                    // all three places updated.
                    if ((((int)-20 <= uppervalue)
                        && ((int)20 >= uppervalue)))
                    {
                        _apf->shadow = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofShadow));
                    }
                    else if (uppervalue < -20)
                    {
                        _apf->shadow = -20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofShadow));
                    }
                    else
                    {
                        _apf->shadow = 20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofShadow));

                    }

                }
            }
        }

        /// <summary>
        /// 暗い所補正レベル範囲(最小)
        /// </summary>
        public int ShadowMin
        {
            get
            {
                return -20;
            }
        }

        /// <summary>
        /// 暗い所補正レベル範囲(最大)
        /// </summary>
        public int ShadowMax
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// 明るい所補正レベル
        /// </summary>
        unsafe public int Highlight
        {
            get
            {
                return _apf->highlight;
            }
            set
            {
                // Same -20..20 clamp as Shadow, including the repeated notice when an over-range
                // request meets an already-clamped value.
                if (_apf->highlight != value)
                {
                    int uppervalue = (int)value;

                    if ((((int)-20 <= uppervalue)
                        && ((int)20 >= uppervalue)))
                    {
                        _apf->highlight = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofHighlight));
                    }
                    else if (uppervalue < -20)
                    {
                        _apf->highlight = -20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofHighlight));
                    }
                    else
                    {
                        _apf->highlight = 20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofHighlight));

                    }

                }
            }
        }

        /// <summary>
        /// 明るい所補正レベル範囲(最小)
        /// </summary>
        public int HighlightMin
        {
            get
            {
                return -20;
            }
        }

        /// <summary>
        /// 明るい所補正レベル範囲(最大)
        /// </summary>
        public int HighlightMax
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// 彩度補正レベル
        /// </summary>
        unsafe public int Saturation
        {
            get
            {
                return _apf->saturation;
            }
            set
            {
                // Same -20..20 clamp; only a request that differs from the raw stored value enters
                // this block.
                if (_apf->saturation != value)
                {
                    int uppervalue = (int)value;

                    if ((((int)-20 <= uppervalue)
                        && ((int)20 >= uppervalue)))
                    {
                        _apf->saturation = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSaturation));
                    }
                    else if (uppervalue < -20)
                    {
                        _apf->saturation = -20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSaturation));
                    }
                    else
                    {
                        _apf->saturation = 20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSaturation));

                    }

                }
            }
        }

        /// <summary>
        /// 彩度補正レベル範囲(最小)
        /// </summary>
        public int SaturationMin
        {
            get
            {
                return -20;
            }
        }

        /// <summary>
        /// 彩度補正レベル範囲(最大)
        /// </summary>
        public int SaturationMax
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// Stores the enum's integer value in the native color field; the getter casts the raw
        /// field back, so any integer found there is returned as is.
        /// </summary>
        unsafe public ApfColor Color
        {
            get
            {
                return (ApfColor)_apf->color;
            }
            set
            {
                if (_apf->color != (int)value)
                {
                    int uppervalue = (int)value;

                    // Values from Color to Warmmono are kept; a negative request becomes Color and
                    // any other out-of-range request becomes Warmmono, matching ColorMin and
                    // ColorMax.
                    if ((((int)ApfColor.Color <= uppervalue)
                        && ((int)ApfColor.Warmmono >= uppervalue)))
                    {
                        _apf->color = (int)value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofColor));
                    }
                    else if (uppervalue < 0)
                    {
                        _apf->color = (int)ApfColor.Color;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofColor));
                    }
                    else
                    {
                        _apf->color = (int)ApfColor.Warmmono;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofColor));

                    }

                }
            }
        }

        /// <summary>
        /// 範囲(最小)
        /// </summary>
        public ApfColor ColorMin
        {
            get
            {
                return ApfColor.Color;
            }
        }

        /// <summary>
        /// 範囲(最大)
        /// </summary>
        public ApfColor ColorMax
        {
            get
            {
                return ApfColor.Warmmono;
            }
        }

        /// <summary>
        /// ノイズキャンセルレベル
        /// </summary>
        unsafe public int NoiseLevel
        {
            get
            {
                return _apf->noise_level;
            }
            set
            {
                if (_apf->noise_level != value)
                {
                    int uppervalue = (int)value;

                    // Range 0..5: -1 is stored as 0 and 8 as 5, the bounds NoiseLevelMin and
                    // NoiseLevelMax report.
                    if ((((int)0 <= uppervalue)
                        && ((int)5 >= uppervalue)))
                    {
                        _apf->noise_level = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofNoiseLevel));
                    }
                    else if (uppervalue < 0)
                    {
                        _apf->noise_level = 0;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofNoiseLevel));
                    }
                    else
                    {
                        _apf->noise_level = 5;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofNoiseLevel));

                    }

                }
            }
        }

        /// <summary>
        /// ノイズキャンセルレベル範囲(最小)
        /// </summary>
        public int NoiseLevelMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// ノイズキャンセルレベル範囲(最大)
        /// </summary>
        public int NoiseLevelMax
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// 美肌レベル
        /// </summary>
        unsafe public int FleshLevel
        {
            get
            {
                return _apf->flesh_level;
            }
            set
            {
                if (_apf->flesh_level != value)
                {
                    int uppervalue = (int)value;

                    // Same 0..5 clamp as NoiseLevel, with FleshLevelMin and FleshLevelMax
                    // reporting the bounds.
                    if ((((int)0 <= uppervalue)
                        && ((int)5 >= uppervalue)))
                    {
                        _apf->flesh_level = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofFleshLevel));
                    }
                    else if (uppervalue < 0)
                    {
                        _apf->flesh_level = 0;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofFleshLevel));
                    }
                    else
                    {
                        _apf->flesh_level = 5;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofFleshLevel));

                    }

                }
            }
        }

        /// <summary>
        /// 美肌レベル範囲(最小)
        /// </summary>
        public int FleshLevelMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 美肌レベル範囲(最大)
        /// </summary>
        public int FleshLevelMax
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// シャープネスレベル
        /// </summary>
        unsafe public int Sharpness
        {
            get
            {
                return _apf->sharpness;
            }
            set
            {
                if (_apf->sharpness != value)
                {
                    int uppervalue = (int)value;

                    // Clamped to -20..20 like the other tone levels; for example -21 becomes -20.
                    if ((((int)-20 <= uppervalue)
                        && ((int)20 >= uppervalue)))
                    {
                        _apf->sharpness = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSharpness));
                    }
                    else if (uppervalue < -20)
                    {
                        _apf->sharpness = -20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSharpness));
                    }
                    else
                    {
                        _apf->sharpness = 20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSharpness));

                    }

                }
            }
        }

        /// <summary>
        /// シャープネスレベル範囲(最小)
        /// </summary>
        public int SharpnessMin
        {
            get
            {
                return -20;
            }
        }

        /// <summary>
        /// シャープネスレベル範囲(最大)
        /// </summary>
        public int SharpnessMax
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// 明るさ微調整レベル
        /// </summary>
        unsafe public int Brightness
        {
            get
            {
                return _apf->brightness;
            }
            set
            {
                if (_apf->brightness != value)
                {
                    int uppervalue = (int)value;

                    // Clamped to -20..20; for example 50 is stored as 20 and a Brightness notice
                    // is raised.
                    if ((((int)-20 <= uppervalue)
                        && ((int)20 >= uppervalue)))
                    {
                        _apf->brightness = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofBrightness));
                    }
                    else if (uppervalue < -20)
                    {
                        _apf->brightness = -20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofBrightness));
                    }
                    else
                    {
                        _apf->brightness = 20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofBrightness));

                    }

                }
            }
        }

        /// <summary>
        /// 明るさ微調整レベル範囲(最小)
        /// </summary>
        public int BrightnessMin
        {
            get
            {
                return -20;
            }
        }

        /// <summary>
        /// 明るさ微調整レベル範囲(最大)
        /// </summary>
        public int BrightnessMax
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// コントラストレベル
        /// </summary>
        unsafe public int Contrast
        {
            get
            {
                return _apf->contrast;
            }
            set
            {
                if (_apf->contrast != value)
                {
                    int uppervalue = (int)value;

                    // Clamped to -20..20; an in-range request such as -4 is stored unchanged.
                    if ((((int)-20 <= uppervalue)
                        && ((int)20 >= uppervalue)))
                    {
                        _apf->contrast = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofContrast));
                    }
                    else if (uppervalue < -20)
                    {
                        _apf->contrast = -20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofContrast));
                    }
                    else
                    {
                        _apf->contrast = 20;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofContrast));

                    }

                }
            }
        }

        /// <summary>
        /// コントラストレベル範囲(最小)
        /// </summary>
        public int ContrastMin
        {
            get
            {
                return -20;
            }
        }

        /// <summary>
        /// コントラストレベル範囲(最大)
        /// </summary>
        public int ContrastMax
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// 小顔
        /// </summary>
        unsafe public int Smallface
        {
            get
            {
                return _apf->smallface;
            }
            set
            {
                // Any nonzero result here also makes NeedsSampling true, but no NeedsSampling
                // notice is raised, so listeners must re-read it.
                if (_apf->smallface != value)
                {
                    int uppervalue = (int)value;

                    // Range 0..5: -2 is stored as 0 and 6 as 5.
                    if ((((int)0 <= uppervalue)
                        && ((int)5 >= uppervalue)))
                    {
                        _apf->smallface = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSmallface));
                    }
                    else if (uppervalue < 0)
                    {
                        _apf->smallface = 0;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSmallface));
                    }
                    else
                    {
                        _apf->smallface = 5;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSmallface));

                    }

                }
            }
        }

        /// <summary>
        /// 小顔範囲(最小)
        /// </summary>
        public int SmallfaceMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 小顔範囲(最大)
        /// </summary>
        public int SmallfaceMax
        {
            get
            {
                return 5;
            }
        }

        unsafe public int Whitening
        {
            get
            {
                return _apf->whitening;
            }
            set
            {
                // Same 0..5 clamp as Smallface; a nonzero value likewise makes NeedsSampling true
                // without a notice for it.
                if (_apf->whitening != value)
                {
                    int uppervalue = (int)value;

                    if ((((int)0 <= uppervalue)
                        && ((int)5 >= uppervalue)))
                    {
                        _apf->whitening = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofWhitening));
                    }
                    else if (uppervalue < 0)
                    {
                        _apf->whitening = 0;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofWhitening));
                    }
                    else
                    {
                        _apf->whitening = 5;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofWhitening));

                    }

                }
            }
        }

        /// <summary>
        /// 範囲(最小)
        /// </summary>
        public int WhiteningMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 範囲(最大)
        /// </summary>
        public int WhiteningMax
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// スリム
        /// </summary>
        unsafe public int Slim
        {
            get
            {
                return _apf->slim;
            }
            set
            {
                if (_apf->slim != value)
                {
                    int uppervalue = (int)value;

                    // Range -3..3, so -4 is stored as -3; because NeedsSampling tests for nonzero,
                    // a negative Slim counts as much as a positive one.
                    if ((((int)-3 <= uppervalue)
                        && ((int)3 >= uppervalue)))
                    {
                        _apf->slim = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSlim));
                    }
                    else if (uppervalue < -3)
                    {
                        _apf->slim = -3;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSlim));
                    }
                    else
                    {
                        _apf->slim = 3;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSlim));

                    }

                }
            }
        }

        /// <summary>
        /// スリム範囲(最小)
        /// </summary>
        public int SlimMin
        {
            get
            {
                return -3;
            }
        }

        /// <summary>
        /// スリム範囲(最大)
        /// </summary>
        public int SlimMax
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Has no backing field; it is true only when the correct byte is nonzero and the raw scene
        /// field is not 0, and its notice comes only from OnParamChanged when Correct or Scene is
        /// announced.
        /// </summary>
        unsafe public bool SceneLevelEnabled
        {
            get
            {
                return ( (_apf->correct != 0) && ( _apf->scene != 0 ) ) ? true : false;
            }
        }

        /// <summary>
        /// True when the correct byte is exactly 1 or any of smallface, whitening and slim is
        /// nonzero; for example correct 0, smallface 0, whitening 0 and slim -2 gives true.
        /// </summary>
        unsafe public bool NeedsSampling
        {
            get
            {
                return ((_apf->correct == 1) || (0 != _apf->smallface) || (0 != _apf->whitening) || (0 != _apf->slim));
            }
        }

        #endregion プロパティ

        #region NotifyPropertyChanged

        /// <summary>
        /// NotifyPropertyChangedイベントハンドラー
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// NotifyPropertyChangedイベント発火
        /// </summary>
        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Takes a local copy of the delegate so the null check and the call see the same
            // handler list.
            PropertyChangedEventHandler l_eventHandler = this.PropertyChanged;
            if (l_eventHandler != null)
            {
                l_eventHandler(sender, e);
            }
        }


        /// <summary>
        /// Raising an empty name through this method also yields a SceneLevelEnabled notice via
        /// OnParamChanged.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Receives this object's own notices. Correct and Scene are the inputs to
        /// SceneLevelEnabled, so a change to either, or to all (an empty name), raises that
        /// property too.
        /// </summary>
        private void OnParamChanged(object in_sender, PropertyChangedEventArgs in_e)
        {


            // A null PropertyName matches neither test, since null does not equal string.Empty, so
            // only the empty string counts as an all-properties notice here.
            if ((in_e.PropertyName == nameofCorrect) || (in_e.PropertyName == nameofScene))
            {
                 this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSceneLevelEnabled));
            }
            else if (in_e.PropertyName == string.Empty)
            {
                this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofSceneLevelEnabled));
            }


        }

        /// <summary>
        /// Names sent with each notice and compared in OnParamChanged; a CorrectionParam whose
        /// OnApfChanged receives them re-raises them with the "Apf." prefix.
        /// </summary>
        public static string nameofCorrect = "Correct";
        public static string nameofScene = "Scene";
        public static string nameofSceneLevel = "SceneLevel";
        public static string nameofShadow = "Shadow";
        public static string nameofHighlight = "Highlight";
        public static string nameofSaturation = "Saturation";
        public static string nameofColor = "Color";
        public static string nameofNoiseLevel = "NoiseLevel";
        public static string nameofFleshLevel = "FleshLevel";
        public static string nameofSharpness = "Sharpness";
        public static string nameofBrightness = "Brightness";
        public static string nameofContrast = "Contrast";
        public static string nameofSmallface = "Smallface";
        public static string nameofWhitening = "Whitening";
        public static string nameofSlim = "Slim";
        /// <summary>
        /// Raised only from OnParamChanged, never by a setter.
        /// </summary>
        public static string nameofSceneLevelEnabled = "SceneLevelEnabled";
        #endregion NotifyPropertyChanged
    }
}
