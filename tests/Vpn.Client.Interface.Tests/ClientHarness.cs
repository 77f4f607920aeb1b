/*
 * Builds a Unity container in the same order the client does: first the desktop services module
 * and the interface module, then test objects for the product, user, network, adapters and
 * dialogs. One ServiceLink singleton implements all three service-facing interfaces, and the
 * constructor connects it before returning. Each harness gets its own temporary data directory,
 * which Dispose removes after disposing the container. Tests steer a run through Network,
 * Adapters, User and Confirmation. They read the outcome from Errors, Alerts, Confirmation.Texts
 * and Service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Networking;
using Foundation.Rpc.Client;
using Foundation.Sdk;
using Foundation.Vpn;
using Foundation.Vpn.Diagnostics;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity.Ioc;
using Unity;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Interface.Services;
using Vpn.Client.Rpc;
using Vpn.Client.Services;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.VirtualLocation;

namespace Vpn.Client.Interface.Tests
{
    /// <summary>
    /// The client's container as the application fills it: the services module of the desktop
    /// client and the interface module, over the VPN service stand-in. What the product, the
    /// machine and the screens supply is given by the test.
    /// </summary>
    internal sealed class ClientHarness : IDisposable
    {
        /// <summary>
        /// A fresh GUID per harness keeps repeated or parallel tests from sharing persisted data.
        /// Dispose deletes the directory only if something created it.
        /// </summary>
        private readonly string _dataDirectory = Path.Combine(Path.GetTempPath(), "vpn-client-interface-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// User, Network, Adapters and the recorders are built in property initializers. These run
        /// before this body, so they already exist when they are registered below.
        /// </summary>
        public ClientHarness()
        {
            // The extension serves both as the IContainerRegistry used for registration and as the
            // holder of the IUnityContainer the tests resolve from, so both views act on one
            // container.
            var extension = new UnityContainerExtension();
            Container = extension.Instance;
            Container.AddNewExtension<InitializableContainerExtension>();
            IContainerRegistry registry = extension;
            registry.RegisterSingleton<IEventAggregator, EventAggregator>();
            registry.RegisterSingleton<VpnServiceStandIn>();
            // A single instance answers for all three interfaces. Management commands, service
            // communication and callback subscriptions therefore share the link that the
            // constructor connects.
            registry.RegisterSingleton(new[] { typeof(IServiceManagement), typeof(IServiceCommunication), typeof(ICallbackObservable) }, typeof(ServiceLink));
            // The modules register first. Unity resolves the last unnamed registration of a type,
            // so the instances below replace whatever the modules registered for the same
            // interfaces.
            new DesktopServicesModule().RegisterTypes(registry);
            new ClientInterfaceModule().RegisterTypes(registry);

            // Persisted client data goes to the per-harness directory, so each test starts with
            // none.
            registry.RegisterInstance<IDataContainer>(new FileDataContainer(_dataDirectory));
            registry.RegisterInstance<IProductInstance>(new TestProductInstance());
            registry.RegisterInstance<IProductSettings>(new TestProductSettings());
            registry.RegisterInstance<IConnectionServiceSettings>(new TestConnectionServiceSettings());
            registry.RegisterInstance<IVirtualLocationService>(new TestVirtualLocationService());
            registry.RegisterInstance<IUserService>(User);
            registry.RegisterInstance<INetworkConnectivityProvider>(Network);
            // The lambda returns the live Adapters list, not a copy. Adapters a test adds after
            // construction are therefore visible whenever the detection calls it.
            registry.RegisterInstance<IConnectedVpnDetectionService>(new ConnectedVpnDetectionService(() => Adapters));
            // The generic parameter is inferred from Errors.Proxy, so the recording proxy is
            // registered as IErrorNotificationService.
            registry.RegisterInstance(Errors.Proxy);
            registry.RegisterInstance<IAlertService>(Alerts);
            registry.RegisterInstance<IConfirmationDialogService>(Confirmation);

            // The link to the service is up, as it is once the client has started.
            Container.Resolve<ServiceLink>().Connect();
        }

        public IUnityContainer Container { get; }

        /// <summary>
        /// Resolved on each access, but registered as a singleton, so every access yields the one
        /// instance the container holds.
        /// </summary>
        public VpnServiceStandIn Service => Container.Resolve<VpnServiceStandIn>();

        public TestUserService User { get; } = new TestUserService();

        public TestNetwork Network { get; } = new TestNetwork();

        /// <summary>The adapters of this machine as the VPN detection reads them.</summary>
        public List<NetworkInterface> Adapters { get; } = new List<NetworkInterface>();

        public RecordingProxy<IErrorNotificationService> Errors { get; } = new RecordingProxy<IErrorNotificationService>();

        public RecordingAlertService Alerts { get; } = new RecordingAlertService();

        public AnsweringConfirmationDialogService Confirmation { get; } = new AnsweringConfirmationDialogService();

        public void Dispose()
        {
            // The container is disposed before its data directory is removed; the recursive delete
            // also removes any files inside.
            Container.Dispose();
            if (Directory.Exists(_dataDirectory))
            {
                Directory.Delete(_dataDirectory, true);
            }
        }
    }

    /// <summary>
    /// Fixed product identity. DisplayName "ZenneBex" is the name NotifierTests expects in the
    /// formatted alert, notification and confirmation texts.
    /// </summary>
    internal sealed class TestProductInstance : IProductInstance
    {
        public string PrimaryCanonicalName => "zennebex";
        public string TrackingAppName => "zennebex";
        public string PartnerApiCarrierID => "zennebex";
        public string FullImageName => string.Empty;
        public string DisplayName => "ZenneBex";
        public ICollection<string> AlternativeCanonicalNames => new[] { "zennebex" };
        public string Brand => "selnerex";
        public Version Version => new Version(1, 0);
        public int Release => 0;
        public string PackageId => "test";
        public IValueProvider<string> Channel => ValueProvider.Create(string.Empty);
        public IValueProvider<string> ServiceDiscoveryChannel => ValueProvider.Create(string.Empty);
        public IValueProvider<string> Tag => ValueProvider.Create(string.Empty);
        public IValueProvider<string> DeviceHash => ValueProvider.Create("device");
    }

    internal sealed class TestProductSettings : IProductSettings
    {
        /// <summary>
        /// "us" matches the location the tests connect to and the current location of
        /// TestVirtualLocationService.
        /// </summary>
        public string DefaultVirtualLocationCode => "us";
    }

    internal sealed class TestConnectionServiceSettings : IConnectionServiceSettings
    {
        public bool ReconnectOnPremiumUserSignOut => false;
    }

    /// <summary>
    /// Every location query answers from CurrentLocation alone. The two events are never raised,
    /// since only this class could raise them and it does not.
    /// </summary>
    internal sealed class TestVirtualLocationService : IVirtualLocationService
    {
        public event ValueEventHandler<VpnLocation> CurrentLocationChanged;
        public event ValueEventHandler<IReadOnlyCollection<VpnLocation>> AvailableLocationsChanged;
        public IReadOnlyCollection<VpnLocation> AvailableLocations => new[] { CurrentLocation };
        public VpnLocation CurrentLocation { get; set; } = new VpnLocation("us");
        public VpnLocation DefaultLocation => CurrentLocation;
        public Task<bool> UpdateQuickLocations(string locationCode) => Task.FromResult(true);
        public Task<string[]> GetQuickLocations() => Task.FromResult(new string[0]);
        public Task<ICollection<VpnLocation>> GetFreeLocationsAsync() => Task.FromResult<ICollection<VpnLocation>>(new[] { CurrentLocation });
        public Task<string[]> GetFavoriteLocations() => Task.FromResult(new string[0]);
        public Task<bool> UpdateFavoriteLocations(string[] favoriteLocations) => Task.FromResult(true);
    }

    /// <summary>
    /// SignedIn is always false, and neither event is ever raised, so setting UserType changes the
    /// value without notifying any subscriber.
    /// </summary>
    internal sealed class TestUserService : IUserService
    {
        public event ValueEventHandler<bool> SignedInChanged;
        public event ValueEventHandler<UserType> UserTypeChanged;
        public bool SignedIn => false;
        public UserType UserType { get; set; } = UserType.Free;
    }

    /// <summary>Whether this machine reaches the network.</summary>
    internal sealed class TestNetwork : INetworkConnectivityProvider
    {
        /// <summary>
        /// Defaults to online. WaitForInternetConnection answers at once with the current value and
        /// ignores both the timeout and the cancellation token.
        /// </summary>
        public bool IsConnectedToInternet { get; set; } = true;

        public Task<bool> WaitForInternetConnection(TimeSpan timeout, CancellationToken cancellationToken) => Task.FromResult(IsConnectedToInternet);
    }

    /// <summary>An adapter of another VPN product.</summary>
    internal sealed class TunnelAdapter : NetworkInterface
    {
        /// <summary>
        /// Reports itself as an up tunnel named tun0. The description given here is what
        /// NotifierTests expects to see in the another-VPN confirmation text.
        /// </summary>
        public TunnelAdapter(string description)
        {
            Description = description;
        }

        public override string Name => "tun0";
        public override string Description { get; }
        public override OperationalStatus OperationalStatus => OperationalStatus.Up;
        public override NetworkInterfaceType NetworkInterfaceType => NetworkInterfaceType.Tunnel;
    }

    internal sealed class RecordingAlertService : IAlertService
    {
        public List<(string Message, string Placement)> Errors { get; } = new List<(string, string)>();

        /// <summary>
        /// Both error kinds go into one list as (message, placement): the action title and command
        /// are dropped, and successes are not recorded.
        /// </summary>
        public void ShowError(string message, string placement) => Errors.Add((message, placement));

        public void ShowErrorWithAction(string message, string actionTitle, ICommand actionCommand, string placement) => Errors.Add((message, placement));

        public void ShowSuccess(string message, string placement)
        {
        }
    }

    /// <summary>The user's answer to each confirmation dialog: true declines the action.</summary>
    internal sealed class AnsweringConfirmationDialogService : IConfirmationDialogService
    {
        public bool Answer { get; set; }

        public List<string> Texts { get; } = new List<string>();

        /// <summary>
        /// Each text is recorded before answering, so a test can count the dialogs even when the
        /// answer stops the action. The button labels are ignored.
        /// </summary>
        public Task<bool> ShowConfirmationDialog(string title, string text, string placementKey, string cancelButtonLabel = null, string confirmButtonLabel = null)
        {
            Texts.Add(text);
            return Task.FromResult(Answer);
        }
    }

    /// <summary>An implementation of <typeparamref name="T"/> that records the names of the methods called.</summary>
    internal sealed class RecordingProxy<T> : RealProxy
    {
        /// <summary>
        /// GetTransparentProxy gives an object typed as T that routes every call to Invoke, through
        /// .NET Framework remoting.
        /// </summary>
        public RecordingProxy()
            : base(typeof(T))
        {
            Proxy = (T)GetTransparentProxy();
        }

        public T Proxy { get; }

        public List<string> Calls { get; } = new List<string>();

        /// <summary>
        /// Each call is recorded by method name only and completes at once with a null return value
        /// and no out arguments. The lock keeps concurrent calls from interleaving their writes to
        /// the list.
        /// </summary>
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            lock (Calls)
            {
                Calls.Add(call.MethodName);
            }

            return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
        }
    }
}
