/*
 * Declares three image fitting choices, numbered 0 to 2.
 */
namespace PRIVARA.OrderController.Imaging
{
    public enum FittingType
    {
        WholeImage  = 0,
        Fill        = 1,
        ActualSize  = 2,
    }
}
