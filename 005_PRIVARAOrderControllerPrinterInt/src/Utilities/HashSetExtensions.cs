/*
 * Picks a result from a set of codes, preferring a given value.
 */
using System.Collections.Generic;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class HashSetExtensions
    {
        public static T GetValueOrFirst<T>(this HashSet<T> in_hash, T in_value)
        {
            // An empty set, or one containing the value, gives the value; otherwise an element
            // other than it, in the set's enumeration order.
            if (in_hash.Count == 0 || in_hash.Contains(in_value))
            {
                return in_value;
            }

            return in_hash.Where(h => !h.Equals(in_value)).First();
        }
    }
}
