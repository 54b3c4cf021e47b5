/*
 * Copies a native face-detection result into managed objects when they are constructed.
 * FaceDetectResult reads ten FaceInfo records from fixed byte offsets in the native struct, plus
 * its faceNum count, and each FaceInfo copies eight ints and two scalar fields, so later changes
 * to the native memory are not seen. Neither class has setters; notices are raised only when
 * OnPropertyChanged is called.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace PRIVARA.OrderController.Imaging
{
    public class FaceInfo : INotifyPropertyChanged
    {

        /// <summary>
        /// Eight ints copied from the start of the native record; the getter hands out this array
        /// itself, so a caller writing into it changes this object's copy.
        /// </summary>
        internal int[] _faceRect;
        internal int _faceInclination;
        internal int _faceAdjust;

        unsafe internal FaceInfo(sFaceInfo* in_faceInfo)
        {


            try
            {
                this.PropertyChanged += OnParamChanged;


                _faceInclination = in_faceInfo->faceInclination;
                _faceAdjust = in_faceInfo->faceAdjust;

                _faceRect = new int[8];

                // Reads the native record as a plain int array, so the rectangle is taken from its
                // first 32 bytes whatever the struct's fields are named.
                for (int index = 0; index < 8; ++index)
                {
                    _faceRect[index] = ((int*)in_faceInfo)[index];
                }

            }
            catch (Exception e)
            {

            }

        }

        #region プロパティ
        public int[] FaceRect
        {
            get
            {
                return _faceRect;
            }
        }

        public int FaceInclination
        {
            get
            {
                return _faceInclination;
            }
        }

        public int FaceAdjust
        {
            get
            {
                return _faceAdjust;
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
            PropertyChangedEventHandler l_eventHandler = this.PropertyChanged;
            if (l_eventHandler != null)
            {
                l_eventHandler(sender, e);
            }
        }


        public void OnPropertyChanged(string propertyName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnParamChanged(object in_sender, PropertyChangedEventArgs in_e)
        {


        }

        public static string nameofFaceRect = "FaceRect";
        public static string nameofFaceInclination = "FaceInclination";
        public static string nameofFaceAdjust = "FaceAdjust";
        #endregion NotifyPropertyChanged
    }

    /// <summary>
    /// 顔検出結果
    /// </summary>
    public class FaceDetectResult : INotifyPropertyChanged
    {

        internal int _faceNum;
        internal FaceInfo[] _faceInfo;

        unsafe internal FaceDetectResult(sFaceDetectResult* in_faceDetect)
        {

            try
            {
                this.PropertyChanged += OnParamChanged;

                // All ten slots are built whatever faceNum holds; the count is stored and returned
                // separately.
                _faceInfo = new FaceInfo[10];

                for (int index = 0; index < 10; ++index)
                {
                    // Record i starts at byte 4 + i*40, so index 3 starts at byte 124 and index 9
                    // at byte 364, and the native block must span at least 404 bytes.
                    _faceInfo[index] = new FaceInfo((sFaceInfo*)((byte*)in_faceDetect + index * 40 + 4));
                }

                _faceNum = in_faceDetect->faceNum;

            }
            catch (Exception e)
            {

            }

        }

        #region プロパティ

        public int FaceNum
        {
            get
            {
                return _faceNum;
            }
        }

        /// <summary>
        /// Returns the internal array, not a copy, so callers share the ten FaceInfo objects.
        /// </summary>
        public FaceInfo[] FaceInfomation
        {
            get
            {
                return _faceInfo;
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
            PropertyChangedEventHandler l_eventHandler = this.PropertyChanged;
            if (l_eventHandler != null)
            {
                l_eventHandler(sender, e);
            }
        }


        public void OnPropertyChanged(string propertyName)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnParamChanged(object in_sender, PropertyChangedEventArgs in_e)
        {


        }

        public static string nameofFaceNum = "FaceNum";
        public static string nameofFaceInfomation = "FaceInfomation";
        #endregion NotifyPropertyChanged
    }

}
