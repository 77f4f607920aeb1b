// Stands in for collection helpers of Foundation.Common.Extensions in the maker's SDK, which are not available.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation.Common.Extensions
{
    public static class CollectionExtensions
    {
        [ThreadStatic]
        private static Random _random;

        public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> source)
        {
            return source as IReadOnlyList<T> ?? source.ToArray();
        }

        /// <summary>The items in random order (Fisher–Yates); the source stays as it is.</summary>
        public static IReadOnlyList<T> Shuffle<T>(this IEnumerable<T> source)
        {
            var random = _random ??= new Random(Guid.NewGuid().GetHashCode());
            var items = source.ToArray();
            for (var i = items.Length - 1; i > 0; i--)
            {
                var j = random.Next(i + 1);
                (items[i], items[j]) = (items[j], items[i]);
            }

            return items;
        }

        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
