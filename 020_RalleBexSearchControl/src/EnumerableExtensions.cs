using System;
using System.Collections.Generic;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// List's ForEach for any sequence (collections of sensors, sites and results).
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }
    }
}
