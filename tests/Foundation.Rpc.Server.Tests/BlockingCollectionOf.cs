/*
 * Wraps a BlockingCollection so a test thread can wait a bounded time for items that another
 * thread adds; Take yields default when nothing arrives in time.
 */
using System;
using System.Collections.Concurrent;

namespace Foundation.Rpc.Server.Tests
{
    public sealed class BlockingCollectionOf<T>
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>();

        public void Add(T item)
        {
            _items.Add(item);
        }

        public T Take(TimeSpan timeout)
        {
            return _items.TryTake(out var item, timeout) ? item : default;
        }

        public int Count => _items.Count;
    }
}
