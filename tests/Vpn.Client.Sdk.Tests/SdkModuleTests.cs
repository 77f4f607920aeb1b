using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Data.Persistence.Registry;
using Foundation.Composition;
using Foundation.Rpc.Client;
using Foundation.ServiceDiscovery;
using Foundation.Tracking;
using Newtonsoft.Json.Linq;
using Vpn.Common.Sdk.Tracking.Gpr;
using Foundation.Sdk;
using Foundation.Sdk.Features;
using Foundation.Vpn.BandwidthLimit;
using Prism.Unity.Ioc;
using Unity;
using Vpn.Client.Rpc;
using Vpn.Client.Sdk.Management;
using Vpn.Common.Rpc.Callbacks;
using Xunit;

namespace Vpn.Client.Sdk.Tests
{
    public sealed class SdkModuleTests
    {
        [Fact]
        public async Task TheModuleJoinsTheSdkComponentsIntoTheApplicationContainer()
        {
            var module = new TestSdkModule();
            var container = await StartAsync(module);

            // A flag this process does not know is asked of the VPN service.
            var feature = new FeatureKey("SdkModuleTestFeature");
            container.Instance.Resolve<VpnServiceStandIn>().SetFeature(feature, true);
            Assert.True(container.Instance.Resolve<IFeatureManager>().IsFeatureEnabled(feature));
            Assert.Equal(Vpn.Common.Rpc.ConnectionState.Disconnected, container.Instance.Resolve<IServiceManagement>().Request<Vpn.Common.Rpc.Queries.ConnectionStateResponse>(new Vpn.Common.Rpc.Queries.ConnectionStateQuery()).ConnectionState);

            // The virtual location starts at the product's default and is kept in the user's data
            // container, which the application container hands out too.
            var virtualLocation = (IValuable<string>)container.Instance.Resolve<IValueProviderCatalog>().Get<string>("VirtualLocation");
            Assert.Equal("tr", virtualLocation.Value);
            virtualLocation.Value = "de";
            Assert.True(container.Instance.Resolve<IDataContainer>().TryRead("VirtualLocation", out string stored));
            Assert.Equal("de", stored);

            // The tunnel's state is published as the "traffic diverted" value.
            container.Instance.Resolve<VpnServiceStandIn>().Callbacks.Raise(new ConnectionStateChangedCallback { ConnectionState = Vpn.Common.Rpc.ConnectionState.Connected });
            Assert.True((bool)container.Instance.Resolve<IValueProviderCatalog>().Get<Foundation.Common.Bool>(ValueProviders.IsTrafficDivertedValueProviderName).Value);

            // At exit the application finalizes the SDK registry, and the launcher stops the service.
            await container.Instance.Resolve<IServiceRegistryFinalizer>().Execute();
            Assert.True(module.Launcher.Stopped);
        }

        [Fact]
        public async Task TheBandwidthLimitOfTheServiceReachesTheApplication()
        {
            var container = await StartAsync(new TestSdkModule());
            var bandwidth = container.Instance.Resolve<IBandwidth24HoursService>();
            var events = container.Instance.Resolve<IBandwidthEvents>();
            var notified = new TaskCompletionSource<BandwidthNotificationData>();
            events.BandwidthNotification += (sender, e) => notified.TrySetResult(e.Value);

            // A free user has the daily limit.
            Assert.True(bandwidth.IsEnabled);
            Assert.False((await bandwidth.QueryBandwidthFor24Hours(default)).IsLimitReached);

            container.Instance.Resolve<VpnServiceStandIn>().Callbacks.Raise(new BandwidthNotificationCallback
            {
                BandwidthNotification = new Vpn.Common.Rpc.BandwidthNotificationData
                {
                    NotificationType = Vpn.Common.Rpc.BandwidthNotificationType.BandwidthBlocked,
                    Usage = 100,
                    IsLimitReached = true
                }
            });
            await notified.Task.WithTimeout();

            Assert.Equal(BandwidthNotificationType.LimitReached, notified.Task.Result.NotificationType);
            Assert.Equal(100, notified.Task.Result.Usage);
            Assert.True(notified.Task.Result.IsLimitReached);

            await ((IAsyncDisposable)container.Instance.Resolve<IServiceRegistry>()).DisposeAsync();
        }

        [Fact]
        public async Task TheTrackerSendsToTheGprEndpointOfTheShippedDiscoveryFileAndFlushesAtExit()
        {
            var discovery = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LocalConfigurationProvider.DefaultFileName)));
            using var server = new GprTrackingServer.GprTrackingServer(new Uri((string)discovery["GprDomains"]["Domains"][0]).Port);
            server.Start();
            // The GPR tracking the product adds to the SDK, as its own SDK module does.
            var container = await StartAsync(new TestSdkModule(values => CompositionComponent.Create(x => x
                .AddComponent(new GprTrackingComponent("sdk-module-test", values))
                .RegisterInstance<IPathCatalog>(new GprTrackingTests.PathCatalog(TestSupport.NewTempDirectory())))));

            container.Instance.Resolve<IEventTracker>().Track("tracked-by-the-program", null);
            // The exit path disposes the SDK registry, which flushes the tracker.
            await container.Instance.Resolve<IServiceRegistryFinalizer>().Execute().WithTimeout();

            Assert.Equal("tracked-by-the-program", (string)Assert.Single(server.Batches.SelectMany(x => x.Events))["name"]);
        }

        /// <summary>Starts the module as the application does, and waits for the link to the service.</summary>
        private static async Task<UnityContainerExtension> StartAsync(TestSdkModule module)
        {
            var container = new UnityContainerExtension();

            module.RegisterTypes(container);
            module.OnInitialized(container);

            // The application container hands out what only the SDK registry knows.
            var communication = container.Instance.Resolve<IServiceCommunication>();
            var established = new TaskCompletionSource<bool>();
            communication.Establish += (sender, e) => established.TrySetResult(true);
            if (!communication.IsEstablished)
            {
                await established.Task.WithTimeout();
            }

            return container;
        }
    }
}
