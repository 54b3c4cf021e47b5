/*
 * Replaces a collection's contents in place by clearing it and then adding each item of the other,
 * so anything bound to the original instance sees the change instead of losing its reference.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PRIVARA.OrderController
{
    internal static class ObservableCollectionExtensions
    {
        public static void Replace<T>(this ObservableCollection<T> in_collection, ObservableCollection<T> in_items)
        {
            // Clear runs before the copy, so passing the collection as its own source leaves it
            // empty.
            in_collection.Clear();
            in_collection.AddRange(in_items);
        }

        private static void AddRange<T>(this ObservableCollection<T> in_collection, IEnumerable<T> in_items)
        {
            foreach (T item in in_items)
            {
                in_collection.Add(item);
            }
        }
    }
}
