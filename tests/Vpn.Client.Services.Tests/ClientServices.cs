/*
 * Builds the client's service container for tests in the order the program does. It writes a
 * per-instance configuration file, starts an Aura auth server on a free port and points the
 * AuraPlatform domains at it. It registers the SDK module, the service link, and the local data,
 * value and product registrations, and last lets DesktopServicesModule register and, unless told
 * otherwise, initialize the services. Tests reach the parts through the properties and Resolve,
 * run synchronization through Synchronizer and read what was tracked or shown from the recording
 * classes. Dispose tears down the container, the VPN service, the Aura server and the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Rpc.Subscription;
using Foundation.Composition;
using Foundation.Rpc.Client;
using Foundation.Sdk;
using Foundation.Sdk.Features;
using Foundation.ServiceDiscovery;
using Foundation.Tracking;
using Foundation.Backend;
using Newtonsoft.Json.Linq;
using Prism.Ioc;
using Prism.Unity;
using Prism.Unity.Ioc;
using Unity;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Rpc;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.Tracking.Kochava;

namespace Vpn.Client.Services.Tests
{
    /// <summary>
    /// The services as the program joins them: the SDK's registrations (the link to the VPN service
    /// stand-in, the backend stand-in, data, values, service discovery), the product's settings, then
    /// <see cref="DesktopServicesModule"/> registers and initializes the services. Service discovery
    /// names an Aura auth stand-in of its own, on a free port.
    /// </summary>
    internal sealed class ClientServices : IDisposable
    {
        /// <summary>
        /// The one module instance serves both RegisterTypes in the constructor and OnInitialized
        /// in Initialize, so initialization runs over the registrations this same instance made.
        /// </summary>
        private readonly DesktopServicesModule _module = new DesktopServicesModule();

        /// <summary>
        /// Passing initialize as false leaves a window to add or replace registrations before
        /// Initialize is called; configure gets the parsed configuration after the Aura domains are
        /// set and before the file is written, so it can add or override keys.
        /// </summary>
        public ClientServices(bool initialize = true, string productDefaultLocation = "DE", Action<JObject> configure = null)
        {
            // Each instance gets its own folder under the temp path, named from a new GUID, so two
            // containers never share data or configuration files.
            DataPath = Path.Combine(Path.GetTempPath(), "vcs-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            var configuration = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LocalConfigurationProvider.DefaultFileName)));
            Aura = new AuraAuthServer.AuraAuthServer(Vpn.Client.Sdk.Tests.TestSupport.FreePort());
            Aura.Start();
            // The Aura server's address replaces the AuraPlatform domains, so the server is
            // created and started before the configuration is written.
            configuration["AuraPlatform"]["Domains"] = new JArray(Aura.BaseAddress);
            configure?.Invoke(configuration);
            ConfigurationPath = Path.Combine(DataPath, LocalConfigurationProvider.DefaultFileName);
            // The copy written into the data folder, not the one beside the test binaries, is what
            // the LocalConfigurationProvider instances built from ConfigurationPath read.
            File.WriteAllText(ConfigurationPath, configuration.ToString());

            var unity = new UnityContainer();
            unity.AddNewExtension<InitializableContainerExtension>();
            Registry = new UnityContainerExtension(unity);
            // The SDK's registry first, as the program's modules start it: what the application
            // container has no registration of (the configuration discoverers) comes from there.
            new Vpn.Client.Sdk.Tests.TestSdkModule(_ => CompositionComponent.Create(x =>
                x.RegisterInstance<ILocalConfigurationProvider>(new LocalConfigurationProvider(ConfigurationPath)))).RegisterTypes(Registry);

            Service = new VpnServiceStandIn { TrafficSamplingInterval = TimeSpan.Zero };
            Link = new ServiceLink(Service);
            // The link is connected before any service is registered or initialized, and the one
            // object is registered under all three interfaces, so management, calls and callbacks
            // go over a single connection.
            Link.Connect();
            Registry.RegisterInstance(typeof(IServiceManagement), Link);
            Registry.RegisterInstance(typeof(IServiceCommunication), Link);
            Registry.RegisterInstance(typeof(ICallbackObservable), Link);

            // The backend client comes from the SDK module's registrations, so this resolve must
            // follow TestSdkModule.RegisterTypes; the cast throws if that registration is not a
            // LocalApiClient.
            Backend = (LocalApiClient)Registry.Resolve(typeof(IApiClient));
            Registry.RegisterInstance(typeof(IDataContainer), new FileDataContainer(DataPath));
            Registry.RegisterInstance(typeof(IValueProviderCatalog), CreateValues(productDefaultLocation));

            // One Synchronizer backs both interfaces: services register their actions through the
            // registrar, and tests run them through SynchronizeAsync.
            Synchronization = new Synchronizer();
            Registry.RegisterInstance(typeof(IServiceSynchronization), Synchronization);
            Registry.RegisterInstance(typeof(IServiceSynchronizationActionRegistrar), Synchronization);
            Registry.RegisterInstance(typeof(IFeatureManager), new NoFeatures());
            Registry.RegisterInstance(typeof(IEventTracker), Tracker);
            Registry.RegisterInstance(typeof(IProductSettings), new ProductSettings(productDefaultLocation));
            Registry.RegisterInstance(typeof(IPathCatalog), new PathCatalog(DataPath));
            Registry.RegisterInstance(typeof(IConnectionServiceSettings), new ConnectionServiceSettings());
            Registry.RegisterInstance(typeof(IDefaultProductsProvider), new DefaultProductsProvider());
            Registry.RegisterInstance(typeof(IAlertService), Alerts);
            Registry.RegisterInstance(typeof(KochavaInfo), KochavaInfo.NoKochavaTracking());

            // Runs after every instance above is registered, so the services it registers resolve
            // against them.
            _module.RegisterTypes(Registry);
            if (initialize)
            {
                Initialize();
            }
        }

        public string ConfigurationPath { get; }

        /// <summary>What the program does once every module has registered.</summary>
        public void Initialize() => _module.OnInitialized(Registry);

        public string DataPath { get; }

        public UnityContainerExtension Registry { get; }

        public VpnServiceStandIn Service { get; }

        public ServiceLink Link { get; }

        public LocalApiClient Backend { get; }

        /// <summary>The Aura auth service the backend signs accounts in at.</summary>
        public AuraAuthServer.AuraAuthServer Aura { get; }

        public Synchronizer Synchronization { get; }

        public RecordingTracker Tracker { get; } = new RecordingTracker();

        public RecordingAlerts Alerts { get; } = new RecordingAlerts();

        public T Resolve<T>() => (T)Registry.Resolve(typeof(T));

        /// <summary>
        /// The container goes first, then the VPN service and the Aura server; a folder delete that
        /// fails with IOException leaves the folder behind instead of failing the test.
        /// </summary>
        public void Dispose()
        {
            Registry.Instance.Dispose();
            Service.Dispose();
            Aura.Dispose();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Waits until the condition holds (the services answer some events on other threads).</summary>
        public static async Task<bool> Eventually(Func<bool> condition, int milliseconds = 5000)
        {
            // Polls every 20 ms until the condition holds, and returns false once the deadline has
            // passed. Because the condition is checked before the deadline, a condition that
            // already holds returns true at once even with zero milliseconds; the default 5000 ms
            // allows about 250 polls. ConfigureAwait(false) lets later checks run on pool threads.
            var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }

                await Task.Delay(20).ConfigureAwait(false);
            }

            return true;
        }

        /// <summary>The values the SDK registers for the services (as its bootstrapper does).</summary>
        private static ValueProviderCatalog CreateValues(string defaultLocation)
        {
            // Each value is registered under its name with a starting value: subscription status
            // and configuration start Undefined, the virtual location at the given default (DE
            // unless the constructor is told otherwise), quick locations at DEFAULT, and the
            // favorite auto-connect location empty.
            var values = new ValueProviderCatalog();
            values.Register("SubscriptionStatus", Valuable.Create(SubscriptionStatus.Undefined));
            values.Register("SubscriptionConfiguration", Valuable.Create(SubscriptionConfiguration.Undefined));
            values.Register("VirtualLocation", Valuable.Create(defaultLocation));
            values.Register("QuickLocations", Valuable.Create("DEFAULT"));
            values.Register("FavoriteAutoConnectLocation", Valuable.Create(string.Empty));
            return values;
        }

        /// <summary>Runs the registered synchronization actions in order when the test says the link is up.</summary>
        internal sealed class Synchronizer : IServiceSynchronization, IServiceSynchronizationActionRegistrar
        {
            /// <summary>
            /// SortedList keeps actions ordered by ascending priority key, so lower numbers run
            /// first; registering a second action under a priority already present throws
            /// ArgumentException.
            /// </summary>
            private readonly SortedList<int, IServiceSynchronizationAction> _actions = new SortedList<int, IServiceSynchronizationAction>();

            public event EventHandler Synchronized;

            public bool IsSynchronized { get; private set; }

            public void Register(IServiceSynchronizationAction action, int priority) => _actions.Add(priority, action);

            /// <summary>
            /// Stops at the first action that returns false, without setting IsSynchronized or
            /// raising Synchronized; with no actions registered it succeeds at once. Nothing resets
            /// IsSynchronized, so after one success a later failed run still reads true.
            /// </summary>
            public async Task<bool> SynchronizeAsync()
            {
                foreach (var action in _actions.Values)
                {
                    if (!await action.SynchronizeAsync(CancellationToken.None))
                    {
                        return false;
                    }
                }

                IsSynchronized = true;
                Synchronized?.Invoke(this, EventArgs.Empty);
                return true;
            }
        }

        internal sealed class RecordingTracker : IEventTracker
        {
            public List<string> Events { get; } = new List<string>();

            public void Track(string eventName, IReadOnlyDictionary<string, object> propertyBag)
            {
                // Locks on the list because tracking may arrive from other threads; only the event
                // name is kept and the property bag is dropped.
                lock (Events) Events.Add(eventName);
            }
        }

        internal sealed class RecordingAlerts : IAlertService
        {
            public List<string> Shown { get; } = new List<string>();

            /// <summary>
            /// Every kind of alert records just its placement, so tests can check where an alert
            /// appeared but not its text or kind.
            /// </summary>
            public void ShowError(string message, string placement) => Shown.Add(placement);

            public void ShowErrorWithAction(string message, string actionTitle, System.Windows.Input.ICommand actionCommand, string placement) => Shown.Add(placement);

            public void ShowSuccess(string message, string placement) => Shown.Add(placement);
        }

        private sealed class NoFeatures : IFeatureManager
        {
            public event EventHandler<FeatureChangedEventArgs> FeatureChanged;

            /// <summary>
            /// Every feature reads as disabled, and FeatureChanged is never raised.
            /// </summary>
            public bool IsFeatureEnabled(FeatureKey featureKey) => false;
        }

        private sealed class ProductSettings : IProductSettings
        {
            public ProductSettings(string defaultLocation) => DefaultVirtualLocationCode = defaultLocation;

            public string DefaultVirtualLocationCode { get; }
        }

        private sealed class PathCatalog : IPathCatalog
        {
            /// <summary>
            /// All four paths point at the data folder, so files the services place by these paths
            /// stay inside it and go away with Dispose.
            /// </summary>
            public PathCatalog(string root) => ApplicationCommonDataPath = ApplicationLocalDataPath = WriteRootCommonDataPath = ApplicationInstallationPath = root;

            public string ApplicationCommonDataPath { get; }

            public string ApplicationLocalDataPath { get; }

            public string WriteRootCommonDataPath { get; }

            public string ApplicationInstallationPath { get; }
        }

        private sealed class ConnectionServiceSettings : IConnectionServiceSettings
        {
            public bool ReconnectOnPremiumUserSignOut => true;
        }

        private sealed class DefaultProductsProvider : IDefaultProductsProvider
        {
            public IReadOnlyCollection<ProductInfo> DefaultProducts { get; } = new[] { new ProductInfo() };
        }
    }
}
