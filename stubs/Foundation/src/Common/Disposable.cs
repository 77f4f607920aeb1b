// Stands in for Foundation.Common.Disposable and DisposableBag of the maker's SDK, which is not available.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Foundation.Common
{
    public static class Disposable
    {
        /// <summary>
        /// The action runs on the first Dispose only.
        /// </summary>
        public static IDisposable Create(Action dispose)
        {
            if (dispose == null)
            {
                throw new ArgumentNullException(nameof(dispose));
            }

            return new ActionDisposable(dispose);
        }

        /// <summary>
        /// Disposes all the given disposables together, last first, on the first Dispose only.
        /// </summary>
        public static IDisposable Create(params IDisposable[] disposables)
        {
            var bag = new DisposableBag(disposables.Length);
            foreach (var disposable in disposables)
            {
                bag.Add(disposable);
            }

            return bag;
        }

        public static bool TryDispose(object instance)
        {
            if (instance is IDisposable disposable)
            {
                disposable.Dispose();
                return true;
            }

            return false;
        }

        public static async ValueTask<bool> TryAsyncDispose(object instance)
        {
            if (instance is IAsyncDisposable disposable)
            {
                await disposable.DisposeAsync().ConfigureAwait(false);
                return true;
            }

            return false;
        }

        private sealed class ActionDisposable : IDisposable
        {
            private Action _dispose;

            public ActionDisposable(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                Interlocked.Exchange(ref _dispose, null)?.Invoke();
            }
        }
    }

    /// <summary>
    /// Holds disposables and disposes them together, last added first.
    /// </summary>
    public sealed class DisposableBag : IDisposable
    {
        private readonly List<IDisposable> _items;
        private bool _disposed;

        public DisposableBag() : this(4)
        {
        }

        public DisposableBag(int capacity)
        {
            _items = new List<IDisposable>(capacity);
        }

        public void Add(IDisposable disposable)
        {
            if (disposable == null)
            {
                return;
            }

            lock (_items)
            {
                if (!_disposed)
                {
                    _items.Add(disposable);
                    return;
                }
            }

            // Added after the bag was disposed: disposed at once.
            disposable.Dispose();
        }

        public void Dispose()
        {
            IDisposable[] items;
            lock (_items)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
                items = _items.ToArray();
                _items.Clear();
            }

            for (var i = items.Length - 1; i >= 0; i--)
            {
                items[i].Dispose();
            }
        }
    }
}
