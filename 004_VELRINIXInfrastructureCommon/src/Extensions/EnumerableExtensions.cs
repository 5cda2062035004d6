/*
 * Adds a ForEach extension that runs an action on each element of any sequence.
 */
using System;
using System.Collections.Generic;

namespace VELRINIX.Infrastructure.Common.Extensions
{
    /// <summary>
    /// 集合扩展
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// 对集合中每个元素执行 action（集合为 null 时不做任何事）
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Checking action first means a null action throws even when source is null.
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (source == null)
            {
                return;
            }
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
