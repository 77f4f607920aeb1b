/*
 * Runs GprEventTracker, wired by TrackingComponent and GprTrackingComponent, against a local
 * GprTrackingServer that discovery returns as the only domain, with offline storage in a temporary
 * folder. The test tracks events, flushes, and reads the batches the server received. It then
 * stops the server to show that a flush keeps unsent events, restarts it to deliver them, and
 * builds a second registry over the same folder to deliver an event the first registry left
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Common.Data;
using Foundation.Common.Web;
using Foundation.Composition;
using Foundation.Composition.SimpleInjector;
using Foundation.Sdk;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.Gpr;
using Foundation.Tracking;
using Foundation.Tracking.Distribution.Events;
using Vpn.Common.Sdk.Tracking.Gpr;
using Xunit;

namespace Vpn.Client.Sdk.Tests
{
    public sealed class GprTrackingTests : IDisposable
    {
        /// <summary>
        /// Sent as the batch's ApiKey, which the first assertion checks.
        /// </summary>
        private const string Topic = "test-topic";

        private readonly GprTrackingServer.GprTrackingServer _server;
        /// <summary>
        /// One folder for the test instance; both registries in the test use it, which is what
        /// carries stored events from one tracker to the next.
        /// </summary>
        private readonly string _dataPath;

        public GprTrackingTests()
        {
            _server = new GprTrackingServer.GprTrackingServer(TestSupport.FreePort());
            _server.Start();
            _dataPath = TestSupport.NewTempDirectory();
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public async Task BatchesEventsAndKeepsThemWhileTheEndpointIsDown()
        {
            using (var registry = Compose())
            {
                var tracker = registry.GetInstance<GprEventTracker>();
                // Added after the tracker is resolved, yet the third event's data carries it.
                registry.GetInstance<ISuperPropertyAppender>().AddGlobalProperty("_osplat", "windows");

                tracker.Track("first", new Dictionary<string, object> { ["a"] = 1 });
                tracker.Track("second", null);
                tracker.Track("third", null);
                await tracker.Flush();

                var batch = Assert.Single(_server.Batches);
                Assert.Equal(Topic, batch.ApiKey);
                Assert.Equal(new[] { "first", "second", "third" }, batch.Events.Select(x => (string)x["name"]));
                // Sequence numbers start at 1 and follow the tracking order; JSON integers are
                // read as long.
                Assert.Equal(new long[] { 1, 2, 3 }, batch.Events.Select(x => (long)x["data"]["Sequence"]));
                Assert.Equal(1, (int)batch.Events[0]["data"]["a"]);
                Assert.Equal("windows", (string)batch.Events[2]["data"]["_osplat"]);

                _server.Stop();
                tracker.Track("offline-1", null);
                tracker.Track("offline-2", null);
                await tracker.Flush();
                // While the server is stopped the flush delivers nothing, and the server still
                // holds one batch.
                Assert.Single(_server.Batches);

                _server.Start();
                await tracker.Flush();
                // After the restart the two offline events arrive together as the second batch, in
                // tracking order.
                Assert.Equal(new[] { "offline-1", "offline-2" }, _server.Batches[1].Events.Select(x => (string)x["name"]));

                _server.Stop();
                tracker.Track("stored", null);
                await tracker.Flush();
            }

            // A new tracker over the same offline storage sends what the last one could not.
            _server.Start();
            using (var registry = Compose())
            {
                var tracker = registry.GetInstance<GprEventTracker>();
                await tracker.Flush();
                // The server kept its batch list across stop and start, so this third batch holds
                // only the event stored by the first tracker.
                Assert.Equal("stored", (string)Assert.Single(_server.Batches[2].Events)["name"]);
            }
        }

        private ContainerServiceRegistry Compose()
        {
            // The same catalog goes to the registry and to GprTrackingComponent, so both use one
            // set of value providers.
            var catalog = new ValueProviderCatalog();
            return new SimpleInjectorCompositor()
                .Create("Test")
                .AddComponent(new TrackingComponent())
                .AddComponent(CompositionComponent.Create(x => x
                    .RegisterInstance<IValueProviderCatalog>(catalog)
                    .RegisterInstance<IServiceConfigurationDiscoverer<GprDomains>>(new Discoverer(new GprDomains(new[] { _server.BaseAddress })))
                    .RegisterInstance<IPathCatalog>(new PathCatalog(_dataPath))
                    .RegisterSingleton<IHttpChannelMessageHandlerFactory, HttpChannelMessageHandlerFactory>()
                    .RegisterSingleton<IHttpChannelFactory, HttpChannelFactory>()))
                .AddComponent(new GprTrackingComponent(Topic, catalog))
                .Build();
        }

        private sealed class Discoverer : IServiceConfigurationDiscoverer<GprDomains>
        {
            /// <summary>
            /// The given domains serve as the default and as the one value the observable hands
            /// out.
            /// </summary>
            public Discoverer(GprDomains configuration) => DefaultConfiguration = configuration;

            public GprDomains DefaultConfiguration { get; }

            /// <summary>
            /// Every subscriber gets the configuration at once and no later change.
            /// </summary>
            public IObservable<GprDomains> GetObservable() => new SingleValueObservable<GprDomains>(DefaultConfiguration);
        }

        internal sealed class PathCatalog : IPathCatalog
        {
            /// <summary>
            /// All four paths point at the one folder, so any of them the tracker uses for storage
            /// lies under the test's data path.
            /// </summary>
            public PathCatalog(string path) => WriteRootCommonDataPath = ApplicationCommonDataPath = ApplicationLocalDataPath = ApplicationInstallationPath = path;

            public string ApplicationCommonDataPath { get; }

            public string ApplicationLocalDataPath { get; }

            public string WriteRootCommonDataPath { get; }

            public string ApplicationInstallationPath { get; }
        }
    }
}
