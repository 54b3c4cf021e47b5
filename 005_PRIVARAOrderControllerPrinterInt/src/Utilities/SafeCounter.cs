/*
 * Counts completed tasks from several threads against a fixed target: workers call CountUp, and
 * callers poll IsArrival, which turns true once the count reaches MaxCount. Reset and Dispose both
 * set the count back to zero, so the same instance can be reused.
 */
using System.Threading;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal class SafeCounter : System.IDisposable
    {
        private long _count = 0;
        private readonly long _maxCount;

        /// <summary>
        /// タスクの完了数を取得します。
        /// </summary>
        public long Count
        {
            // Interlocked.Read keeps the 64-bit read untorn even in a 32-bit process.
            get { return Interlocked.Read(ref _count); }
        }

        /// <summary>
        /// 完了させたい最大のタスク数を取得します。
        /// </summary>
        public long MaxCount
        {
            get { return _maxCount; }
        }

        /// <summary>
        /// 全ての処理が終了した場合にtrueを返します。
        /// </summary>
        public bool IsArrival
        {
            // With a MaxCount of zero or less, this is true before any CountUp.
            get { return (this.MaxCount <= this.Count); }
        }

        public SafeCounter(long in_maxCount)
        {
            _maxCount = in_maxCount;
        }

        public void CountUp()
        {
            Interlocked.Increment(ref _count);
        }

        public void Reset()
        {
            Interlocked.Exchange(ref _count, 0);
        }

        public void Dispose()
        {
            this.Reset();
        }
    }
}
