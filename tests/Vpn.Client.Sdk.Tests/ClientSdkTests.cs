using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Data.Persistence.Registry;
using Foundation.Composition;
using Foundation.Rpc.Client;
using Foundation.Sdk;
using Vpn.Client.Sdk.Synchronization;
using Xunit;

namespace Vpn.Client.Sdk.Tests
{
    public sealed class ClientSdkTests
    {
        [Fact]
        public void DataContainersKeepAWrittenValueAcrossANewContainer()
        {
            // Both catalogs share this factory; a new directory per run keeps values from earlier
            // runs out.
            var factory = new RegistryDataContainerFactory(TestSupport.NewTempDirectory());
            var product = new ProductInfo();

            using (var catalog = new ClientDataContainerCatalog(factory, product))
            {
                // The second argument is the default returned until something is written, so "tr"
                // is replaced by "de" here.
                catalog.UserDataContainer.CreateValuable("VirtualLocation", "tr").Value = "de";
                catalog.UserDataContainer.Open("settings").CreateSecureValuable("token", string.Empty).Value = "secret-token";
                catalog.SystemDataContainer.CreateValuable("release.channel", string.Empty).Value = "beta";
            }

            using (var catalog = new ClientDataContainerCatalog(factory, product))
            {
                Assert.Equal("de", catalog.UserDataContainer.CreateValuable("VirtualLocation", "tr").Value);
                Assert.Equal("secret-token", catalog.UserDataContainer.Open("settings").CreateSecureValuable("token", string.Empty).Value);
                Assert.Equal("beta", catalog.SystemDataContainer.CreateValuable("release.channel", string.Empty).Value);
                // The user's and the machine's containers are apart.
                Assert.False(catalog.SystemDataContainer.TryRead("VirtualLocation", out string _));
                // A secure value never written gives back the default passed in, here the empty
                // string.
                Assert.Equal(string.Empty, catalog.UserDataContainer.CreateSecureValuable("never-written", string.Empty).Value);
            }
        }

        [Fact]
        public async Task SynchronizationRunsItsActionsInPriorityOrderOnceTheLinkIsUp()
        {
            var communication = new ServiceCommunication();
            var manager = new ServiceSynchronizationManager(communication);
            // Called before any action is registered or any link event raised, as in the other
            // synchronization test.
            manager.Initialize();
            var order = new List<string>();
            ((IServiceSynchronizationActionRegistrar)manager)
                .Register(10, new Action(() => order.Add("second"), true))
                .Register(0, new Action(() => order.Add("first"), true));
            // TrySetResult ignores a second completion, so a repeated Synchronized event cannot
            // throw in the handler.
            var synchronized = new TaskCompletionSource<bool>();
            manager.Synchronized += (sender, e) => synchronized.TrySetResult(true);

            Assert.False(manager.IsSynchronized);
            // RaiseEstablish sets IsEstablished before invoking handlers, so the manager sees the
            // link as up when it reacts.
            communication.RaiseEstablish();
            await synchronized.Task.WithTimeout();

            // Priority 0 was registered after priority 10 yet ran first, so the lower number goes
            // first whatever the registration order.
            Assert.Equal(new[] { "first", "second" }, order);
            Assert.True(manager.IsSynchronized);

            // The drop is raised synchronously, and IsSynchronized is already false when the call
            // returns.
            communication.RaiseDrop();
            Assert.False(manager.IsSynchronized);
        }

        [Fact]
        public async Task SynchronizationFailsWhenAnActionFailsAndStopsOnADrop()
        {
            var communication = new ServiceCommunication();
            var manager = new ServiceSynchronizationManager(communication);
            manager.Initialize();
            // This action returns false at priority 0, and the test still waits for the priority 1
            // action to start, so a failed action does not stop the later ones from running.
            var failing = new Action(() => { }, false);
            var blocking = new BlockingAction();
            ((IServiceSynchronizationActionRegistrar)manager).Register(0, failing).Register(1, blocking);
            var raised = false;
            manager.Synchronized += (sender, e) => raised = true;

            communication.RaiseEstablish();
            await blocking.Started.Task.WithTimeout();
            // The drop arrives while BlockingAction is waiting, and the test expects its
            // cancellation token to fire.
            communication.RaiseDrop();
            await blocking.Cancelled.Task.WithTimeout();
            // Disposed before the assertions, so the manager's run has ended when they are
            // checked.
            await manager.DisposeAsync();

            // Synchronized is not raised, since one action returned false and the other was
            // cancelled.
            Assert.False(raised);
            Assert.False(manager.IsSynchronized);
        }

        private sealed class Action : IServiceSynchronizationAction
        {
            private readonly System.Action _run;
            private readonly bool _result;

            public Action(System.Action run, bool result)
            {
                _run = run;
                _result = result;
            }

            /// <summary>
            /// Runs the delegate synchronously and returns a finished task; the token is not used.
            /// </summary>
            public Task<bool> SynchronizeAsync(CancellationToken cancellationToken)
            {
                _run();
                return Task.FromResult(_result);
            }
        }

        private sealed class BlockingAction : IServiceSynchronizationAction
        {
            public TaskCompletionSource<bool> Started { get; } = new TaskCompletionSource<bool>();

            public TaskCompletionSource<bool> Cancelled { get; } = new TaskCompletionSource<bool>();

            public async Task<bool> SynchronizeAsync(CancellationToken cancellationToken)
            {
                Started.TrySetResult(true);
                try
                {
                    // Timeout.Infinite sets no time limit, so this returns only when the token is
                    // cancelled.
                    await Task.Delay(Timeout.Infinite, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Cancelled.TrySetResult(true);
                    // Rethrown so the manager sees a cancellation rather than a true result.
                    throw;
                }

                return true;
            }
        }

        /// <summary>The client's link to the service, raised by the test.</summary>
        private sealed class ServiceCommunication : IServiceCommunication
        {
            /// <summary>
            /// Changed only by the two Raise methods below.
            /// </summary>
            public bool IsEstablished { get; private set; }

            public event EventHandler Establish;

            public event EventHandler<DropEventArgs> Drop;

            public void RaiseEstablish()
            {
                IsEstablished = true;
                Establish?.Invoke(this, EventArgs.Empty);
            }

            public void RaiseDrop()
            {
                IsEstablished = false;
                Drop?.Invoke(this, new DropEventArgs());
            }
        }

        private sealed class ProductInfo : IStaticProductInfo
        {
            public string PrimaryCanonicalName => "TestProduct";

            public string TrackingAppName => "test";

            public string PartnerApiCarrierID => "test";
        }
    }

    internal static class TaskTimeoutExtensions
    {
        public static async Task WithTimeout(this Task task)
        {
            // WhenAny returns the first task to finish; if the ten-second delay wins, the wait
            // ends in TimeoutException.
            if (await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(10))) != task)
            {
                throw new TimeoutException();
            }

            // WhenAny does not throw for a failed task, so awaiting the task again surfaces its
            // exception or cancellation.
            await task;
        }
    }
}
