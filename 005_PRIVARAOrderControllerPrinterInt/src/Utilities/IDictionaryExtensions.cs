/*
 * Merges one dictionary into another without overwriting.
 */
using System.Collections.Generic;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class IDictionaryExtensions
    {
        public static void Add<TKey,TValue>(this IDictionary<TKey, TValue> io_dict, IDictionary<TKey,TValue> in_src)
        {
            in_src.ForEach(i =>
            {
                // Keys already present keep their current value, so on duplicates the target wins.
                if (!io_dict.ContainsKey(i.Key))
                {
                    io_dict.Add(i.Key, i.Value);
                }
            });
        }
    }
}
