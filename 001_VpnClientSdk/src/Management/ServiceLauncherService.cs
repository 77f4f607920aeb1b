/*
 * Keeps the service application running while the client is alive. Initialize hooks the
 * connection's establish and drop events and starts a launch attempt on the thread pool. Each
 * attempt is enqueued on a TaskQueue with a token from a shared allocator. It loops through
 * launching the service, sending a connection-state query and waiting 500 ms until the connection
 * is established or the token is cancelled. An Establish event cancels the allocator's tokens to
 * end that loop, while a Drop event starts a fresh attempt. DisposeAsync unhooks the handlers,
 * cancels pending work, awaits the queue's disposal and then stops the service; Dispose does
 * nothing.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common.Threading;
using Foundation.Composition;
using Foundation.Rpc;
using Foundation.Rpc.Client;
using NLog;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Sdk.Management
{
    internal sealed class ServiceLauncherService
        : IContainerScopeService
        , IAsyncDisposable
        , IDisposable
    {
        /// <summary>
        /// Pause between launch attempts in the retry loop.
        /// </summary>
        private static readonly TimeSpan Delay = TimeSpan.FromMilliseconds(500);

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IServiceCommunication _serviceCommunication;

        private readonly IServiceLauncher _serviceLauncher;

        private readonly IServiceManagement _serviceManagement;

        /// <summary>
        /// Cancel on this allocator cancels the tokens it handed out; both HandleEstablish and
        /// DisposeAsync use it to end running launch loops.
        /// </summary>
        private readonly CancelAllTokensAllocator _tokenAllocator;

        private readonly TaskQueue _taskQueue;

        public ServiceLauncherService(
            [NotNull] IServiceCommunication serviceCommunication,
            [NotNull] IServiceLauncher serviceLauncher,
            [NotNull] IServiceManagement serviceManagement)
        {
            Check.NotNull(serviceCommunication, nameof(serviceCommunication));
            Check.NotNull(serviceLauncher, nameof(serviceLauncher));
            Check.NotNull(serviceManagement, nameof(serviceManagement));

            _serviceCommunication = serviceCommunication;
            _serviceLauncher = serviceLauncher;
            _serviceManagement = serviceManagement;

            _tokenAllocator = new CancelAllTokensAllocator();
            _taskQueue = new TaskQueue();
        }

        public void Initialize()
        {
            _serviceCommunication.Establish += HandleEstablish;
            _serviceCommunication.Drop += HandleDrop;

            Task.Run(LaunchServiceIfNeedAsync);
        }

        public async ValueTask DisposeAsync()
        {
            _serviceCommunication.Establish -= HandleEstablish;
            _serviceCommunication.Drop -= HandleDrop;

            // Cancelling before awaiting the queue lets a running loop exit at its next check
            // instead of waiting for a connection.
            _tokenAllocator.Cancel();
            await _taskQueue.DisposeAsync().ConfigureAwait(false);

            // Stop is called only after the queued launch work was cancelled and the queue's
            // disposal completed.
            if (!_serviceLauncher.Stop())
            {
                Logger.Error("Failed to stop service application.");
            }
        }

        public void Dispose()
        {
        }

        private async Task LaunchServiceIfNeedAsync()
        {
            // The cancellation source is disposed once the enqueued work has finished and the
            // await returns.
            using (var cancellationSource = _tokenAllocator.AllocateCancellationToken(out var cancellation))
            {
                await _taskQueue.Enqueue(DoLaunchServiceIfNeedAsync, cancellation).ConfigureAwait(false);
            }
        }

        private async Task DoLaunchServiceIfNeedAsync(CancellationToken cancellation)
        {
            try
            {
                // If the connection is already established, nothing is launched, so a Drop
                // followed quickly by reconnection does no work.
                while (!_serviceCommunication.IsEstablished && !cancellation.IsCancellationRequested)
                {
                    // A failed launch is only logged; the loop keeps retrying every Delay until
                    // connected or cancelled.
                    if (!await _serviceLauncher.Launch().ConfigureAwait(false))
                    {
                        Logger.Error("Failed to start service application.");
                    }

                    // Checking here stops a cancelled attempt from sending the query or delaying;
                    // the resulting OperationCanceledException is swallowed below.
                    cancellation.ThrowIfCancellationRequested();

                    HintConnectionStateChanged();
                    await Task.Delay(Delay, cancellation).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void HandleDrop(object sender, EventArgs e)
        {
            Logger.Trace("Handle drop message.");
            // The new attempt runs on the thread pool, so the handler returns without waiting for
            // the launch loop.
            Task.Run(LaunchServiceIfNeedAsync);
        }

        private void HandleEstablish(object sender, EventArgs e)
        {
            Logger.Trace("Handle establish message.");
            // Cancels every outstanding token, ending any launch loop at its next cancellation
            // check.
            _tokenAllocator.Cancel();
        }

        private void HintConnectionStateChanged()
        {
            try
            {
                // Sends can fail while the service is not yet reachable; such failures are ignored
                // and the loop simply tries again.
                _serviceManagement.SendQuery(
                    new ConnectionStateQuery());
            }
            catch (ServiceCommunicationException)
            {
            }
        }
    }
}
