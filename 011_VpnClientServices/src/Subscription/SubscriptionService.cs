/*
 * Keeps the client's subscription status and product list in memory. Both are seeded in the
 * constructor from the value provider catalog's current values and then refreshed by background
 * API queries. Each refresh first writes the fetched value into the provider's writable valuable,
 * when one exists, and then replaces the local copy through a private setter that raises the
 * matching change event. Status refreshes go through a one-slot semaphore that skips, rather than
 * waits, when a refresh is already running. The product list falls back to the default products
 * whenever the configuration carries none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Backend;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Extensions;
using Foundation.Common.Rpc.Subscription;
using NLog;

#nullable enable

using static Foundation.Common.EventHandlerExtensions;

namespace Vpn.Client.Services.Subscription
{
    internal sealed class SubscriptionService : ISubscriptionService, ISubscriptionServiceInternal, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Taken with a zero timeout in UpdateSubscriptionInfo, so overlapping refresh calls return
        /// at once instead of queuing behind the running one.
        /// </summary>
        private readonly SemaphoreSlim _subscriptionStatusClientLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Stays null when TryGetValuable finds no writable valuable. A fetched configuration then
        /// only changes AvailableProducts, and SubscriptionConfiguration keeps returning the
        /// provider's existing value.
        /// </summary>
        private readonly IValuable<SubscriptionConfiguration>? _subscriptionConfigurationValuable;
        private readonly IValueProvider<SubscriptionConfiguration> _subscriptionConfigurationValueProvider;
        /// <summary>
        /// Stays null when TryGetValuable finds no writable valuable. Fetched status then only
        /// reaches _subscriptionInfo, and BundleConfig returns null.
        /// </summary>
        private readonly IValuable<SubscriptionStatus>? _subscriptionStatusValuable;
        private readonly IDefaultProductsProvider _defaultProductsProvider;
        private readonly IApiClient _apiClient;
        private IReadOnlyCollection<ProductInfo> _availableProducts;
        private SubscriptionInfo _subscriptionInfo;
        private ValueEventHandler<IReadOnlyCollection<ProductInfo>> _availableProductsChanged;
        private EventHandler<SubscriptionChangedEventArgs>? _subscriptionInfoChanged;
        private EventHandler? _subscriptionInfoUpdateRequested;

        /// <summary>
        /// Initialises instance of the <see cref="SubscriptionService"/> type.
        /// </summary>
        public SubscriptionService
        (
            IApiClient apiClient,
            IValueProviderCatalog valueProviderCatalog,
            IDefaultProductsProvider defaultProductsProvider
        )
        {
            _apiClient = Check.NotNull(apiClient, nameof(apiClient));
            _defaultProductsProvider = Check.NotNull(defaultProductsProvider, nameof(defaultProductsProvider));

            Check.NotNull(valueProviderCatalog, nameof(valueProviderCatalog));
            var subscriptionStatusValueProvider = valueProviderCatalog.Get<SubscriptionStatus>();
            _subscriptionConfigurationValueProvider = valueProviderCatalog.Get<SubscriptionConfiguration>();

            // The boolean results are ignored, and the out fields carry whatever TryGetValuable
            // writes. Every later use of these fields is null-checked.
            subscriptionStatusValueProvider.TryGetValuable(out _subscriptionStatusValuable);
            _subscriptionConfigurationValueProvider.TryGetValuable(out _subscriptionConfigurationValuable);

            _subscriptionInfo = new SubscriptionInfo(subscriptionStatusValueProvider.Value);
            _availableProducts = GetAvailableProductsFromConfig(_subscriptionConfigurationValueProvider.Value);

            // Both refreshes run fire-and-forget after all fields are assigned. Their setters can
            // therefore raise change events on a thread-pool thread while construction is still
            // finishing.
            Task.Run(UpdateSubscriptionConfiguration);
            Task.Run(UpdateSubscriptionInfo);
        }
        
        /// <inheritdoc />
        public SubscriptionInfo SubscriptionInfo
        {
            get => _subscriptionInfo;

            private set
            {
                // SubscriptionInfoChanged fires only when the == operator reports a difference, so
                // a refresh that returns an equal value raises nothing.
                if (_subscriptionInfo == value)
                    return;

                var oldValue = _subscriptionInfo;
                _subscriptionInfo = value;
                OnSubscriptionInfoChanged(oldValue, value);
            }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<ProductInfo> AvailableProducts
        {
            get => _availableProducts;

            // There is no equality check here, so every successful configuration refresh raises
            // AvailableProductsChanged, even when the list is the same.
            private set
            {
                _availableProducts = value;
                OnAvailableProductsChanged(value);
            }
        }

        /// <inheritdoc />
        public SubscriptionConfiguration SubscriptionConfiguration => _subscriptionConfigurationValueProvider.Value;
        
        /// <inheritdoc />
        public BundleConfig? BundleConfig => _subscriptionStatusValuable?.Value.BundleConfig;

        /// <inheritdoc />
        public event ValueEventHandler<IReadOnlyCollection<ProductInfo>> AvailableProductsChanged
        {
            add => _availableProductsChanged += value;
            remove => _availableProductsChanged -= value;
        }

        /// <inheritdoc />
        public event EventHandler<SubscriptionChangedEventArgs> SubscriptionInfoChanged
        {
            add => _subscriptionInfoChanged += value;
            remove => _subscriptionInfoChanged -= value;
        }

        /// <inheritdoc />
        public event EventHandler SubscriptionInfoUpdateRequested
        {
            add => _subscriptionInfoUpdateRequested += value;
            remove => _subscriptionInfoUpdateRequested -= value;
        }

        public void Dispose()
        {
            _subscriptionStatusClientLock.Dispose();
        }

        /// <inheritdoc />
        public async Task UpdateSubscriptionConfiguration()
        {
            try
            {
                // Any exception from the query is logged and swallowed. When that happens, the
                // stored configuration and AvailableProducts keep their previous values.
                var configuration = await _apiClient.QuerySubscriptionConfiguration().ConfigureAwait(false);

                if (_subscriptionConfigurationValuable != null)
                    _subscriptionConfigurationValuable.Value = configuration;

                AvailableProducts = GetAvailableProductsFromConfig(configuration);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to get subscription config.");
            }
        }
        
        /// <inheritdoc />
        public async Task UpdateSubscriptionInfo()
        {
            // WaitAsync(0) completes with false when another call holds the slot. The skipped call
            // then returns without querying and without raising SubscriptionInfoUpdateRequested.
            if (!await _subscriptionStatusClientLock.WaitAsync(0).ConfigureAwait(false))
                return;

            try
            {
                var subscriptionStatus = await _apiClient.QuerySubscription().ConfigureAwait(false);

                if (_subscriptionStatusValuable != null)
                    _subscriptionStatusValuable.Value = subscriptionStatus;

                SubscriptionInfo = new SubscriptionInfo(subscriptionStatus);
            }
            catch (Foundation.UnifiedApi.UnifiedApiException e)
            {
                Logger.Error(e, "Failed to get subscription info.");
            }
            finally
            {
                _subscriptionStatusClientLock.Release();
                // Raised after the release for every call that acquired the slot, whether the
                // query succeeded or failed. Subscribers can therefore start a new refresh without
                // being skipped.
                _subscriptionInfoUpdateRequested?.Invoke(this, EventArgs.Empty);
            }
        }
        
        /// <inheritdoc />
        public async Task<PurchaseReceipt> SubmitPayment(string plan, PaymentDetails details)
        {
            var receipt = await _apiClient.Purchase(plan, details).ConfigureAwait(false);
            return receipt;
        }

        /// <inheritdoc />
        public async Task<SubscriptionConfiguration> QuerySubscriptionConfiguration()
        {
            // Failures are swallowed inside UpdateSubscriptionConfiguration, so a failed query
            // makes this return the previously held configuration instead of throwing.
            await UpdateSubscriptionConfiguration();
            return _subscriptionConfigurationValueProvider.Value;
        }

        private IReadOnlyCollection<ProductInfo> GetAvailableProductsFromConfig(SubscriptionConfiguration e)
        {
            // A null Products array and an empty one both yield the default products. Three
            // entries would yield three ProductInfo objects, one built from each entry.
            return e.Products?.Length > 0
                ? e.Products.Select(x => new ProductInfo(x)).ToReadOnlyCollection()
                : _defaultProductsProvider.DefaultProducts;
        }

        private void OnAvailableProductsChanged(IReadOnlyCollection<ProductInfo> e)
        {
            _availableProductsChanged.SafeEmit(this, e);
        }

        private void OnSubscriptionInfoChanged(SubscriptionInfo? oldValue, SubscriptionInfo newValue)
        {
            // oldValue is the value replaced in the setter, which at the first change is the one
            // built in the constructor from the provider's stored status.
            _subscriptionInfoChanged.SafeInvoke(this, new SubscriptionChangedEventArgs(oldValue, newValue));
        }
    }
}
