/*
 * Supplies the shared pieces these tests build on. TestSupport provides temp directories, the Aura
 * auth server and subscription values. Recording or fixed implementations of client service
 * interfaces count their calls or keep what they receive. CountingProxy answers defaults for
 * interfaces whose calls only need to succeed. ClientServices wires a Unity container the way the
 * program's modules do, over a fresh settings directory and a ServiceLink to its Service object. A
 * test builds a ClientServices, may replace registrations with Use, resolves what it needs, and
 * afterwards inspects the recording objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Foundation.Common;
using Foundation.Common.Rpc.Subscription;
using Newtonsoft.Json.Linq;
using Prism.Regions;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.ConnectOnAppLaunch;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.PrivacyPolicyUpdate;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.UpdateWall;

namespace ZenneBex.Executable.Tests
{
    /// <summary>
    /// Holds no state of its own, so every caller gets independent results.
    /// </summary>
    internal static class TestSupport
    {
        /// <summary>The tests that run the Aura auth stand-in at its one address, one at a time.</summary>
        public const string AuraCollection = "Aura auth stand-in";

        /// <summary>
        /// Each call creates a new folder named by a fresh GUID under a common temp root, so two
        /// containers never share settings.
        /// </summary>
        public static string NewTempDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), "ZenneBexExecutableTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The Aura auth stand-in at the address the shipped discovery file names, with one account.</summary>
        public static AuraAuthServer.AuraAuthServer StartAura(string alias, string password)
        {
            // Reads the discovery file next to the test assembly and takes the port of the first
            // AuraPlatform domain, so the server listens where the client services call; a file
            // without that path throws here.
            var discovery = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceDiscovery.json")));
            var aura = new AuraAuthServer.AuraAuthServer(new Uri((string)discovery["AuraPlatform"]["Domains"][0]).Port);
            // The account is added before Start, so it exists by the first request.
            aura.AddAccount(alias, password);
            aura.Start();
            return aura;
        }

        /// <summary>
        /// A signed-in, non-anonymous subscription with no packages.
        /// </summary>
        public static SubscriptionInfo Free(string email) =>
            new SubscriptionInfo(new SubscriptionStatus { IsAnonymous = false, Login = email });

        /// <summary>
        /// Like Free, but with one premium package that expires thirty days from now, so it stays
        /// valid for the whole run.
        /// </summary>
        public static SubscriptionInfo Premium(string email) =>
            new SubscriptionInfo(new SubscriptionStatus
            {
                IsAnonymous = false,
                Login = email,
                Packages = new[] { new SubscriptionPackage { Id = "premium", ExpirationDate = DateTime.UtcNow.AddDays(30) } }
            });
    }

    /// <summary>Records where the code navigates.</summary>
    internal sealed class RecordingNavigationService : INavigationService
    {
        /// <summary>
        /// Keeps every Navigate call in order; GoBack records nothing.
        /// </summary>
        public List<(string Region, string View, NavigationParameters Parameters)> Navigations { get; } = new List<(string, string, NavigationParameters)>();

        public void Navigate(string regionName, string viewName, NavigationParameters parameters = null)
        {
            Navigations.Add((regionName, viewName, parameters));
        }

        public void GoBack(string regionName = null)
        {
        }
    }

    /// <summary>A subscription state the test sets, raising the change the way the service does.</summary>
    internal sealed class SettableSubscriptionService : ISubscriptionService
    {
        /// <summary>
        /// Starts as an empty info rather than null, so readers get an object before a test sets
        /// one.
        /// </summary>
        private SubscriptionInfo _info = new SubscriptionInfo();

        public event ValueEventHandler<IReadOnlyCollection<ProductInfo>> AvailableProductsChanged;

        public event EventHandler<SubscriptionChangedEventArgs> SubscriptionInfoChanged;

        public event EventHandler SubscriptionInfoUpdateRequested;

        public IReadOnlyCollection<ProductInfo> AvailableProducts => Array.Empty<ProductInfo>();

        public SubscriptionInfo SubscriptionInfo
        {
            get => _info;
            set
            {
                var old = _info;
                _info = value;
                // Raised on every set with the previous and the new info, even when the value does
                // not change.
                SubscriptionInfoChanged?.Invoke(this, new SubscriptionChangedEventArgs(old, value));
            }
        }

        public BundleConfig BundleConfig => null;

        /// <summary>
        /// Counts UpdateSubscriptionInfo calls; the sign-in tests expect one for each successful
        /// sign-in.
        /// </summary>
        public int Updates { get; private set; }

        public Task UpdateSubscriptionConfiguration() => Task.CompletedTask;

        public Task UpdateSubscriptionInfo()
        {
            Updates++;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Payment and configuration queries throw, so a test that reaches them fails at once.
        /// </summary>
        public Task<PurchaseReceipt> SubmitPayment(string plan, PaymentDetails details) => throw new NotSupportedException();

        public Task<SubscriptionConfiguration> QuerySubscriptionConfiguration() => throw new NotSupportedException();
    }

    /// <summary>
    /// Reports no update wall unless a test sets IsUpdateWallRequested; UpdateWall is always null
    /// and no event is raised.
    /// </summary>
    internal sealed class FixedUpdateWallService : IUpdateWallService
    {
        public event ValueEventHandler<Foundation.Common.Rpc.Update.UpdateWall> UpdateWallRequested;

        public event EventHandler UpdateWallCanceled;

        public bool IsUpdateWallRequested { get; set; }

        public Foundation.Common.Rpc.Update.UpdateWall UpdateWall => null;
    }

    internal sealed class FixedFirstRunService : IFirstRunService
    {
        public bool FirstRun { get; set; }

        public bool FirstRunAfterUpdate { get; set; }
    }

    /// <summary>
    /// Counts Connect calls instead of connecting.
    /// </summary>
    internal sealed class CountingConnectOnAppStartService : IConnectOnAppStartService
    {
        public int Connects { get; private set; }

        public Task Connect()
        {
            Connects++;
            return Task.CompletedTask;
        }
    }

    /// <summary>Answers the privacy-policy dates the test gives and records that the notice was shown.</summary>
    internal sealed class FixedPrivacyPolicyUpdateService : IPrivacyPolicyUpdateService
    {
        public event EventHandler PrivacyPolicyScreenStateChanged;

        public bool IsPrivacyPolicyScreenActive { get; set; }

        /// <summary>
        /// PrivacyPolicyUpdateInfo.Default unless a test sets dates built with Dates.
        /// </summary>
        public PrivacyPolicyUpdateInfo Info { get; set; } = PrivacyPolicyUpdateInfo.Default;

        public bool PopupShown { get; private set; }

        public void SetPrivacyPolicyPopupShown() => PopupShown = true;

        public PrivacyPolicyUpdateInfo QueryPrivacyPolicyUpdateInfo() => Info;

        /// <summary>The service builds the info from service discovery; its constructor is the service's own.</summary>
        public static PrivacyPolicyUpdateInfo Dates(DateTimeOffset enable, DateTimeOffset effective, DateTimeOffset lastShown) =>
            (PrivacyPolicyUpdateInfo)Activator.CreateInstance(
                typeof(PrivacyPolicyUpdateInfo),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                new object[] { enable, effective, lastShown },
                null);
    }
}

namespace ZenneBex.Executable.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Foundation.Common.Data;
    using Foundation.Sdk;
    using Foundation.Tracking;
    using Vpn.Client.Services.Connection;
    using Vpn.Client.Services.Dialogs;

    /// <summary>Keeps every tracked meta event.</summary>
    internal sealed class RecordingMetaEventTracker : IMetaEventTracker
    {
        /// <summary>
        /// Kept in tracked order; tests filter them by interface, for example IUIClickEvent.
        /// </summary>
        public List<IMetaEvent> Events { get; } = new List<IMetaEvent>();

        public void Track(IMetaEvent metaEvent) => Events.Add(metaEvent);
    }

    /// <summary>Keeps every tracked named event.</summary>
    internal sealed class RecordingEventTracker : IEventTracker
    {
        /// <summary>
        /// The tuple keeps the property bag passed in, so later changes to that dictionary show
        /// here.
        /// </summary>
        public List<(string Name, IReadOnlyDictionary<string, object> Properties)> Events { get; } = new List<(string, IReadOnlyDictionary<string, object>)>();

        public void Track(string eventName, IReadOnlyDictionary<string, object> propertyBag) => Events.Add((eventName, propertyBag));
    }

    /// <summary>Answers every confirmation with the answer the test sets.</summary>
    internal sealed class AnsweringConfirmationDialogService : IConfirmationDialogService
    {
        public bool Answer { get; set; }

        public List<string> Titles { get; } = new List<string>();

        /// <summary>
        /// Records the title and returns Answer as read at call time, so a test can change it
        /// between calls; the text, placement and labels are ignored.
        /// </summary>
        public Task<bool> ShowConfirmationDialog(string title, string text, string placementKey, string cancelButtonLabel = null, string confirmButtonLabel = null)
        {
            Titles.Add(title);
            return Task.FromResult(Answer);
        }
    }

    internal sealed class NoReconnectService : IReconnectService
    {
        /// <summary>
        /// Reports that it cannot reconnect, yet ReconnectAsync still counts each call.
        /// </summary>
        public bool CanReconnect => false;

        public int Reconnects { get; private set; }

        public Task ReconnectAsync()
        {
            Reconnects++;
            return Task.CompletedTask;
        }
    }

    internal sealed class RecordingAlertService : IAlertService
    {
        public List<string> Errors { get; } = new List<string>();

        public List<string> Successes { get; } = new List<string>();

        public void ShowError(string message, string placement) => Errors.Add(message);

        /// <summary>
        /// Errors with an action go to the same Errors list, so tests count both kinds together.
        /// </summary>
        public void ShowErrorWithAction(string message, string actionTitle, System.Windows.Input.ICommand actionCommand, string placement) => Errors.Add(message);

        public void ShowSuccess(string message, string placement) => Successes.Add(message);
    }
}

namespace ZenneBex.Executable.Tests
{
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;

    /// <summary>
    /// An implementation of an interface whose calls the test does not expect to matter: each call
    /// is counted and answers the default of its return type. Used for the dialog service, whose
    /// members name WPF controls that do not load here.
    /// </summary>
    internal sealed class CountingProxy<T> : RealProxy
    {
        public CountingProxy()
            : base(typeof(T))
        {
        }

        public int Calls { get; private set; }

        /// <summary>
        /// Calls made through the returned object arrive in Invoke below.
        /// </summary>
        public T Instance => (T)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            Calls++;
            // Interface members, property accessors included, arrive as methods, so the cast to
            // MethodInfo holds.
            var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            // Value types get their zero value (0, false, an all-default struct); reference types
            // and void get null, so a member that returns a Task gets null, not a completed task.
            var value = returnType.IsValueType && returnType != typeof(void) ? System.Activator.CreateInstance(returnType) : null;
            // No out arguments are set.
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}

namespace ZenneBex.Executable.Tests
{
    using Foundation.Common.Data.Persistence;
    using Foundation.Rpc.Client;
    using Prism.Unity.Ioc;
    using Unity;
    using Vpn.Client.Infrastructure.Initialization;
    using Vpn.Client.Rpc;
    using Vpn.Client.Services;
    using Vpn.Client.Services.ApplicationSettings;
    using Vpn.Client.Services.UserSettings;

    /// <summary>
    /// The client services as the program registers them (DesktopServicesModule), over settings kept
    /// in a fresh directory and the link to the VPN service stand-in. The user settings reach the
    /// service through the synchronization service, which DesktopServicesModule.OnInitialized creates.
    /// </summary>
    internal sealed class ClientServices
    {
        /// <summary>
        /// One container per instance, so each test's services and settings are its own.
        /// </summary>
        private readonly IUnityContainer _container = new UnityContainer();

        public ClientServices()
        {
            var extension = new UnityContainerExtension(_container);
            // As ClientApplication.CreateContainerExtension does.
            _container.AddNewExtension<InitializableContainerExtension>();
            // The SDK's registry with the product's SDK services, as the program's SDK module starts
            // it before the services.
            new Vpn.Client.Sdk.Tests.TestSdkModule(_ => new SelnerexSdkServiceComponent()).RegisterTypes(extension);
            // Settings persist to a new temp directory, so each container starts without saved
            // values.
            _container.RegisterInstance<IDataContainer>(new FileDataContainer(TestSupport.NewTempDirectory()));
            // Service is initialized before the constructor body runs, so the link connects to it
            // here; the one link serves all three interfaces below.
            var link = new ServiceLink(Service);
            link.Connect();
            _container.RegisterInstance<IServiceManagement>(link);
            _container.RegisterInstance<IServiceCommunication>(link);
            _container.RegisterInstance<ICallbackObservable>(link);
            new SelnerexModule().RegisterTypes(extension);
            new DesktopServicesModule().RegisterTypes(extension);
            // Looked up by name in the module's assembly; passing true makes a missing type throw
            // here rather than give null.
            _container.Resolve(typeof(DesktopServicesModule).Assembly.GetType("Vpn.Client.Services.UserSettings.UserSettingsSynchronizationService", true));
        }

        public VpnServiceStandIn Service { get; } = new VpnServiceStandIn { TrafficSamplingInterval = System.TimeSpan.Zero };

        /// <summary>Replaces what the module registered for <typeparamref name="T"/>.</summary>
        public ClientServices Use<T>(T instance)
        {
            // With Unity, the last registration for a type wins, so later resolves get this
            // instance; services resolved before this call keep what they already had.
            _container.RegisterInstance(instance);
            return this;
        }

        public T Resolve<T>() => _container.Resolve<T>();

        /// <summary>
        /// Resolved from the container on each read.
        /// </summary>
        public IUserSettingsService UserSettings => _container.Resolve<IUserSettingsService>();

        public IApplicationSettingsService ApplicationSettings => _container.Resolve<IApplicationSettingsService>();
    }
}

namespace ZenneBex.Executable.Tests
{
    using Foundation.Common;
    using Vpn.Client.Services.Connection;
    using Vpn.Common.Rpc;
    using Vpn.Common.Rpc.Queries;

    /// <summary>A connection state the test sets.</summary>
    internal sealed class FixedConnectionStateInfo : IConnectionStateInfo
    {
        /// <summary>
        /// Disconnected unless a test sets it; setting it raises no StateChanged, so view models
        /// see the new state only when they read State.
        /// </summary>
        public Vpn.Client.Services.Connection.ConnectionState State { get; set; } = Vpn.Client.Services.Connection.ConnectionState.Disconnected;

        public event ValueEventHandler<Vpn.Client.Services.Connection.ConnectionState> StateChanged;

        public LastConnectionInfo LastConnectionInfo => null;

        public event ValueEventHandler<ConnectionFailedState> FailedToConnect;
    }
}
