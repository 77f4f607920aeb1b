/*
 * Checks that resolving RemoteApplicationControl from a container built with the initializing
 * extension starts a wait on a named cross-process event, and that setting that event publishes
 * ApplicationExitEvent on the shared aggregator. The test polls until the event can be set, gives
 * the subscription ten seconds to complete its task source, and disposes the control afterwards.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Foundation.Common.Ipc;
using Prism.Events;
using Unity;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Interface.Events;
using Vpn.Client.Interface.Services;
using Xunit;

namespace Vpn.Client.Interface.Tests
{
    public class RemoteApplicationControlTests
    {
        [Fact]
        public async Task ExitSignalOfThisProcess_PublishesApplicationExit()
        {
            // As the application's container builds it: the initializing extension starts the wait.
            var container = new UnityContainer().AddNewExtension<InitializableContainerExtension>();
            // A singleton, so that the subscription below and the control resolved later use the
            // same aggregator instance.
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            var exit = new TaskCompletionSource<bool>();
            container.Resolve<IEventAggregator>().GetEvent<ApplicationExitEvent>().Subscribe(() => exit.TrySetResult(true));

            var control = container.Resolve<RemoteApplicationControl>();
            try
            {
                // The wait starts on a pool thread; another process signals once the event exists.
                var name = $"Application.Exit.Event.{Process.GetCurrentProcess().Id}";
                var watch = Stopwatch.StartNew();
                // A false result is taken to mean the event does not exist yet, so the loop
                // retries every 20 ms for up to ten seconds.
                while (!IpcEvent.Set(name))
                {
                    Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "The exit event was never created.");
                    await Task.Delay(20);
                }

                // WhenAny returns whichever task finished first, so the assertion passes only if
                // the exit task beat the ten-second delay.
                Assert.Same(exit.Task, await Task.WhenAny(exit.Task, Task.Delay(TimeSpan.FromSeconds(10))));
            }
            finally
            {
                // Disposed in finally, so a failed assertion still releases the control.
                control.Dispose();
            }
        }
    }
}
