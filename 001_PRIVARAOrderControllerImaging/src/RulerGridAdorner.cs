/*
 * Draws a scaled grid over the adorned element with tick rulers above and to its left, mapping
 * PaperWidth and PaperHeight onto the adorner's actual pixel size. OnRender picks a major step
 * from a fixed candidate list so that major lines land close to DivisionStep pixels apart, exposes
 * it as ResultStep, and passes it to the grid and both ruler methods. The grid may add half-step
 * lines and the rulers may thin their labels, each by comparing that step's pixel length with
 * DivisionStep.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 标尺网格修饰器
    /// </summary>
    public class RulerGridAdorner : GridAdorner
    {
        /// <summary>
        /// 纸张宽度依赖属性
        /// </summary>
        public static readonly DependencyProperty PaperWidthProperty = DependencyProperty.Register("PaperWidth", typeof(double), typeof(RulerGridAdorner),
            new FrameworkPropertyMetadata(152.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// 纸张高度依赖属性
        /// </summary>
        public static readonly DependencyProperty PaperHeightProperty = DependencyProperty.Register("PaperHeight", typeof(double), typeof(RulerGridAdorner),
            new FrameworkPropertyMetadata(102.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// 网格显示分界尺寸依赖属性
        /// </summary>
        public static readonly DependencyProperty DivisionStepProperty = DependencyProperty.Register("DivisionStep", typeof(int), typeof(RulerGridAdorner),
            new PropertyMetadata(50));
        /// <summary>
        /// 网格间实际间距属性
        /// </summary>
        public static readonly DependencyProperty ResultStepProperty = DependencyProperty.Register("ResultStep", typeof(double), typeof(RulerGridAdorner),
            new PropertyMetadata(0.0));

        /// <summary>
        /// 备选的网格间间距
        /// </summary>
        private static IList<double> guidelines = new List<double>() { 1, 5, 10, 50, 100 };

        /// <summary>
        /// 纸张宽度(单位厘米)
        /// </summary>
        public double PaperWidth
        {
            // PaperWidth and PaperHeight are registered with AffectsRender, so setting them
            // redraws; DivisionStep has no such flag. Defaults are 152 by 102.
            get { return (double)GetValue(PaperWidthProperty); }
            set { SetValue(PaperWidthProperty, value); }
        }

        /// <summary>
        /// 纸张高度(单位厘米)
        /// </summary>
        public double PaperHeight
        {
            get { return (double)GetValue(PaperHeightProperty); }
            set { SetValue(PaperHeightProperty, value); }
        }

        /// <summary>
        /// 网格决定是否显示小节的尺寸(单位像素)
        /// </summary>
        public int DivisionStep
        {
            get { return (int)GetValue(DivisionStepProperty); }
            set { SetValue(DivisionStepProperty, value); }
        }

        /// <summary>
        /// 网格间实际间距
        /// </summary>
        public double ResultStep
        {
            get { return (double)GetValue(ResultStepProperty); }
            // Only OnRender writes ResultStep; other code reads the step chosen at the last
            // render.
            protected set { SetValue(ResultStepProperty, value); }
        }

        /// <summary>
        /// 小节绘制的网格线
        /// </summary>
        public Pen SubGridPen { get; set; }

        /// <summary>
        /// 标尺数字的大小
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// 标尺字体的颜色
        /// </summary>
        public Brush TextBrush { get; set; }

        /// <summary>
        /// span is the gap between the adorned edge and each ruler baseline, textSpan offsets
        /// labels from their tick, and the three lengths are for minor, middle and major ticks.
        /// </summary>
        private static double span = 3;
        private static Typeface font = new Typeface("Arial");
        private static double textSpan = 2;
        private static Pen rulerPen = new Pen(Brushes.Green, 1);
        private static double smallGuideLen = 5;
        private static double mediumGuideLen = 10;
        private static double largeGuideLen = 20;

        /// <summary>
        /// 初始化标尺网格修饰器
        /// </summary>
        /// <param name="adornedElement">被修饰的UI元素</param>
        public RulerGridAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Thin dash-dot-dot gray pen for the half-step lines that DrawGridLine adds between
            // major ones.
            SubGridPen = new Pen(Brushes.Gray,0.5) { DashStyle = DashStyles.DashDotDot };
            FontSize = 12;
            TextBrush = Brushes.White;
        }

        /// <summary>
        /// 绘制UI
        /// </summary>
        /// <param name="drawingContext">制图上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            //装饰器尺寸
            double width = ActualWidth;
            double height = ActualHeight;

            // Paper units spanned by DivisionStep pixels, then the nearest candidate: PaperWidth
            // 152 over width 760 with DivisionStep 50 gives 152/15.2 = 10, so 10; over width 1000
            // it gives 7.6, which is 2.4 from 10 and 2.6 from 5, so again 10. On a tie OrderBy
            // keeps list order, so the smaller candidate wins.
            double vStep = PaperWidth / (width / DivisionStep);
            vStep = guidelines.OrderBy(x => Math.Abs(x - vStep)).First();
            // Only the width sets the step; the same step is used for the height. ResultStep has
            // no AffectsRender flag, so writing it here does not ask for another render.
            ResultStep = vStep;

            DrawGridLine(drawingContext, width, height, vStep);
            DrawHorizontalRuler(drawingContext, width, vStep);
            DrawVerticalRuler(drawingContext, height, vStep);
        }

        /// <summary>
        /// 绘制网格线
        /// </summary>
        /// <param name="drawingContext">制图上下文</param>
        /// <param name="width">装饰器控件宽度</param>
        /// <param name="height">装饰器控件高度</param>
        /// <param name="largeStep">较大标尺间距(单位厘米)</param>
        private void DrawGridLine(DrawingContext drawingContext, double width, double height, double largeStep)
        {
            double paperWidth = PaperWidth;
            double paperHeight = PaperHeight;

            // Pixels per major step; when above DivisionStep the grid is halved. Width 1000, step
            // 10, paper 152: about 65.8 > 50, so the step becomes 5.
            bool isDrawSmall = largeStep / paperWidth * width > DivisionStep;       //是否绘制更小的区域（2倍）

            double step = isDrawSmall ?largeStep / 2 : largeStep;       //网格线划分的区域大小（单位厘米）
            // Counts are truncated and lines start at i = 1, so no line is drawn on the left or
            // top edge; 152/5 = 30.4 gives 30 lines at 5 to 150 units.
            int vCount = (int)(paperWidth / step);         //纵向线数量
            int hCount = (int)(paperHeight / step);        //横向线数量

            //绘制纵向网格线
            for (int i = 1;i <= vCount; i++)
            {
                double x = step * i / paperWidth * width;
                Pen pen = GridPen;
                // When halved, odd i fall between major steps and use SubGridPen; even i stay on
                // major steps with GridPen.
                if (isDrawSmall && i % 2 != 0) pen = SubGridPen;
                drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, height));
            }
            //绘制横向网格线
            for(int i = 1; i <= hCount; i++)
            {
                // The vertical spacing uses the height scale, so the same paper step can be a
                // different pixel distance on each axis.
                double y = step * i / paperHeight * height;
                Pen pen = GridPen;
                if (isDrawSmall && i % 2 != 0) pen = SubGridPen;
                drawingContext.DrawLine(pen, new Point(0, y), new Point(width, y));
            }
        }

        /// <summary>
        /// 绘制水平标尺
        /// </summary>
        /// <param name="drawingContext">制图上下文</param>
        /// <param name="width">装饰器控件宽度</param>
        /// <param name="largeStep">较大标尺间距(单位厘米)</param>
        private void DrawHorizontalRuler(DrawingContext drawingContext,double width, double largeStep)
        {
            // Ten minor ticks per major step; with step 10 and paper 152, count is 152 and ticks
            // run i = 0 to 152 inclusive, one per unit.
            double smallStep = largeStep/10;        //小的引导线间距
            double paperWidth = PaperWidth;
            double count = paperWidth / smallStep;

            // Opposite test to the grid: when major ticks are closer than DivisionStep pixels,
            // only every second major tick is labelled. At exactly DivisionStep neither halving
            // nor thinning happens.
            bool isDrawSmall = largeStep / paperWidth * width < DivisionStep; //是否绘制所有的尺寸 （1/20）
            // The baseline sits span pixels above the element and ticks grow upward from it.
            drawingContext.DrawLine(rulerPen, new Point(0, -span), new Point(width, -span));
            for (int i = 0; i <= count; i++)
            {
                double x = smallStep * i / paperWidth * width;
                double guideLen = smallGuideLen;
                // Every tenth tick is major (20 long), every other fifth is middle (10), the rest
                // minor (5).
                if(i % 10 == 0)                                     //大引导线
                {
                    guideLen = largeGuideLen;
                    if (!isDrawSmall || i % 20 == 0)                 //大标尺
                    {
                        // The label is the tick's paper position, formatted with the current
                        // culture.
                        string tx = string.Format("{0}", smallStep * i);
                        FormattedText text = new FormattedText(tx, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, font, FontSize, TextBrush);
                        // Text top is 25 pixels above the element, textSpan to the right of the
                        // tick.
                        drawingContext.DrawText(text, new Point(x + textSpan, -25));
                    }
                }
                else if(i % 5 == 0)                                 //中引导线
                {
                    guideLen = mediumGuideLen;
                }
                drawingContext.DrawLine(rulerPen, new Point(x, -span), new Point(x, -(span + guideLen)));
            }
        }

        /// <summary>
        /// 绘制垂直标尺
        /// </summary>
        /// <param name="drawingContext">制图上下文</param>
        /// <param name="height">装饰器控件高度</param>
        /// <param name="largeStep">较大标尺间距(单位厘米)</param>
        private void DrawVerticalRuler(DrawingContext drawingContext, double height, double largeStep)
        {
            double smallStep = largeStep / 10;        //小的引导线间距
            double paperHeight = PaperHeight;
            double count = paperHeight / smallStep;

            // Same rules as the horizontal ruler, scaled by PaperHeight over height; labels sit 35
            // pixels left of the element.
            bool isDrawSmall = largeStep / paperHeight * height < DivisionStep;
            drawingContext.DrawLine(rulerPen, new Point(-span, 0), new Point(-span, height));
            for (int i = 0; i <= count; i++)
            {
                double y = smallStep * i / paperHeight * height;
                double guideLen = smallGuideLen;
                if (i % 10 == 0)                                     //大引导线
                {
                    guideLen = largeGuideLen;
                    if (!isDrawSmall || i % 20 == 0)                 //大标尺
                    {
                        string tx = string.Format("{0}", smallStep * i);
                        FormattedText text = new FormattedText(tx, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, font, FontSize, TextBrush);
                        drawingContext.DrawText(text, new Point(-35, y + textSpan));
                    }
                }
                else if (i % 5 == 0)                                 //中引导线
                {
                    guideLen = mediumGuideLen;
                }
                // Ticks extend leftward from the baseline at x = −span.
                drawingContext.DrawLine(rulerPen, new Point(-span, y), new Point(-(span + guideLen), y));
            }
        }
    }
}
