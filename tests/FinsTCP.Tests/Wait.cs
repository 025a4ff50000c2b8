/*
 * Helpers that wait up to ten seconds for what other threads add to a queue or make true, throwing
 * TimeoutException once that time is up.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FinsTCP.Tests
{
    /// <summary>
    /// Waits for what another thread raises.
    /// </summary>
    static class Wait
    {
        public static T For<T>(BlockingCollection<T> items, Func<T, bool> match)
        {
            T item;
            for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end; )
            {
                // Each TryTake waits up to 100 ms, and a taken item that fails match is dropped,
                // not put back.
                if (items.TryTake(out item, 100) && match(item))
                    return item;
            }
            throw new TimeoutException();
        }

        public static void Until(Func<bool> condition)
        {
            // condition is checked before any sleep, so Until returns at once when it already
            // holds.
            for (DateTime end = DateTime.Now.AddSeconds(10); !condition(); Thread.Sleep(20))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
            }
        }

        public static void Drain<T>(BlockingCollection<T> items)
        {
            T item;
            while (items.TryTake(out item)) { }
        }
    }
}
