/*
 * Returns the second comma-separated field of a print queue's description, or null if it has fewer
 * than two fields.
 */
using System.Linq;
using System.Printing;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class PrintQueueExtensions
    {
        public static string GetModel(this PrintQueue in_queue)
        {
            return in_queue.Description.Split(',').ElementAtOrDefault(1);
        }
    }
}
