/*
 * Builds a long from the local clock as 17 digits from year to millisecond, with calls serialized
 * and at least one millisecond apart.
 */
using System;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    using Lock = Object;

    internal class KeyGenerator
    {
        private static readonly Lock _lock = new Lock();

        public static long UniqueID()
        {
            lock (_lock)
            {
                System.Threading.Thread.Sleep(1);
                return long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            }
        }
    }
}
