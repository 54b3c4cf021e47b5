/*
 * Draws a set of points as small filled circles over the adorned element and lets the user delete
 * one by clicking near it. Points in PlotList are kept in source coordinates, measured against
 * OriginSize, and are scaled to the adorner's current ActualWidth and ActualHeight each time they
 * are drawn or hit-tested, so OriginSize must be non-zero before any point can be placed.
 * Replacing PlotList attaches a handler that redraws the adorner whenever the collection changes,
 * so a click that removes a point also triggers the redraw.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace PRIVARA.OrderController.Judgement.Adorners
{
    class PlotAdorner : Adorner
    {
        #region Functions

        public PlotAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            Cursor = System.Windows.Input.Cursors.Hand;
            // The pen and brush use the same semi-transparent colour, given as an ARGB hex string.
            PlotPen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#BB00FF33")), 3.0);
            PlotBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#BB00FF33"));
            PlotSize = 5;
        }

        public Pen PlotPen
        {
            get;
            set;
        }

        public Brush PlotBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Size of the coordinate space that PlotList points are given in. Each point is scaled
        /// from it to the adorner's rendered size.
        /// </summary>
        public Size OriginSize
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field for PlotList. Only a collection assigned through the setter gets the
        /// redraw handler.
        /// </summary>
        private ObservableCollection<Point> plotList;
        public ObservableCollection<Point> PlotList
        {
            get { return plotList; }
            set
            {
                plotList = value;
                // Only the newly assigned collection is subscribed. Adding or removing a point
                // then causes a redraw without any call from outside.
                plotList.CollectionChanged += (_, __) =>
                {
                    InvalidateVisual();
                };
            }
        }

        /// <summary>
        /// Hit radius in rendered pixels that SelectNearestPoint uses. Drawing uses a fixed radius
        /// instead.
        /// </summary>
        public int PlotSize
        {
            get;
            set;
        }

        #endregion

        #region Adorner

        /// <summary>
        /// Maps each point from OriginSize to the rendered size. For example, (500, 250) with
        /// OriginSize 1000x500 on a 200x100 adorner is drawn at (100, 50).
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            double width = ActualWidth, height = ActualHeight;

            if (PlotList == null)
            {
                return;
            }

            foreach (Point pt in PlotList)
            {
                Point renderPt = new Point();
                renderPt.X = pt.X / (double)OriginSize.Width * width;
                renderPt.Y = pt.Y / (double)OriginSize.Height * height;

                drawingContext.DrawEllipse(PlotBrush, null, renderPt, 3.0, 3.0);
            }
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // The position is taken relative to the adorner, which is the same space that points
            // are scaled into.
            Point position = e.MouseDevice.GetPosition(this);

            Point? nearestPt = SelectNearestPoint(position);
            if (nearestPt != null)
            {
                // Removing the point raises CollectionChanged, which leads to the redraw.
                PlotList.Remove((Point)nearestPt);
            }
        }

        /// <summary>
        /// Scales every point the same way OnRender does and keeps only those strictly closer than
        /// PlotSize to pt. It returns the source-space point with the shortest distance, or null if
        /// PlotList is null. A source point is returned rather than a scaled one so that the caller
        /// can remove it from PlotList.
        /// </summary>
        public Point? SelectNearestPoint(Point pt)
        {
            if (PlotList == null)
            {
                return null;
            }

            double width = ActualWidth, height = ActualHeight;
            try
            {
                return PlotList
                    .Select(o =>
                        {
                            Point renderPt = new Point();
                            renderPt.X = o.X / (double)OriginSize.Width * width;
                            renderPt.Y = o.Y / (double)OriginSize.Height * height;
                            return new { o, Length = (renderPt - pt).Length };
                        })
                    .Where(o => o.Length < PlotSize)
                    .OrderBy(o => o.Length)
                    .Select(o => o.o)
                    .First();
            }
            catch
            {
                // Reached when First finds no point within PlotSize, including when the list is
                // empty, so "no hit" comes back as null.
                return null;
            }
        }

        #endregion
    }
}
