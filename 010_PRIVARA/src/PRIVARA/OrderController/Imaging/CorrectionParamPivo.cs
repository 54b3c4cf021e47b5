/*
 * Exposes a native sPivo record through bindable properties: the AutoCorrect and ManualCorrect
 * flags, a point count, and a buffer of eye points. Every property reads or writes the struct
 * through the _pivo pointer, so the values live in native memory and this class keeps no managed
 * copy. The flag setters raise PropertyChanged with the property name. EyeList links this class to
 * SpecifiedEyePoint: reading it wraps eyeBuf entries in place, while writing it copies point
 * values into eyeBuf and sets size.
 */
using System.ComponentModel;
using System.Resources;
using System;

namespace PRIVARA.OrderController.Imaging
{
    public class CorrectionParamPivo : INotifyPropertyChanged
    {
        /// <summary>
        /// Borrowed pointer set by the constructor; the class reads and writes through it but never
        /// frees it, so the record must outlive this object.
        /// </summary>
        internal unsafe sPivo* _pivo;
        /// <summary>
        /// These names match the property names carried in the events this class raises.
        /// </summary>
        public static string nameofAutoCorrect = "AutoCorrect";
        public static string nameofManualCorrect = "ManualCorrect";
        public static string nameofEyeNum = "EyeNum";

        internal unsafe CorrectionParamPivo(sPivo* in_pivo)
        {
            _pivo = in_pivo;
            try
            {
                PropertyChanged += new PropertyChangedEventHandler(OnParamChanged);
            }
            catch (Exception)
            {
            }
        }

        public unsafe bool AutoCorrect
        {
            get
            {
                return _pivo->autoCorrect;
            }
            set
            {
                var tmp = _pivo;
                // The event fires only when the stored flag actually changes; assigning the same
                // value again is silent.
                if (tmp->autoCorrect != value)
                {
                    tmp->autoCorrect = value;
                    var tmp_sb = "AutoCorrect";
                    this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb));
                }
            }
        }

        public bool AutoCorrectMin
        {
            get
            {
                return false;
            }
        }

        public bool AutoCorrectMax
        {
            get
            {
                return true;
            }
        }

        public unsafe bool ManualCorrect
        {
            get
            {
                return _pivo->manualCorrect;
            }
            set
            {
                var tmp = _pivo;
                if (tmp->manualCorrect != value)
                {
                    tmp->manualCorrect = value;
                    var tmp_sb = "ManualCorrect";
                    this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb));
                }
            }
        }

        public bool ManualCorrectMin
        {
            get
            {
                return false;
            }
        }

        public bool ManualCorrectMax
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read-only; the count changes by assigning EyeList, which raises EyeList rather than
        /// EyeNum.
        /// </summary>
        public unsafe int EyeNum
        {
            get
            {
                return _pivo->size;
            }
        }

        /// <summary>
        /// Each get builds a fresh array. The setter raises EyeList even when given null, which
        /// leaves the record untouched.
        /// </summary>
        public SpecifiedEyePoint[] EyeList
        {
            get
            {
                return GetEyeList();
            }
            set
            {
                this.SetEyeList(value);
                var tmp_sb = "EyeList";
                this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb));
            }
        }

        /// <summary>
        /// Wraps each of the first size entries of eyeBuf by address, not by copy, so setting PosX
        /// or PosY on a returned point writes straight into the record. Those edits raise events
        /// only on the point, not on this object. A size of 0 gives an empty array.
        /// </summary>
        internal unsafe SpecifiedEyePoint[] GetEyeList()
        {
            var ptr_of_pivo = _pivo;
            var in_sizePivo = ptr_of_pivo->size;
            var ptr_of_pivo_eye_buf = ptr_of_pivo->eyeBuf;

            var tmp_sa = new SpecifiedEyePoint[in_sizePivo];

            int i = 0; if (0 < in_sizePivo)
            {
                sSpecifiedEyePoint* ptr_of_tmp_sa;
                do
                {
                    ptr_of_tmp_sa = &ptr_of_pivo_eye_buf[i];
                    tmp_sa[i] = new SpecifiedEyePoint(ptr_of_tmp_sa);
                    i = i + 1;
                }
                while (i < in_sizePivo);
            }

            return tmp_sa;
        }

        /// <summary>
        /// Copies point values into eyeBuf, capped at 15. Given 20 points, size becomes 15 and
        /// points 15 to 19 are dropped; given an empty array, size becomes 0. Every copied element
        /// must be non-null because its _eyePoint is dereferenced. Later edits to the source points
        /// do not reach the record.
        /// </summary>
        internal unsafe void SetEyeList(SpecifiedEyePoint[] in_eyeData)
        {
            if (in_eyeData != null)
            {
                _pivo->size = Math.Min(in_eyeData.Length, 15);

                int i = 0;
                var ptr_of_pivo = _pivo;
                var ptr_of_pivo_eyeBuf = ptr_of_pivo->eyeBuf;
                if (0 < ptr_of_pivo->size)
                {
                    do
                    {
                        ptr_of_pivo_eyeBuf[i] = *(in_eyeData[i]._eyePoint);
                        ++i;
                        ptr_of_pivo = _pivo;
                        ptr_of_pivo_eyeBuf = ptr_of_pivo->eyeBuf;
                    }
                    while (i < _pivo->size);
                }
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;
        protected virtual void raise_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler tempSubscribers = this.PropertyChanged;
            if (tempSubscribers != null)
            {
                tempSubscribers.Invoke(sender, e);
            }
        }
        /// <summary>
        /// Raises PropertyChanged for any name, including EyeNum, which has no setter to announce
        /// it.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private void OnParamChanged(Object in_sender, PropertyChangedEventArgs in_e)
        {

        }
    }
}
