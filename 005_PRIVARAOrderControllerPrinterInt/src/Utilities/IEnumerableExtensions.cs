/*
 * Runs an action on each item in order; an exception from the action stops the loop and
 * propagates.
 */
using System;
using System.Collections.Generic;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> in_items, Action<T> in_action)
        {
            foreach (var item in in_items)
            { 
                in_action(item);
            }
        }
    }
}
