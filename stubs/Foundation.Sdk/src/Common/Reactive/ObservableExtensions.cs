// Stands in for the observable helpers of Foundation.Common.Reactive in the maker's SDK, which are not available.
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Foundation.Common.Reactive
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> observable, Action<T> onNext)
        {
            Check.NotNull(observable, nameof(observable));
            return observable.Subscribe(new ActionObserver<T>(Check.NotNull(onNext, nameof(onNext)), null, null));
        }

        /// <summary>Completes with the next value; faults with the source's error or when it completes first.</summary>
        public static Task<T> GetNextAsync<T>(this IObservable<T> observable, CancellationToken cancellationToken = default)
        {
            Check.NotNull(observable, nameof(observable));
            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var subscription = new SingleAssignment();
            subscription.Set(observable.Subscribe(new ActionObserver<T>(
                x => { if (completion.TrySetResult(x)) subscription.Dispose(); },
                e => completion.TrySetException(e),
                () => completion.TrySetException(new InvalidOperationException("The sequence completed without a value.")))));
            if (completion.Task.IsCompleted)
            {
                subscription.Dispose();
            }

            var registration = cancellationToken.Register(() => { if (completion.TrySetCanceled()) subscription.Dispose(); });
            completion.Task.ContinueWith(_ => registration.Dispose(), TaskScheduler.Default);
            return completion.Task;
        }

        private sealed class SingleAssignment : IDisposable
        {
            private IDisposable _inner;
            private bool _disposed;

            public void Set(IDisposable inner)
            {
                lock (this)
                {
                    if (!_disposed)
                    {
                        _inner = inner;
                        return;
                    }
                }

                inner.Dispose();
            }

            public void Dispose()
            {
                IDisposable inner;
                lock (this)
                {
                    _disposed = true;
                    inner = _inner;
                    _inner = null;
                }

                inner?.Dispose();
            }
        }

        private sealed class ActionObserver<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;
            private readonly Action<Exception> _onError;
            private readonly Action _onCompleted;

            public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                _onNext = onNext;
                _onError = onError;
                _onCompleted = onCompleted;
            }

            public void OnNext(T value) => _onNext(value);

            public void OnError(Exception error) => _onError?.Invoke(error);

            public void OnCompleted() => _onCompleted?.Invoke();
        }
    }
}
