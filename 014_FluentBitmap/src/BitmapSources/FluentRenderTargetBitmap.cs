/*
 * Fluent bitmap that fills its buffer by rendering a WPF visual with RenderTargetBitmap at set DPI
 * values. Render copies one full-size render straight into the buffer's data pointer. The banded
 * overload renders horizontal strips one at a time and copies each at its row offset. Cropping
 * converts pixel rectangles to 96-DPI units and, for a FrameworkElement, sets Clip and
 * RenderTransform on the element itself, which stay set after rendering.
 */
using FluentBitmap.BitmapBuffers;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FluentBitmap.BitmapSources
{
    public class FluentRenderTargetBitmap<T> : FluentBitmap<T> where T : RawBitmapBufferBase
    {
        public double DpiX { get; protected set; }
        public double DpiY { get; protected set; }

        public FluentRenderTargetBitmap(T buf, double dpiX, double dpiY)
            : base(buf)
        {
            DpiX = dpiX;
            DpiY = dpiY;
        }

        public void Render(Visual visual)
        {

            var rtb = new RenderTargetBitmap(PixelWidth, PixelHeight, DpiX, DpiY, Format);
            rtb.Render(visual);
            var data = Buffer.GetData();
            // The buffer must hold PixelHeight * Stride bytes in the same pixel format, since the
            // render is written straight into it.
            rtb.CopyPixels(Int32Rect.Empty, data, rtb.PixelHeight * Stride, Stride);
            
        }

        public void Render(Visual visual, int division)
        {
            int height = PixelHeight / division;
            int rest_height = height;
            for (int i = 0; i < division; i++)
            {
                int offset = height * i;

                if (i >= division - 1)
                {
                    // The last band takes the remainder: PixelHeight 1000 and division 3 give
                    // bands at 0, 333 and 666 with heights 333, 333 and 334. A division of zero
                    // throws DivideByZeroException.
                    rest_height = PixelHeight - PixelHeight / division * (division - 1);
                }
                else
                {
                    rest_height = height;
                }

                var rect = new Rect(0, offset, PixelWidth, rest_height);


                var fe = visual as FrameworkElement;

                var s = RenderSubRegion(fe, rect, DpiX, DpiY, Format);

                var dataTop = Buffer.GetData();
                // Each band lands offset * Stride bytes into the buffer.
                var dataWithOffset = dataTop + offset * Stride;

                s.CopyPixels(Int32Rect.Empty, dataWithOffset, s.PixelHeight * Stride, Stride);
            }
        }

        protected BitmapSource RenderSubRegion(FrameworkElement visual, Rect rect, double dpiX, double dpiY, PixelFormat pixelFormat)
        {
            var cropedElement = CropVisual(visual, rect, dpiX, dpiY);
            var rtb = new RenderTargetBitmap((int)rect.Width, (int)rect.Height, dpiX, dpiY, pixelFormat);
            rtb.Render(cropedElement);
            return rtb;
        }

        protected System.Windows.Media.Visual CropVisual(FrameworkElement element, Rect rect, double dpiX, double dpiY)
        {
            // Pixels convert to device-independent units as pixel / dpi * 96; at 192 DPI, a top of
            // 333 pixels becomes 166.5.
            var newRect = new Rect(rect.Left / dpiX * 96, rect.Top / dpiY * 96, rect.Width / dpiX * 96, rect.Height / dpiY * 96);
            element.Clip = new RectangleGeometry(newRect);

            //●高DPI環境においてRenderTargetBitmapで任意の範囲のVisualを描画する

            var transformGroup = new TransformGroup();
            // Shifts the clipped region to the origin so the band-sized RenderTargetBitmap
            // captures it.
            transformGroup.Children.Add(new TranslateTransform(-newRect.Left, -newRect.Top));
            element.RenderTransform = transformGroup;

            //UpdateLayoutメソッドを呼んでおかないと上手くいかない。
            element.UpdateLayout();
            return element;
        }

        protected Visual CropVisual(Visual visual, Rect rect, double dpiX, double dpiY)
        {
            // 指定範囲を切り抜いたVisualの作成
            var cv = new System.Windows.Media.ContainerVisual();

            var newRect = new Rect(rect.Left / dpiX * 96, rect.Top / dpiY * 96, rect.Width / dpiX * 96, rect.Height / dpiY * 96);

            System.Windows.Media.RenderOptions.SetBitmapScalingMode(cv, BitmapScalingMode.HighQuality);
            // A WPF visual may have only one parent, so this throws if the visual is already
            // attached elsewhere.
            cv.Children.Add(visual);
            cv.Clip = new RectangleGeometry(newRect);
            cv.Transform = new TranslateTransform(-newRect.Left, -newRect.Top);

            return cv;
        }
    }
}
