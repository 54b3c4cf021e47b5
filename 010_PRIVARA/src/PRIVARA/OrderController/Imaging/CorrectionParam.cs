/*
 * Wraps a natively allocated correction-parameter struct reached through _param, exposing its step
 * value as a clamped, change-notifying property alongside three sub-objects for the Ymcd, Apf and
 * Pivo groups. The Step setter writes through the pointer and raises PropertyChanged only when the
 * request differs from the stored value. The three private handlers turn a sub-object's notice
 * into a Dirty flag set plus a notice named with the group prefix, so one listener on this object
 * can see every change. Dispose frees the struct and clears the pointer, so Step must be read or
 * written only before Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows;

using static CalleRix.Module1;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 補正パラメータ情報
    /// </summary>
    public partial class CorrectionParam : INotifyPropertyChanged, IDisposable
    {
        bool _dirty;

        /// <summary>
        /// Points to native memory that this object frees in Dispose; every Step access
        /// dereferences it, so it must be set before use and must not be used once Dispose has
        /// nulled it.
        /// </summary>
        unsafe internal sCorrectionParam* _param;
        internal CorrectionParamYmcd _ymcd;
        internal CorrectionParamApf _apf;
        internal CorrectionParamPivo _pivo;

        unsafe private void DeleteObj()
        {
            delete(_param);
        }

        unsafe private void FinalizeObj()
        {
            delete(_param);
        }

        #region プロパティ

        /// <summary>
        /// ダーティフラグ
        /// </summary>
        public bool Dirty
        {
            get
            {
                return _dirty;
            }
            set
            {

                // Only a real change is stored and announced, so setting Dirty to its current
                // value raises nothing.
                if (_dirty != value)
                {

                    if (((uint)(value ? 1 : 0) <= 1))
                    {
                        _dirty = value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofDirty));
                    }
                    else
                    {
                        _dirty = true;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofDirty));

                    }

                }
            }
        }

        /// <summary>
        /// ダーティフラグ(最小)
        /// </summary>
        public bool DirtyMin
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ダーティフラグ(最大)
        /// </summary>
        public bool DirtyMax
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 補正段階
        /// </summary>
        unsafe public ImageCorrectionStep Step
        {
            get
            {
                return (ImageCorrectionStep)_param->step;
            }
            set
            {
                // The comparison uses the raw request before clamping, so with Large stored, a
                // request above Large still enters, rewrites Large and raises Step again.
                if (_param->step != (int)value)
                {
                    int uppervalue = (int)value;

                    // In-range values are stored as given; anything below 1 becomes Tiny and
                    // anything else out of range becomes Large, and StepMin and StepMax report
                    // these same bounds.
                    if ((((int)ImageCorrectionStep.Tiny <= uppervalue)
                        && ((int)ImageCorrectionStep.Large >= uppervalue)))
                    {
                        _param->step = (int)value;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofStep));
                    }
                    else if (uppervalue < 1)
                    {
                        _param->step = (int)ImageCorrectionStep.Tiny;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofStep));
                    }
                    else
                    {
                        _param->step = (int)ImageCorrectionStep.Large;
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(nameofStep));

                    }

                }
            }
        }

        /// <summary>
        /// 補正段階範囲(最小)
        /// </summary>
        public ImageCorrectionStep StepMin
        {
            get
            {
                return ImageCorrectionStep.Tiny;
            }
        }

        /// <summary>
        /// 補正段階範囲(最大)
        /// </summary>
        public ImageCorrectionStep StepMax
        {
            get
            {
                return ImageCorrectionStep.Large;
            }
        }

        /// <summary>
        /// Ymcd補正
        /// </summary>
        unsafe public CorrectionParamYmcd Ymcd
        {
            get
            {
                return this._ymcd;
            }
        }

        /// <summary>
        /// Apf補正
        /// </summary>
        unsafe public CorrectionParamApf Apf
        {
            get
            {
                return this._apf;
            }
        }

        /// <summary>
        /// Pivo補正
        /// </summary>
        unsafe public CorrectionParamPivo Pivo
        {
            get
            {
                return this._pivo;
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
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null invocation.
            PropertyChangedEventHandler l_eventHandler = this.PropertyChanged;
            if (l_eventHandler != null)
            {
                l_eventHandler(sender, e);
            }
        }


        /// <summary>
        /// Lets outside code raise a notice under any name without changing any state.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Forwards a Ymcd notice by marking the whole parameter set dirty, then re-raising with
        /// the group prefix, so a Ymcd change to X is seen here as "Ymcd.X"; Dirty's own notice,
        /// when the flag actually changes, reaches listeners first.
        /// </summary>
        private void OnYmcdChanged(object in_sender, PropertyChangedEventArgs in_e)
        {

            Dirty = true;

            string l_propertyname = nameofYmcd + "." + in_e.PropertyName;

            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(l_propertyname));

        }

        /// <summary>
        /// Same forwarding as OnYmcdChanged for the Apf group, so for example an Apf notice for
        /// Shadow is re-raised here as "Apf.Shadow".
        /// </summary>
        private void OnApfChanged(object in_sender, PropertyChangedEventArgs in_e)
        {

            Dirty = true;

            string l_propertyname = nameofApf + "." + in_e.PropertyName;

            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(l_propertyname));

        }

        /// <summary>
        /// Same forwarding for the Pivo group, with the prefix "Pivo.".
        /// </summary>
        private void OnPivoChanged(object in_sender, PropertyChangedEventArgs in_e)
        {

            Dirty = true;

            string l_propertyname = nameofPivo + "." + in_e.PropertyName;

            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(l_propertyname));

        }

        /// <summary>
        /// Names sent with this object's notices and used as prefixes for forwarded sub-object
        /// notices; the fields are assignable, so changing one changes what listeners receive.
        /// </summary>
        public static string nameofDirty = "Dirty";
        public static string nameofStep = "Step";
        public static string nameofYmcd = "Ymcd";
        public static string nameofApf = "Apf";
        public static string nameofPivo = "Pivo";
        #endregion NotifyPropertyChanged

        #region Dispose/Finalize

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose(bool disposing)
        {
            // The disposing path frees _param and nulls it, so a second Dispose call finds null
            // and frees nothing.
            if (disposing)
            {
                if (_param != null)
                {
                    delete(_param);
                    _param = null;
                }
            }
            else
            {
                FinalizeObj();
            }

        }

        public void Dispose()
        {
            this.Dispose(true);

            // SuppressFinalize stops the runtime from running a finalizer for this object once it
            // has been disposed.
            GC.SuppressFinalize(this);

        }
        #endregion Dispose/Finalize
    }
}
