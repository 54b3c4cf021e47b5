/*
 * Overlays composition guides on an adorned element: a base adorner holds the shared GridPen, and
 * three subclasses draw an equal-division grid, lines at golden-ratio shares, and diagonals with
 * perpendicular feet dropped from the corners. Each subclass recomputes its lines in OnRender from
 * ActualWidth and ActualHeight, so they follow the adorner's current size, and each ends by
 * stroking the outer frame with GridPen. The settings are plain properties, so changing them does
 * not by itself request a redraw.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// 网格修饰器基类
    /// </summary>
    public class GridAdorner : Adorner
    {
        /// <summary>
        /// 网格线画笔
        /// </summary>
        public Pen GridPen { get; set; }

        /// <summary>
        /// 初始化网格修饰器基类
        /// </summary>
        /// <param name="adornedElement">被修饰的UI元素</param>
        public GridAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Default stroke for every grid line and frame in the subclasses: black, 2 pixels
            // wide.
            GridPen = new Pen(Brushes.Black, 2);
        }
    }
    
    /// <summary>
    /// 等分网格修饰器
    /// </summary>
    public class EquallyGridAdorner : GridAdorner
    {
        /// <summary>
        /// 纵向等分数量
        /// </summary>
        public int HorizontalDivisions { get; set; }

        /// <summary>
        /// 横向等分数量
        /// </summary>
        public int VerticalDivisions { get; set; }

        /// <summary>
        /// 初始化等分网格修饰器
        /// </summary>
        /// <param name="adornedElement">被修饰的UI元素</param>
        public EquallyGridAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // HorizontalDivisions counts the bands stacked top to bottom and VerticalDivisions the
            // bands across; three by three gives nine equal cells.
            HorizontalDivisions = 3;
            VerticalDivisions = 3;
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

            //绘制纵向网格线
            for(int i = 1; i < VerticalDivisions; i++)
            {
                // Lines run only for i = 1 to divisions - 1, leaving the edges to the frame; e.g.
                // width 300 with 3 divisions gives x = 100 and 200. A count of 0 or 1 draws no
                // inner line.
                double x = width / VerticalDivisions * i;
                drawingContext.DrawLine(GridPen, new Point(x, 0), new Point(x, height));
            }
            //绘制横向网格线
            for(int i = 1;i < HorizontalDivisions; i++)
            {
                // Same spacing rule on the y axis: height 240 with 3 divisions gives y = 80 and
                // 160.
                double y = height / HorizontalDivisions * i;
                drawingContext.DrawLine(GridPen, new Point(0,y), new Point(width,y));
            }
            //绘制图片框
            drawingContext.DrawRectangle(null, GridPen, new Rect(0, 0, width, height));
        }
    }

    /// <summary>
    /// 黄金分割的三等分网格修饰器
    /// </summary>
    public class GoldenRatioGridAdorner : GridAdorner
    {
        /// <summary>
        /// φ ≈ 1.618, so 1/(1+φ) ≈ 0.382 is the smaller golden share of a length.
        /// </summary>
        private readonly double GoldenRatio = (1 + Math.Sqrt(5)) / 2;
        /// <summary>
        /// 初始化黄金分割的三等分网格修饰器
        /// </summary>
        /// <param name="adornedElement">被修饰的UI元素</param>
        public GoldenRatioGridAdorner(UIElement adornedElement) : base(adornedElement) { }

        /// <summary>
        /// 绘制UI
        /// </summary>
        /// <param name="drawingContext">制图上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            double width = ActualWidth;
            double height = ActualHeight;

            //绘制横向网格线
            double y1 = height * (1 / (1 + GoldenRatio));
            // y1 ≈ 0.382·height and y2 ≈ 0.618·height mirror each other about the middle; height
            // 200 gives about 76.4 and 123.6.
            double y2 = height - height * (1 / (1 + GoldenRatio));
            drawingContext.DrawLine(GridPen, new Point(0, y1), new Point(width, y1));
            drawingContext.DrawLine(GridPen, new Point(0, y2), new Point(width, y2));

            //绘制纵向网格线
            double x1 = width * (1 / (1 + GoldenRatio));
            // Same split across the width: width 300 gives about 114.6 and 185.4.
            double x2 = width - width * (1 /(1 + GoldenRatio));
            drawingContext.DrawLine(GridPen, new Point(x1, 0) , new Point(x1, height));
            drawingContext.DrawLine(GridPen, new Point(x2, 0), new Point(x2, height));

            //绘制图片框
            drawingContext.DrawRectangle(null, GridPen, new Rect(0, 0, width, height));
        }
    }

    /// <summary>
    /// 黄金分割的四等分网格修饰器
    /// </summary>
    public class GoldenSectionGridAdorner : GridAdorner
    {
        /// <summary>
        /// 扩展网格线颜色
        /// </summary>
        public Pen SubGridPen { get; set; } 

        /// <summary>
        /// 交点大小
        /// </summary>
        public double DotSize { get; set; }

        /// <summary>
        /// 交点描边
        /// </summary>
        public Pen DotPen { get; set; }

        /// <summary>
        /// 交点填充
        /// </summary>
        public Brush DotBrush { get; set; }

        /// <summary>
        /// 初始化黄金分割的四等分网格修饰器
        /// </summary>
        /// <param name="adornedElement">被修饰的UI元素</param>
        public GoldenSectionGridAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Defaults: gray 2-pixel construction lines and red dots with a black 2-pixel outline;
            // DotSize is used as both ellipse radii.
            SubGridPen = new Pen(Brushes.Gray, 2);
            DotSize = 5;
            DotBrush = Brushes.Red;
            DotPen = new Pen(Brushes.Black, 2);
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

            //扩展线
            drawingContext.DrawLine(SubGridPen, new Point(0, 0), new Point(width, height));
            // The two diagonals; every foot computed below lies on one of them.
            drawingContext.DrawLine(SubGridPen, new Point(0, height), new Point(width, 0));

            //交点
            Point lt = SolvePerpendicularLineBase(new Point(0, height), height / width, -1, 0);
            Point rt = SolvePerpendicularLineBase(new Point(width, height), -height / width, -1, height);
            Point lb = SolvePerpendicularLineBase(new Point(0, 0), -height / width, -1, height);
            Point rb = SolvePerpendicularLineBase(new Point(width, 0), height / width, -1, 0);

            //交点对其的扩展线
            drawingContext.DrawLine(SubGridPen, new Point(0, height), lt);
            drawingContext.DrawLine(SubGridPen, new Point(width, height), rt);
            drawingContext.DrawLine(SubGridPen, new Point(0, 0), lb);
            drawingContext.DrawLine(SubGridPen, new Point(width, 0), rb);

            //绘制横向网格线
            drawingContext.DrawLine(GridPen, new Point(0, lt.Y), new Point(width, lt.Y));
            drawingContext.DrawLine(GridPen, new Point(0, lb.Y), new Point(width, lb.Y));

            //绘制纵向网格线
            drawingContext.DrawLine(GridPen, new Point(lt.X, 0), new Point(lt.X, height));
            drawingContext.DrawLine(GridPen, new Point(rt.X, 0), new Point(rt.X, height));

            //绘制交点
            drawingContext.DrawEllipse(DotBrush, DotPen, lt, DotSize, DotSize);
            drawingContext.DrawEllipse(DotBrush, DotPen, rt, DotSize, DotSize);
            drawingContext.DrawEllipse(DotBrush, DotPen, lb, DotSize, DotSize);
            drawingContext.DrawEllipse(DotBrush, DotPen, rb, DotSize, DotSize);

            //绘制图片框
            drawingContext.DrawRectangle(null, GridPen, new Rect(0, 0, width, height));
        }
        
        /// <summary>
        /// 求垂线与扩展线的交点
        /// 已知ax+by+c=0
        /// 求出垂线方程，并求出垂线方程与已知直线的交点
        /// </summary>
        /// <param name="pt">已知直线外点</param>
        /// <param name="a">已知直线的斜率参数（一般为1）</param>
        /// <param name="b">已知直线的斜率参数（一般为-1）</param>
        /// <param name="c">已知直线的常量参数（一般为0或宽/高）</param>
        private Point SolvePerpendicularLineBase(Point pt, double a, double b, double c)
        {
            Vector ptVector = new Vector(pt.X, pt.Y);
            Vector normalVector = new Vector(a, b);
            // Projects pt onto a·x + b·y + c = 0 by stepping back along the normal (a, b) by (a·x
            // + b·y + c)/(a² + b²); e.g. pt (0, 100), a 0.5, b −1, c 0 gives −100/1.25 = −80, and
            // (0, 100) + 80·(0.5, −1) = (40, 20). a and b must not both be zero.
            Vector interVector = ptVector - ((a * ptVector.X + b * ptVector.Y + c) / (a * a + b * b)) * normalVector;      //交点
            return new Point(interVector.X, interVector.Y);
        }
    }
}
