/*
 * Keeps a thread-safe set by storing each item as a key of a concurrent dictionary whose byte
 * values are never read. Adding, removing and membership tests all map onto the dictionary's key
 * operations, and enumeration walks its keys.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    /// <summary>
    /// Thread-safe set; an item is held at most once.
    /// </summary>
    internal class ConcurrentHashSet<T> : IEnumerable<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public int Count
        {
            get { return _items.Count; }
        }

        public bool TryAdd(T in_item)
        {
            // Returns false when the item is already held, so a duplicate is never stored.
            return _items.TryAdd(in_item, 0);
        }

        public bool TryRemove(T in_item)
        {
            byte dummy;
            return _items.TryRemove(in_item, out dummy);
        }

        public bool Contains(T in_item)
        {
            return _items.ContainsKey(in_item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
