using System;
using System.ComponentModel;
using System.Numerics;
using System.Windows;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// Where an image lies on its paper. The image, centred on the origin, is scaled and turned by
    /// TransVector (magnitude: print pixels per image pixel; phase: the angle) and then moved by
    /// OffsetPoint, in print pixels from the centre of the paper. The database keeps it as
    /// OFFSET_X, OFFSET_Y, SCALE and ANGLE (degrees); all four 0 is a trimming never set.
    /// </summary>
    public class TransformData : INotifyPropertyChanged, ICloneable
    {
        private Complex transVector;
        private Complex offsetPoint;

        public TransformData()
            : this(Complex.One, Complex.Zero)
        {
        }

        private TransformData(Complex in_transVector, Complex in_offsetPoint)
        {
            transVector = in_transVector;
            offsetPoint = in_offsetPoint;
        }

        /// <summary>
        /// A new transform each time, so no two images share one.
        /// </summary>
        public static TransformData Identity
        {
            get { return new TransformData(); }
        }

        /// <summary>
        /// Scale 0: the stored values of an image whose trimming was never set.
        /// </summary>
        public static TransformData NotInitialized
        {
            get { return new TransformData(Complex.Zero, Complex.Zero); }
        }

        public Complex TransVector
        {
            get { return transVector; }
            set
            {
                if (transVector != value)
                {
                    transVector = value;
                    OnPropertyChanged("TransVector");
                }
            }
        }

        public Complex OffsetPoint
        {
            get { return offsetPoint; }
            set
            {
                if (offsetPoint != value)
                {
                    offsetPoint = value;
                    OnPropertyChanged("OffsetPoint");
                }
            }
        }

        public double Scale
        {
            get { return transVector.Magnitude; }
        }

        /// <summary>
        /// Degrees, clockwise on the screen.
        /// </summary>
        public double Angle
        {
            get { return transVector.Phase * 180 / Math.PI; }
        }

        public Point Offset
        {
            get { return new Point(offsetPoint.Real, offsetPoint.Imaginary); }
        }

        /// <summary>
        /// Image coordinates (centred) to print pixels (centred on the paper).
        /// </summary>
        public Matrix Value
        {
            get
            {
                var matrix = Matrix.Identity;
                matrix.Scale(Scale, Scale);
                matrix.Rotate(Angle);
                matrix.Translate(offsetPoint.Real, offsetPoint.Imaginary);
                return matrix;
            }
        }

        public void SetScale(double in_scale)
        {
            TransVector = Complex.FromPolarCoordinates(in_scale, transVector.Phase);
        }

        public void Scaling(double in_factor)
        {
            TransVector = transVector * in_factor;
        }

        /// <summary>
        /// The scale that fits the image, turned by in_rotate, to the paper (both in the same
        /// pixels): the whole image inside it when in_bound, else the paper filled.
        /// </summary>
        public static double CalculateDefaultScaling(int in_rotate, double in_imageWidth, double in_imageHeight, double in_paperWidth, double in_paperHeight, bool in_bound)
        {
            if (in_rotate % 180 != 0)
            {
                var width = in_imageWidth;
                in_imageWidth = in_imageHeight;
                in_imageHeight = width;
            }
            var scaleX = in_paperWidth / in_imageWidth;
            var scaleY = in_paperHeight / in_imageHeight;
            return in_bound ? Math.Min(scaleX, scaleY) : Math.Max(scaleX, scaleY);
        }

        /// <summary>
        /// OFFSET_X, OFFSET_Y, SCALE, ANGLE.
        /// </summary>
        public double[] ToDBValues()
        {
            return new double[] { offsetPoint.Real, offsetPoint.Imaginary, Scale, Angle };
        }

        public void FromDBValues(double[] in_values)
        {
            OffsetPoint = new Complex(in_values[0], in_values[1]);
            TransVector = Complex.FromPolarCoordinates(in_values[2], in_values[3] * Math.PI / 180);
        }

        public object Clone()
        {
            return new TransformData(transVector, offsetPoint);
        }

        public override bool Equals(object obj)
        {
            var other = obj as TransformData;
            return other != null && transVector == other.transVector && offsetPoint == other.offsetPoint;
        }

        public override int GetHashCode()
        {
            return transVector.GetHashCode() ^ offsetPoint.GetHashCode();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string in_propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
            }
        }
    }
}
