/*
 * Base set of print settings shared by every printer type: source file, copies, resolution, paper
 * size and margins, printable pixel rectangle, surface and quality. Changing Rotation swaps paper
 * dimensions by calling Rotate once or twice and recomputes the pixel rectangle through
 * GetImageRect. ToParameterString dumps all public properties of the runtime type.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers
{
    internal abstract class PrintParameter
    {
        /// <summary>
        /// Values are degrees, with Right positive and Left negative.
        /// </summary>
        public enum RotateAngle
        {
            None  =   0,
            Right =  90,
            Left  = -90,
        }


        public string   Path       {get; set;}
        public int      Copies     {get; set;}

        public int      DPI        {get; set;}
        public Size     mmPaper    {get; set;}
        public Thickness mmPaperMargin{get; set;}
        public Rect     pixImage   {get; set;}

        public long     Surface    {get; set;}
        public long     Quality    {get; set;}


        private RotateAngle _rotation;
        /// <summary>
        /// Each Rotate call is a 90-degree step. The flag is false for a step toward Right and true
        /// for a step toward Left. Right to Left or Left to Right takes two steps, and setting the
        /// current value calls nothing. The base Rotate ignores the direction and only swaps
        /// dimensions, so two steps restore the original size.
        /// </summary>
        public RotateAngle Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                switch (_rotation)
                {
                    case RotateAngle.Right:
                        switch (value)
                        {
                            case RotateAngle.None:  Rotate(in_isReverse:true);                          break;
                            case RotateAngle.Left:  Rotate(in_isReverse:true);  Rotate(in_isReverse:true);    break;
                        }
                        break;
                    case RotateAngle.Left:
                        switch (value)
                        {
                            case RotateAngle.None:  Rotate(in_isReverse:false);                         break;
                            case RotateAngle.Right: Rotate(in_isReverse:false); Rotate(in_isReverse:false);   break;
                        }
                        break;
                    case RotateAngle.None:
                        switch (value)
                        {
                            case RotateAngle.Left:  Rotate(in_isReverse:true);                          break;
                            case RotateAngle.Right: Rotate(in_isReverse:false);                         break;
                        }
                        break;
                }
                _rotation = value;
            }
        }

        /// <summary>
        /// Derived types may override this and use the direction. The base version needs DPI and
        /// mmPaperMargin already set, because it rebuilds pixImage from them.
        /// </summary>
        protected virtual void Rotate (bool in_isReverse)
        {
            mmPaper  = new Size(mmPaper.Height, mmPaper.Width);
            pixImage = GetImageRect(mmPaper, mmPaperMargin, DPI);
        }


        /// <summary>
        /// Only negative margins count: each becomes a positive bleed that moves the origin into
        /// negative pixels and enlarges the size. Positive margins are treated as 0. For example, a
        /// left margin of -2 mm with the rest 0 gives origin x of minus 2 mm in pixels and a width
        /// of paper width plus 2 mm. With no negative margins the rectangle starts at 0,0 with the
        /// paper's pixel size.
        /// </summary>
        public static Rect GetImageRect (Size in_mmPaper, Thickness in_mmPaperMargin, int in_dpi)
        {
            var mm0Margin = new Thickness(left:  Math.Abs(Math.Min(0, in_mmPaperMargin.Left)),
                                          top:   Math.Abs(Math.Min(0, in_mmPaperMargin.Top)),
                                          right: Math.Abs(Math.Min(0, in_mmPaperMargin.Right)),
                                          bottom:Math.Abs(Math.Min(0, in_mmPaperMargin.Bottom)));
            var pix0MarginX = -1 * mm0Margin.Left.ToPixel(in_dpi);
            var pix0MarginY = -1 * mm0Margin.Top.ToPixel(in_dpi);
            var pixWidth = (in_mmPaper.Width + mm0Margin.Left + mm0Margin.Right).ToPixel(in_dpi);
            var pixHeight= (in_mmPaper.Height + mm0Margin.Top + mm0Margin.Bottom).ToPixel(in_dpi);
            return new Rect(pix0MarginX, pix0MarginY, pixWidth, pixHeight);
        }

        /// <summary>
        /// Produces text such as "Copies:[2], DPI:[300]", including subclass properties, in the
        /// order reflection returns them.
        /// </summary>
        public string ToParameterString()
        {
            return string.Join(", ",
                GetType().GetProperties()
                .Select(p => string.Format("{0}:[{1}]", p.Name, p.GetValue(this, null))));
        }
    }
}
