// Stands in for the threading helpers of Foundation.Common.Threading in the maker's SDK (a queue
// that runs tasks one after another, an async lock, cancellation of all handed-out tokens), which
// are not available.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Foundation.Common.Threading
{
    /// <summary>
    /// Runs the enqueued tasks one at a time, in order. A task that fails or is cancelled does not
    /// stop the ones after it. DisposeAsync waits for what is queued.
    /// </summary>
    public sealed class TaskQueue : IDisposable, IAsyncDisposable
    {
        private readonly object _sync = new object();
        private readonly CancellationTokenSource _disposal = new CancellationTokenSource();
        private Task _tail = Task.CompletedTask;

        public Task Enqueue(Func<Task> action)
        {
            Check.NotNull(action, nameof(action));
            return Enqueue(_ => action(), CancellationToken.None);
        }

        public Task Enqueue(Func<CancellationToken, Task> action)
        {
            return Enqueue(action, CancellationToken.None);
        }

        /// <summary>The action gets a token that is cancelled by the given one or by disposal.</summary>
        public Task Enqueue(Func<CancellationToken, Task> action, CancellationToken cancellationToken)
        {
            Check.NotNull(action, nameof(action));
            lock (_sync)
            {
                var previous = _tail;
                var next = Run(previous, action, cancellationToken);
                _tail = next.ContinueWith(_ => { }, TaskScheduler.Default);
                return next;
            }
        }

        public void Dispose()
        {
            _disposal.Cancel();
        }

        public async ValueTask DisposeAsync()
        {
            Task tail;
            lock (_sync)
            {
                tail = _tail;
            }

            await tail.ConfigureAwait(false);
            _disposal.Cancel();
        }

        private async Task Run(Task previous, Func<CancellationToken, Task> action, CancellationToken cancellationToken)
        {
            await previous.ConfigureAwait(false);
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _disposal.Token);
            linked.Token.ThrowIfCancellationRequested();
            await action(linked.Token).ConfigureAwait(false);
        }
    }

    /// <summary>Hands out cancellation tokens and cancels every one that is still handed out.</summary>
    public sealed class CancelAllTokensAllocator
    {
        private readonly HashSet<CancellationTokenSource> _sources = new HashSet<CancellationTokenSource>();

        /// <summary>Disposing the result gives the token back.</summary>
        public IDisposable AllocateCancellationToken(out CancellationToken cancellationToken)
        {
            var source = new CancellationTokenSource();
            lock (_sources)
            {
                _sources.Add(source);
            }

            cancellationToken = source.Token;
            return Disposable.Create(() =>
            {
                lock (_sources)
                {
                    _sources.Remove(source);
                }

                source.Dispose();
            });
        }

        public void Cancel()
        {
            CancellationTokenSource[] sources;
            lock (_sources)
            {
                sources = new CancellationTokenSource[_sources.Count];
                _sources.CopyTo(sources);
            }

            foreach (var source in sources)
            {
                try
                {
                    source.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }

    /// <summary>A lock that is taken with using; it is not re-entrant.</summary>
    public sealed class AsyncLock : IDisposable
    {
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public IDisposable Lock()
        {
            _semaphore.Wait();
            return Disposable.Create(() => _semaphore.Release());
        }

        public void Dispose()
        {
            _semaphore.Dispose();
        }
    }
}
