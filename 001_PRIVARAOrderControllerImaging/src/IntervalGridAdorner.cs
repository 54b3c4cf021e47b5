using System;
using System.Windows;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 等间隔网格修饰器
    /// </summary>
    public class IntervalGridAdorner : GridAdorner
    {
        /// <summary>
        /// 网格线间距
        /// </summary>
        public double Interval { get; set; }
        /// <summary>
        /// 绘画图像左上角与网格的偏移
        /// </summary>
        public Point Offset { get; set; }

        /// <summary>
        /// 初始化等间隔网格修饰器
        /// </summary>
        /// <param name="adornedElement">被修饰的UI元素</param>
        public IntervalGridAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Interval is a spacing in pixels. Zero or a negative value makes the Ceiling counts
            // meaningless, so no sensible grid is drawn.
            Interval = 100;
        }

        /// <summary>
        /// 绘制UI
        /// </summary>
        /// <param name="drawingContext">制图上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            double width = ActualWidth;
            double height = ActualHeight;

            // The count covers the width from the Offset, so every line is shifted by it.
            // Lines that go past the edge stop the loop early, and lines before 0 are skipped.
            // No frame is drawn.
            int vCount = (int)Math.Ceiling((width - Offset.X) / Interval);
            int hCount = (int)Math.Ceiling((height - Offset.Y) / Interval);
            for (int i = 0; i< vCount;i++)
            {
                double x = i*Interval + Offset.X;
                // Lines exactly on the edge are still drawn; only those beyond it are skipped.
                if (x > width) break;
                if (x < 0) continue;
                drawingContext.DrawLine(GridPen, new Point(x, 0), new Point(x, height));
            }
            for(int i=0;i< hCount; i++)
            {
                double y = i * Interval + Offset.Y;
                if (y > height) break;
                if (y < 0) continue;
                drawingContext.DrawLine(GridPen, new Point(0, y), new Point(width, y));
            }
        }
    }
}
