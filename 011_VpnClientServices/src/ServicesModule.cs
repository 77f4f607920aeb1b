/*
 * Registers the VPN client's services in a Prism container, almost all as singletons, and then
 * calls the abstract RegisterAdditionalTypes so a derived module can add its own types to the same
 * registry. Prism calls RegisterTypes first and OnInitialized later. OnInitialized uses the filled
 * container in a fixed order: it registers log codecs for two enums, resolves a few services early
 * so they are constructed at startup, resolves the unified authentication controller when two
 * feature flags call for it, and registers three synchronization actions with a registrar.
 */
using System.Linq;
using Foundation.Common.Serialization;
using Foundation.Sdk.Features;
using Prism.Ioc;
using Unity;
using Unity.Injection;
using Vpn.Client.Infrastructure.Extensions;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Client.Services.ActiveTunnelConnections;
using Vpn.Client.Services.Analytics;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Browser;
using Vpn.Client.Services.Bandwidth;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Features;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.NetworkAvailability;
using Vpn.Client.Services.Power;
using Vpn.Client.Services.Promotion;
using Vpn.Client.Services.PrivacyPolicyUpdate;
using Vpn.Client.Services.Remove;
using Vpn.Client.Services.RunOnWindowsLaunch;
using Vpn.Client.Services.ConnectOnAppLaunch;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.Subscription.Reporting;
using Vpn.Client.Services.Support;
using Vpn.Client.Services.Survey;
using Vpn.Client.Services.Tracking.Kochava;
using Vpn.Client.Services.Tracking.Purchase;
using Vpn.Client.Services.Update;
using Vpn.Client.Services.UpdateWall;
using Vpn.Client.Services.UserIP;
using Vpn.Client.Services.UnifiedAuthentication;
using Vpn.Client.Services.UserSettings;
using Vpn.Client.Services.UserTraffic;
using Vpn.Client.Services.VirtualLocation;
using Vpn.Client.Services.Tracking;
using IModule = Prism.Modularity.IModule;
using IContainerProvider = Prism.Ioc.IContainerProvider;
using IContainerRegistry = Prism.Ioc.IContainerRegistry;

namespace Vpn.Client.Services
{
	/// <summary>
	/// Registrar services as singletons
	/// </summary>
	public abstract class ServicesModule : IModule
	{
        /// <summary>
        /// See <see cref="IModule.RegisterTypes"/>
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Analytics
            containerRegistry.RegisterSingleton<IAnalyticsService, AnalyticsService>();

            // Each RegisterSingleton<TInterface, TImpl> call maps an interface to one
            // implementation class, so consumers depend on the interface and get a single shared
            // instance from the container.
            containerRegistry.RegisterSingleton<IApplicationSettingsService, ApplicationSettingsService>();
            containerRegistry.RegisterSingleton<IBrowserService, BrowserService>();
            containerRegistry.RegisterSingleton<ICountryNameResolver, CountryNameResolver>();
            containerRegistry.RegisterSingleton<INetworkAvailabilityChecker, NetworkAvailabilityChecker>();
            containerRegistry.RegisterSingleton<IActiveTunnelConnectionsChecker, ActiveTunnelConnectionsChecker>();
            containerRegistry.RegisterSingleton<ISubscriptionService, SubscriptionService>();
            // This overload takes an array of service types and one implementation type, so
            // SubscriptionService is also reachable through ISubscriptionServiceInternal as well
            // as ISubscriptionService.
            containerRegistry.RegisterSingleton(new[] { typeof(ISubscriptionService), typeof(ISubscriptionServiceInternal) }, typeof(SubscriptionService));
            containerRegistry.RegisterSingleton<ISupportService, SupportService>();
            containerRegistry.RegisterSingleton<IUserIPInformationService, UserIPInformationService>();
            containerRegistry.RegisterSingleton<IUserSettingsService, UserSettingsService>();
            containerRegistry.RegisterSingleton<IVirtualLocationService, VirtualLocationService>();
            containerRegistry.RegisterSingleton<ISurveyService, SurveyService>();
            // Concrete classes registered without an interface, like this one and the next, can
            // only be resolved by their class type, which is how OnInitialized asks for them.
            containerRegistry.RegisterSingleton<UnifiedAuthenticationServiceController>();
            containerRegistry.RegisterSingleton<SubscriptionChangeReportingController>();
            containerRegistry.RegisterSingleton<IPowerModeService, PowerModeService>();
            // ConnectionService answers for both IConnectionStateInfo and IConnectionService
            // through this single array-based registration.
            containerRegistry.RegisterSingleton(new[] { typeof(IConnectionStateInfo), typeof(IConnectionService) }, typeof(ConnectionService));
            // NotifyConnectionServiceDecorator is registered for IConnectionNotify here and, on
            // the next line, as the decorator for IConnectionService.
            containerRegistry.RegisterSingleton<IConnectionNotify, NotifyConnectionServiceDecorator>();
            // With this decorator registration, resolving IConnectionService returns
            // NotifyConnectionServiceDecorator instead of ConnectionService directly.
            containerRegistry.RegisterSingletonDecorator<IConnectionService, NotifyConnectionServiceDecorator>();
            containerRegistry.RegisterSingleton<IUpdateWallService, UpdateWallService>();
            containerRegistry.RegisterSingleton<IPromotionService, PromotionService>();
            containerRegistry.RegisterSingleton<IReconnectService, ReconnectService>();
            containerRegistry.RegisterSingleton<ConnectionStateSynchronizationAction>();
            containerRegistry.RegisterSingleton<IRemoveService, RemoveService>();
            containerRegistry.RegisterSingleton<IFirstRunService, FirstRunService>();
            containerRegistry.RegisterSingleton<IPrivacyPolicyUpdateService, PrivacyPolicyUpdateService>();
            containerRegistry.RegisterSingleton<IUserService, UserService>();
            // KochavaTrackingService and ReconnectAfterUpdateService are registered by class and
            // then resolved by class in OnInitialized to force early construction.
            containerRegistry.RegisterSingleton<KochavaTrackingService>();
            containerRegistry.RegisterSingleton<KochavaService>();
            containerRegistry.RegisterSingleton<IAppStartTrackingService, AppStartTrackingService>();
            containerRegistry.RegisterSingleton<ReconnectAfterUpdateService>();
            containerRegistry.RegisterSingleton<IPaymentTrackingService, PaymentTrackingService>();
            containerRegistry.RegisterSingleton<IPurchaseTrackingService, PurchaseTrackingService>();

