// Stands in for the collection extensions of Foundation.Common.Extensions in the maker's SDK, which is not available.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Foundation.Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Copies the sequence into a read-only collection; the capacity presizes the copy.
        /// </summary>
        public static IReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source, int capacity = 0)
        {
            var list = new List<T>(capacity);
            list.AddRange(source);
            return new ReadOnlyCollection<T>(list);
        }
    }
}
