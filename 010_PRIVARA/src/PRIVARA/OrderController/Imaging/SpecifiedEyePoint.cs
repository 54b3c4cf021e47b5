/*
 * Exposes the X and Y of a native sSpecifiedEyePoint as bindable PosX and PosY properties, reading
 * and writing through the _eyePoint pointer. The struct either comes from the public constructor
 * or is an entry of a sPivo eye buffer handed in by CorrectionParamPivo.GetEyeList. In the second
 * case, edits land directly in that buffer. The setters clamp negative input to 0 and raise
 * PropertyChanged with the property name when the input differs from the stored value.
 */
using System.ComponentModel;
using System.Resources;
using System;

namespace PRIVARA.OrderController.Imaging
{
    public class SpecifiedEyePoint : INotifyPropertyChanged
    {
        /// <summary>
        /// CorrectionParamPivo.SetEyeList dereferences this pointer to copy the point, so it must
        /// point at a valid struct.
        /// </summary>
        internal unsafe sSpecifiedEyePoint* _eyePoint;
        public static string nameofPosX = "PosX";
        public static string nameofPosY = "PosY";

        /// <summary>
        /// A point of its own, not inside a red-eye record; it starts at (0, 0).
        /// </summary>
        public unsafe SpecifiedEyePoint()
            : this((sSpecifiedEyePoint*)CalleRix.Module1.@new((uint)sizeof(sSpecifiedEyePoint)))
        {
        }

        /// <summary>
        /// Stores the pointer as given without copying, so the caller must keep that memory alive
        /// for as long as the object is used.
        /// </summary>
        internal unsafe SpecifiedEyePoint(sSpecifiedEyePoint* in_eyePoint)
        {
            _eyePoint = in_eyePoint;
            try
            {
                PropertyChanged += new PropertyChangedEventHandler(OnParamChanged);
            }
            catch (Exception)
            {
            }
        }

        public unsafe int PosX
        {
            get
            {
                return _eyePoint->X;
            }
            set
            {
                var tmp = _eyePoint;
                // The test compares the raw input. With X at 0, setting -5 passes, stores 0 again
                // and still raises PosX; setting 0 raises nothing.
                if (tmp->X != value)
                {
                    // Negative input is clamped: -5 stores 0, while 640 stores 640.
                    if (0 <= value)
                    {
                        if (value <= Int32.MaxValue)
                        {
                            tmp->X = value;
                            var tmp_sb1 = "PosX";
                            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb1));
                        }
                        else
                        {
                            tmp->X = Int32.MaxValue;
                            var tmp_sb2 = "PosX";
                            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb2));
                        }
                    }
                    else
                    {
                        tmp->X = 0;
                        var tmp_sb3 = "PosX";
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb3));
                    }
                }
            }
        }

        /// <summary>
        /// These bounds are for callers; the setters use their own literals and do not read them.
        /// </summary>
        public int PosXMin
        {
            get
            {
                return 0;
            }
        }

        public int PosXMax
        {
            get
            {
                return Int32.MaxValue;
            }
        }

        public unsafe int PosY
        {
            get
            {
                return _eyePoint->Y;
            }
            set
            {
                var tmp = _eyePoint;
                // PosY follows PosX: negative input becomes 0, and a differing raw input notifies
                // even when the stored value ends up unchanged.
                if (tmp->Y != value)
                {
                    if (0 <= value)
                    {
                        if (value <= Int32.MaxValue)
                        {
                            tmp->Y = value;
                            var tmp_sb1 = "PosY";
                            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb1));
                        }
                        else
                        {
                            tmp->Y = Int32.MaxValue;
                            var tmp_sb2 = "PosY";
                            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb2));
                        }
                    }
                    else
                    {
                        tmp->Y = 0;
                        var tmp_sb3 = "PosY";
                        this.raise_PropertyChanged(this, new PropertyChangedEventArgs(tmp_sb3));
                    }
                }
            }
        }

        public int PosYMin
        {
            get
            {
                return 0;
            }
        }

        public int PosYMax
        {
            get
            {
                return Int32.MaxValue;
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the delegate into a local once, so that a handler removed between the check and
        /// the call cannot cause a null invoke.
        /// </summary>
        protected virtual void raise_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler tempSubscribers = this.PropertyChanged;
            if (tempSubscribers != null)
            {
                tempSubscribers.Invoke(sender, e);
            }
        }
        /// <summary>
        /// Raises PropertyChanged for any name without touching the point.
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
