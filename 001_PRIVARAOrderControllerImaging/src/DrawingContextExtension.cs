/*
 * Paints a UIElement into a DrawingContext through a VisualBrush, after measuring it against the
 * target size and arranging it at its own desired size.
 */
using System.Windows;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 绘制上下文扩展
    /// </summary>
    static class DrawingContextExtension
    {
        /// <summary>
        /// 绘制UI元素
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="element">待绘制UI</param>
        /// <param name="rect">绘制区域</param>
        public static void DrawUIElement(this DrawingContext context, UIElement element, Rect rect)
        {
            VisualBrush brush = new VisualBrush(element);
            element.Measure(rect.Size);
            element.Arrange(new Rect(element.DesiredSize));
            // The filled rectangle takes the element's desired size, so it can differ from
            // rect.Size.
            context.DrawRectangle(brush, null, new Rect(rect.Location, element.DesiredSize));
        }
    }
}