            containerRegistry.RegisterSingleton<IRunOnWindowsLaunchService, RunOnWindowsLaunchService>();
            containerRegistry.RegisterSingleton<IRunOnWindowsLaunchSettingObserver, RunOnWindowsLaunchSettingObserver>();

            containerRegistry.RegisterSingleton<IBandwidthService, BandwidthService>();
            containerRegistry.RegisterSingleton<IBandwidthResetWatcher, BandwidthResetWatcher>();
            // The daily bandwidth contract is backed by SdkDailyBandwidthService rather than a
            // class named after the interface.
            containerRegistry.RegisterSingleton<IDailyBandwidthService, SdkDailyBandwidthService>();
            containerRegistry.RegisterSingleton<IUserTrafficUpdateSevice, UserTrafficUpdateSevice>();

            containerRegistry.RegisterSingleton<IConnectOnAppStartService, ConnectOnAppStartService>();

            // Create and intialize any additional services here
            RegisterAdditionalTypes(containerRegistry);
        }

        /// <summary>
        /// Register services from child module/assembly here
        /// </summary>
        /// <param name="containerRegistry">Container to register new services in</param>
        public abstract void RegisterAdditionalTypes(IContainerRegistry containerRegistry);

        /// <summary>
        /// See <see cref="IModule.OnInitialized" />
        /// <para/>
        /// It's recommended to do post registration per-service initialization here instead of the constructor.
        /// </summary>
        /// <param name="containerProvider">The container that can be used to get/resolve the needed services</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Logging serialization for these types are disabled by default and need to get manually initialized.
            BitCodec.RegisterCodec(BitCodec.CreateEnumCodec<DeviceLinkingStatus>());
            // Each enum whose values are logged through BitCodec gets its codec here; an enum used
            // in logs without this call would not be serialized.
            BitCodec.RegisterCodec(BitCodec.CreateEnumCodec<BandwidthLimitState>());

            // Force creation and initialization of services to correct startup ordering issues:
            containerProvider.Resolve<KochavaTrackingService>();
            // Resolving a singleton constructs it now instead of on first use, and later
            // resolutions return this same instance.
            containerProvider.Resolve<ReconnectAfterUpdateService>();
            containerProvider.Resolve<SubscriptionChangeReportingController>();

            // Start unified authentication service if needed
            IFeatureManager featureManager = containerProvider.Resolve<IFeatureManager>();
            // The controller is resolved only when unified authentication is off for the client
            // process and on for the service process; for example, client false and service true
            // resolves it, while client true skips this block whatever the service flag is.
            if (!featureManager.IsFeatureEnabled(ClientFeatureKeys.UnifiedAuthenticationInClientProcess) &&
                featureManager.IsFeatureEnabled(ClientFeatureKeys.UnifiedAuthenticationInServiceProcess))
            {
                // The result is discarded because the call is made only to trigger construction.
                containerProvider.Resolve<UnifiedAuthenticationServiceController>();
            }

            // The three actions below are resolved from the container before any of them is passed
            // to the registrar.
            ConnectionStateSynchronizationAction connectionSyncAction =
                containerProvider.Resolve<ConnectionStateSynchronizationAction>();
            UserSettingsSynchronizationService userSettingsSyncService = containerProvider.Resolve<UserSettingsSynchronizationService>();
            // This resolution runs whatever the feature flag outcome above, so the controller
            // exists at this point in every case.
            UnifiedAuthenticationServiceController unifiedAuthenticationServiceController = containerProvider.Resolve<UnifiedAuthenticationServiceController>();
            IServiceSynchronizationActionRegistrar registrar = containerProvider.Resolve<IServiceSynchronizationActionRegistrar>();

            // Register returns the registrar, which lets the calls chain; each action is given a
            // number: 0 for user settings, 10 for unified authentication and 20 for connection
            // state.
            registrar
                .Register(0, userSettingsSyncService)
                .Register(10, unifiedAuthenticationServiceController)
                .Register(20, connectionSyncAction);
        }
    }
}
