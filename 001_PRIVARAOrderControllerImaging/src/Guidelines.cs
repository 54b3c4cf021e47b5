namespace PRIVARA.OrderController.Imaging
{
    /// <summary>
    /// The guide laid over the paper in the correction windows; each value but None picks one of
    /// the grid adorners (IntervalGridAdorner, EquallyGridAdorner, ...).
    /// </summary>
    public enum Guidelines
    {
        None,
        IntervalGrid,
        EquallyGrid,
        GoldenRatioGrid,
        GoldenSectionGrid,
        RulerGrid,
    }
}
