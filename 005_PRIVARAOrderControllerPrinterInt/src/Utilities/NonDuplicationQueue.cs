/*
 * Wraps a ConcurrentQueue so that adding an item already present, by default equality, does
 * nothing. Dequeue returns default(T) when the queue is empty, and Clear drains the queue one item
 * at a time.
 */
using System.Collections.Concurrent;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal class NonDuplicationQueue<T>
    {
        ConcurrentQueue<T> _SafeQueue = new ConcurrentQueue<T>();

        /// <summary>
        /// キューの要素数を取得
        /// </summary>
        public int Count
        {
            get
            {
                return _SafeQueue.Count;
            }
        }

        /// <summary>
        /// キューにオブジェクトを追加
        /// </summary>
        public void Enqueue(T in_T)
        {
            // Contains scans the whole queue, so each Enqueue costs time in proportion to the
            // current count.
            if(!_SafeQueue.Contains(in_T))
            {
                _SafeQueue.Enqueue(in_T);
            }
        }

        /// <summary>
        /// キューの先頭のオブジェクトを取得
        /// </summary>
        public T Dequeue()
        {
            T retT;
            // TryDequeue leaves retT as default(T) when the queue is empty, and that value is
            // returned.
            _SafeQueue.TryDequeue(out retT);
            return retT;
        }

        /// <summary>
        /// キューをクリアする
        /// </summary>
        public void Clear()
        {
            while(Count != 0)
            {
                this.Dequeue();
            }
        }
    }
}
