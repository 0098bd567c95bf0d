/*
 * Caches disposable values per key, creating them on demand with a factory and keeping no more
 * than a fixed number alive. The dictionary holds the values, and the queue records keys in the
 * order they were created. When a miss finds the queue full, the oldest key is removed and its
 * value disposed before the new value is built. Reads do not move a key in the queue, so eviction
 * is first-in, first-out rather than by recent use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ObjectCaching
{
    internal class BoundedDisposableCache<TKey, TValue> : IDisposable where TValue : class, IDisposable
    {
        private readonly Dictionary<TKey, TValue> items;
        private readonly Queue<TKey> insertionOrder;
        /// <summary>
        /// The constructor requires at least 1; this is the entry count at which the next miss
        /// evicts.
        /// </summary>
        private readonly int MaxLimit;
        private readonly Func<TKey, TValue> factory;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BoundedDisposableCache(
            Func<TKey, TValue> factory,
            int maxLimit,
            Dictionary<TKey, TValue> dictionary
            )
        {
            if (maxLimit < 1)
                throw new ArgumentOutOfRangeException(nameof(maxLimit), "Max limit must be greater than 0");
            this.factory = factory;
            this.MaxLimit = maxLimit;
            items = dictionary;
            insertionOrder = new Queue<TKey>(maxLimit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TValue GetOrCreate(TKey key)
        {
            if (!items.TryGetValue(key, out TValue result))
            {
                if (insertionOrder.Count == MaxLimit)
                {
                    // Example with a limit of 2: after A and B are created, a miss on C evicts and
                    // disposes A, even if A was just read.
                    var oldestKey = insertionOrder.Dequeue();
                    var value = items[oldestKey];
                    items.Remove(oldestKey);
                    value.Dispose();
                }
                result = factory(key);
                items.Add(key, result);
                insertionOrder.Enqueue(key);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Values are disposed but the dictionary is not cleared, so a later GetOrCreate hit
            // still returns a disposed value.
            foreach (var item in items.Values)
            {
                item.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundedDisposableCache<TKey, TValue> Create(
            Func<TKey, TValue> factory,
            int maxLimit,
            IEqualityComparer<TKey> comparer
            )
        {
            return new BoundedDisposableCache<TKey, TValue>(
                factory, maxLimit, new Dictionary<TKey, TValue>(comparer));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundedDisposableCache<TEquatableKey, TValue> CreateWithDefaultComparer<TEquatableKey>(
            Func<TEquatableKey, TValue> factory,
            int maxLimit
            ) where TEquatableKey : IEquatable<TEquatableKey>, TKey
        {
            return new BoundedDisposableCache<TEquatableKey, TValue>(
                factory, maxLimit, new Dictionary<TEquatableKey, TValue>());
        }
    }
}
