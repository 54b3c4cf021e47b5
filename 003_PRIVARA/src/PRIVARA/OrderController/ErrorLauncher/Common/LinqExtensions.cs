/*
 * Adds a three-sequence Zip that pairs elements by position and stops at the shortest input; for
 * lengths 3, 5 and 2 it yields 2 results.
 */
using System;
using System.Collections.Generic;

namespace PRIVARA.OrderController.ErrorLauncher.Common
{
    public static class LinqExtensions
    {
        public static IEnumerable<TResult> Zip<TFirst, TSecond, TThird, TResult>(
            this IEnumerable<TFirst> first,
            IEnumerable<TSecond> second,
            IEnumerable<TThird> third,
            Func<TFirst, TSecond, TThird, TResult> resultSelector)
        {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            using (var e3 = third.GetEnumerator())
            {
                // Results are produced lazily, and the enumerators are disposed when iteration
                // ends or is abandoned.
                while (e1.MoveNext() && e2.MoveNext() && e3.MoveNext())
                {
                    yield return resultSelector(e1.Current, e2.Current, e3.Current);
                }
            }
        }
    }
}
