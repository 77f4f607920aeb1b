/*
 * Builds the SDK's dependency container in two layers. A core registry is built from the caller's
 * root components. Its settings, data catalog and value registrar then create persisted and
 * in-memory values, which are published under string keys. A child registry adds the SDK's own
 * components, then the caller's extra components, and is wrapped so that disposing it also
 * disposes the core layer. Five static fields keep the shared values, and a system time-change
 * handler refreshes the stored IANA time zone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Events;
using Foundation.Common.Threading;
using Foundation.Common.Web;
using Foundation.Composition;
using Foundation.Sdk.Features;
using Foundation.Vpn.BandwidthLimit;
using Vpn.Common.Sdk.Diagnostics;
using Vpn.Common.Sdk.Tracking;
using NLog;
using Foundation.Common.Bcl;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Diagnostics;
using Foundation.Common.Rpc.Subscription;
using Foundation.Composition.SimpleInjector;
using Foundation.Sdk;
using Foundation.Sdk.Presentation;
using Microsoft.Win32;
using Vpn.Client.Rpc;
using Vpn.Client.Sdk.Configuration;
using Vpn.Client.Sdk.Management;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Common.Rpc;
using Vpn.Common.Sdk;
using Foundation.Networking;
using Foundation.Networking.Web;
using Foundation.Premium;
using Foundation.Promotions;
using Foundation.ServiceDiscovery;
using Foundation.Tracking;
using Foundation.UnifiedAuthentication;
using Foundation.Vpn;
using Foundation.Analytics;
using Foundation.Backend;
using TimeZoneConverter;

namespace Vpn.Client.Sdk
{
    internal static class SdkBootstrapper
    {
        /// <summary>
        /// These attributes tell the compiler that the five static value fields are non-null once
        /// this method returns, because it assigns each one before returning.
        /// </summary>
        [MemberNotNull(nameof(_quickLocations))]
        [MemberNotNull(nameof(_favoriteLocations))]
        [MemberNotNull(nameof(_subscriptionProvider))]
        [MemberNotNull(nameof(_virtualLocation))]
        [MemberNotNull(nameof(_timeZone))]
        internal static IServiceRegistry BuildServiceRegistry(IEnumerable<ICompositionComponent> rootComponents, Func<IValueProviderRegistrar, IEnumerable<ICompositionComponent>> additionalComponentsFunc)
        {
            _ = Check.NotNull(rootComponents, nameof(rootComponents));
            _ = Check.NotNull(additionalComponentsFunc, nameof(additionalComponentsFunc));

            Log.Trace(@"Building core service registry");

            // The core layer is built on its own first, so that product settings, the data catalog
            // and the value registrar can be resolved before the child layer is composed.
            var primaryRegistry = new SimpleInjectorCompositor()
                .Create(@"Core")

                .AddComponents(rootComponents)

                .Build();

            IProductSettings productSettings = primaryRegistry.GetInstance<IProductSettings>();
            var dataCatalog = primaryRegistry.GetInstance<IDataContainerCatalog>();

            var valueProvider = primaryRegistry.GetInstance<IValueProviderRegistrar>();

            // Each user value is created in the user data container with a default. Subscription
            // status also gets a data-contract comparer for judging equality between values.
            _subscriptionProvider = dataCatalog.UserDataContainer.CreateValuable(@"Subscription", SubscriptionStatus.Undefined, SubscriptionStatus.DataContractComparer);
            _virtualLocation = dataCatalog.UserDataContainer.CreateValuable(@"VirtualLocation", productSettings.DefaultVirtualLocationCode);
            _quickLocations = dataCatalog.UserDataContainer.CreateValuable(@"QuickLocations", @"DEFAULT");
            _favoriteLocations = dataCatalog.UserDataContainer.CreateValuable(@"FavoriteAutoConnectLocation", string.Empty);
            var subscriptionConfiguration = dataCatalog.UserDataContainer.CreateValuable(@"SubscriptionConfiguration", SubscriptionConfiguration.Undefined);

            // Proxy credentials are created as secure valuables with no default, unlike the plain
            // values above.
            var proxyUsername = dataCatalog.UserDataContainer.CreateSecureValuable<string>(@"ProxyUsername");
            var proxyPassword = dataCatalog.UserDataContainer.CreateSecureValuable<string>(@"ProxyPassword");
            var saerchTerms = dataCatalog.UserDataContainer.CreateValuable("AccountActivation/UnregisteredMachineName", "");

            // The time zone is kept only in memory rather than in the data container.
            // HandleTimeChanged recomputes it.
            _timeZone = Valuable.Create(GetTimeZone());

            // Every value is registered on the same registrar that PremiumComponent and
            // additionalComponentsFunc receive below. The variable saerchTerms is published under
            // AppValues.AppId. Offline starts as a fixed false.
            valueProvider.Register(AppValues.AppId, saerchTerms);
            valueProvider.Register(FoundationValues.Offline, Valuable.Create(Bool.False));
            valueProvider.Register(@"SubscriptionStatus", _subscriptionProvider);
            valueProvider.Register(@"SubscriptionConfiguration", subscriptionConfiguration);
            valueProvider.Register(@"VirtualLocation", _virtualLocation);
            valueProvider.Register(@"QuickLocations", _quickLocations);
            valueProvider.Register(@"FavoriteAutoConnectLocation", _favoriteLocations);
            valueProvider.Register(@"TimeZone", _timeZone);
            valueProvider.Register(@"ProxyUsername", proxyUsername);
            valueProvider.Register(@"ProxyPassword", proxyPassword);

            // The child layer is a child of the core registry. Components are added in this order;
            // the ClientFeatureManager decorator wraps the IFeatureManager registration, and the
            // service launchers are registered together with a selector behind IServiceLauncher.
            var combinedRegistry = primaryRegistry
            .CreateChild(nameof(SdkBootstrapper))

                .AddComponent(CompositionComponent.Create(x => x.RegisterSingleton<IEventBus, EventBus>()))
                .AddComponent(CompositionComponent.Create(x => x.RegisterSingleton<IHttpChannelMessageHandlerFactory, HttpChannelMessageHandlerFactory>()
                                                               .RegisterSingleton<IHttpChannelFactory, HttpChannelFactory>()))
                .AddComponent(CompositionComponent.Create(x => x.RegisterSingleton<IComputerSystem, ComputerSystem>()))

                .AddComponent(CompositionComponent.Create(x => x.RegisterInstance(new[] { typeof(IDataContainer), typeof(IDataContainerReader) }, dataCatalog.UserDataContainer)))

                .AddComponent(new DiagnosticsComponent())
                .AddComponent(new SdkPresentationDiagnosticsComponent())
                .AddComponent(new FeaturesCoreComponent())

                .AddComponent(CompositionComponent.Create(x => x.RegisterSingletonDecorator<IFeatureManager, ClientFeatureManager>()))

                .AddComponent(new PremiumComponent(valueProvider))
                .AddComponent(new ServiceDiscoveryComponent())
                .AddComponent(new BackendComponent())
                .AddComponent(new WebNetworkingComponent())
                .AddComponent(new NetworkingComponent())
                .AddComponent(new VpnCommonComponent())
                .AddComponent(new AnalyticsComponent())
                .AddComponent(new TrackingComponent())
                .AddComponent(new PromotionComponent())
                .AddComponent(new AppTrackingComponent())

                .AddComponent(CompositionComponent.Create(x => x.RegisterSingleton<IServiceRegistryFinalizer, ServiceRegistryFinalizer>()))

                .AddComponent(new RpcCommonComponent())
                .AddComponent(new ServiceManagementComponent())

                .AddComponent(new UnifiedAuthenticationClientComponent())

                .AddComponent(CompositionComponent.Create(x => x.RegisterSingleton<Vpn.Client.Sdk.Management.ScmServiceLauncher>()
                                                               .RegisterSingleton<Vpn.Client.Sdk.Management.ConsoleServiceLauncher>()
                                                               .RegisterSingleton<Vpn.Client.Sdk.Management.IServiceLauncher, Vpn.Client.Sdk.Management.ServiceLauncherSelector>()
                                                               .AppendToSingletonCollection<IContainerScopeService>(typeof(ServiceLauncherService))
                                                               .RegisterSingleton(new[] { typeof(IServiceSynchronizationActionRegistrar), typeof(IServiceSynchronization) }, typeof(ServiceSynchronizationManager))));

            // One BandwidthLimitServiceRelay singleton backs both bandwidth interfaces. The
            // traffic-diverted updater joins the container-scope service collection.
            _ = combinedRegistry.AddComponent(CompositionComponent.Create(x => x.RegisterSingleton(
                                                                              new[] { typeof(IBandwidthEvents), typeof(IBandwidth24HoursService) },
                                                                              typeof(BandwidthLimitServiceRelay))))

                .AddComponent(CompositionComponent.Create(x => x.AppendToSingletonCollection<IContainerScopeService>(typeof(TrafficDivertedValuableUpdateService))));

            // The callback is invoked once, with the registrar. Its components are added after all
            // built-in ones.
            foreach (var additionalComponent in additionalComponentsFunc(valueProvider))
            {
                _ = combinedRegistry.AddComponent(additionalComponent);
            }

            // The built child layer is wrapped so that disposing the result also disposes the core
            // layer.
            var serviceRegistry = new ServiceRegistry(combinedRegistry.Build());

            // The core registry is queued for disposal, so it is disposed only after the child
            // layer.
            serviceRegistry.AddInstanceToBeDisposed(primaryRegistry);

            Log.Trace(@"Core service registry successfully built");

            // The static handler is attached on every call to this method and is never detached
            // here.
            SystemEvents.TimeChanged += HandleTimeChanged;

            return serviceRegistry;
        }

        /// <summary>
        /// Refreshes the time-zone value after a system clock or zone change.
        /// </summary>
        private static void HandleTimeChanged(object? sender, EventArgs? e)
        {
            Log.Trace(CultureInfo.InvariantCulture, "Time changed is being processed. {0}", "There could be changes in the definition of the local time zone");

            // Both caches are cleared first; otherwise TimeZoneInfo.Local would keep returning the
            // previously cached zone and GetTimeZone would repeat the old id.
            TimeZoneInfo.ClearCachedData();
            CultureInfo.CurrentCulture.ClearCachedData();

            // The field is null until BuildServiceRegistry has assigned it, so an event before
            // that point only clears caches.
            if (_timeZone != null)
            {
                _timeZone.Value = GetTimeZone();
            }
        }

        /// <summary>
        /// Converts the local Windows zone id to an IANA name through TimeZoneConverter. For
        /// example, "Pacific Standard Time" gives "America/Los_Angeles". An id with no mapping is
        /// logged as a warning and yields an empty string.
        /// </summary>
        private static string GetTimeZone()
        {
            var local = TimeZoneInfo.Local;

            if (TZConvert.TryWindowsToIana(local.Id, out var ianaTimeZone))
            {
                return ianaTimeZone;
            }

            Log.Warn(CultureInfo.InvariantCulture, "Could not convert {0} timezone {1} to IANA", "Windows", local.Id);

            return string.Empty;
        }

        /// <summary>
        /// These fields are static, so all registries built in the process share them. They are
        /// assigned in BuildServiceRegistry and are also the same instances published on the value
        /// registrar.
        /// </summary>
        private static Valuable<SubscriptionStatus>? _subscriptionProvider;

        private static Valuable<string>? _quickLocations;
        private static Valuable<string>? _favoriteLocations;
        private static Valuable<string>? _virtualLocation;
        private static Valuable<string>? _timeZone;

        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Forwards every lookup unchanged to the wrapped registry and adds an owned list of extra
        /// objects that are disposed after it.
        /// </summary>
        private sealed class ServiceRegistry: IServiceRegistry, IAsyncDisposable, IDisposable
        {
            public ServiceRegistry(IServiceRegistry serviceRegistry)
            {
                _innerServiceRegistry = serviceRegistry;
                // The list accepts null entries. Entries are disposed in the order they were
                // added.
                _disposablesToDispose = new List<object?>();
            }

            public void AddInstanceToBeDisposed(object? disposable)
            {
                _disposablesToDispose.Add(disposable);
            }

            /// <summary>
            /// The wrapped registry is disposed first, then each extra entry. For each one,
            /// asynchronous disposal is tried, and synchronous disposal runs when that attempt
            /// reports it did not dispose.
            /// </summary>
            public async ValueTask DisposeAsync()
            {
                var disposed = await Disposable.TryAsyncDispose(_innerServiceRegistry).ConfigureAwait(false);

                if (!disposed)
                {
                    Disposable.TryDispose(_innerServiceRegistry);
                }

                foreach (var disposable in _disposablesToDispose)
                {
                    disposed = await Disposable.TryAsyncDispose(disposable).ConfigureAwait(false);

                    if (!disposed)
                    {
                        Disposable.TryDispose(disposable);
                    }
                }
            }

            /// <summary>
            /// The synchronous path goes through the same objects in the same order, but only with
            /// synchronous disposal.
            /// </summary>
            public void Dispose()
            {
                Disposable.TryDispose(_innerServiceRegistry);

                foreach (var disposable in _disposablesToDispose)
                {
                    Disposable.TryDispose(disposable);
                }
            }

            /// <summary>
            /// GetAllInstances, GetInstance and IsRegistered add no behaviour. They return whatever
            /// the wrapped registry returns.
            /// </summary>
            public IEnumerable<object?> GetAllInstances(Type serviceType)
            {
                return _innerServiceRegistry.GetAllInstances(serviceType);
            }

            public object? GetInstance(Type serviceType)
            {
                return _innerServiceRegistry.GetInstance(serviceType);
            }

            public bool IsRegistered(Type serviceType)
            {
                return _innerServiceRegistry.IsRegistered(serviceType);
            }

            /// <summary>
            /// This is the built child-layer registry passed to the constructor.
            /// </summary>
            private readonly IServiceRegistry _innerServiceRegistry;
            /// <summary>
            /// These are extra objects, such as the core registry, owned by this wrapper and
            /// disposed after the inner registry.
            /// </summary>
            private readonly List<object?> _disposablesToDispose;
        }
    }
}
