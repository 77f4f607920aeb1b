/*
 * Runs the registered synchronization actions each time the service connection is established, and
 * tracks whether the latest run finished with every action succeeding. An Establish event queues a
 * run on a TaskQueue. A Drop event cancels through the allocator that issued the run's token and
 * clears the flag. Actions run one after another in ascending priority order, and Synchronized
 * fires only when all of them return true. Initialize must be called to subscribe to the
 * connection events; DisposeAsync disposes the queue before unsubscribing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common.Threading;
using Foundation.Composition;
using Foundation.Rpc.Client;
using NLog;

namespace Vpn.Client.Sdk.Synchronization
{
    internal sealed class ServiceSynchronizationManager : IServiceSynchronizationActionRegistrar, IServiceSynchronization, IInitializable, IAsyncDisposable, IDisposable
    {
        private readonly IServiceCommunication _serviceCommunication;
        /// <summary>
        /// SortedList enumerates Values in ascending key order, which sets the run order. Add
        /// throws ArgumentException on a duplicate key, so two actions cannot share a priority.
        /// </summary>
        private readonly SortedList<int, IServiceSynchronizationAction> _actionMap;
        private readonly TaskQueue _taskQueue;
        private readonly CancelAllTokensAllocator _cancelAllTokensAllocator;
        /// <summary>
        /// Guards _result, which IsSynchronized reads and both the Drop handler and a queued run
        /// write.
        /// </summary>
        private readonly object _resultLock;

        private bool _result;

        public ServiceSynchronizationManager(IServiceCommunication serviceCommunication)
        {
            Check.NotNull(serviceCommunication, nameof(serviceCommunication));

            _serviceCommunication = serviceCommunication;
            _actionMap = new SortedList<int, IServiceSynchronizationAction>();
            _taskQueue = new TaskQueue();
            _cancelAllTokensAllocator = new CancelAllTokensAllocator();
            _result = false;
            _resultLock = new object();
        }

        public event EventHandler? Synchronized;

        public bool IsSynchronized
        {
            get
            {
                lock (_resultLock)
                {
                    return _result;
                }
            }
        }

        public void Initialize()
        {
            _serviceCommunication.Establish += OnEstablish;
            _serviceCommunication.Drop += OnDrop;
        }

        public async ValueTask DisposeAsync()
        {
            await _taskQueue.DisposeAsync().ConfigureAwait(false);

            Dispose();
        }

        public void Dispose()
        {
            _serviceCommunication.Establish -= OnEstablish;
            _serviceCommunication.Drop -= OnDrop;
        }

        private void OnEstablish(object sender, EventArgs e)
        {
            _taskQueue.Enqueue(OnCommunicationEstablished);
        }

        private void OnDrop(object sender, DropEventArgs e)
        {
            // Cancelling lets a run in progress stop at its next token check.
            _cancelAllTokensAllocator.Cancel();

            lock (_resultLock)
            {
                _result = false;
            }
        }

        void IServiceSynchronizationActionRegistrar.Register(IServiceSynchronizationAction action, int priority)
        {
            Check.NotNull(action, nameof(action));

            _actionMap.Add(priority, action);
        }

        private async Task OnCommunicationEstablished()
        {
            // Disposing the provider when the method ends releases the token from the allocator.
            using var cancellationTokenProvider = _cancelAllTokensAllocator.AllocateCancellationToken(out var cancellationToken);

            try
            {
                var results = new List<bool>();

                foreach (var action in _actionMap.Values)
                {
                    // Checked before each action, so a drop between actions ends the run without
                    // calling the rest.
                    cancellationToken.ThrowIfCancellationRequested();

                    var result = await action.SynchronizeAsync(cancellationToken).ConfigureAwait(false);
                    results.Add(result);
                }

                // With no registered actions, TrueForAll on the empty list is true, so each
                // establish sets the flag and raises Synchronized. If any action returns false,
                // _result stays unchanged and no event is raised.
                if (results.TrueForAll(r => r))
                {
                    lock (_resultLock)
                    {
                        _result = true;
                    }

                    Synchronized?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
