/*
 * Wraps a SemaphoreSlim wait and release in an IDisposable, so a using block holds the semaphore
 * for the length of its body.
 */
using System;
using System.Threading;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{

    // SemaphoreSlim拡張メソッドクラス

    internal static class SemaphoreSlimExtensions
    {
        public class DisposableSemaphoreSlim : IDisposable
        {
            private readonly SemaphoreSlim _semaphore;
            public DisposableSemaphoreSlim(SemaphoreSlim in_obj)
            {
                _semaphore = in_obj;
                // The constructor blocks until the semaphore is entered; Dispose releases once per
                // call, so each instance should be disposed exactly once.
                _semaphore.Wait();
            }

            public void Dispose()
            {
                _semaphore.Release();
            }
        }

        public static DisposableSemaphoreSlim Lock(this SemaphoreSlim in_semaphore)
        {
            return new DisposableSemaphoreSlim(in_semaphore);
        }
    }
}
