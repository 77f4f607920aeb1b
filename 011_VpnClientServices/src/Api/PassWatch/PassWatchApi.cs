/*
 * Reads PassWatch availability and redemption state from the subscription service's bundle config,
 * and activates PassWatch through the API client. Activation failures of the unified API exception
 * type are logged and rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Backend;
using Foundation.UnifiedApi;
using NLog;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Api.PassWatch
{
    public sealed class PassWatchApi : IPassWatchApi
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IApiClient _apiClient;
        private readonly ISubscriptionService _subscriptionService;

        public PassWatchApi(IApiClient apiClient, ISubscriptionService subscriptionService)
        {
            _apiClient = Check.NotNull(apiClient, nameof(apiClient));
            _subscriptionService = Check.NotNull(subscriptionService, nameof(subscriptionService));
        }

        private IApiClient ApiClient => _apiClient;
        private ISubscriptionService SubscriptionService => _subscriptionService;

        /// <summary>
        /// False when the bundle config or its application list is null; otherwise true if any
        /// application has Id "PW".
        /// </summary>
        public bool IsAvailable => SubscriptionService.BundleConfig?.Applications?.Any(item => item.Id == "PW") ?? false;

        /// <summary>
        /// Reads the first "PW" application; false if there is none or the config or list is null.
        /// </summary>
        public bool IsRedeemed => SubscriptionService.BundleConfig?.Applications?.FirstOrDefault(item => item.Id == "PW")?.IsRedeemed ?? false;

        public async Task Activate()
        {
            try
            {
                await ApiClient.PassWatchCreate();
            }
            catch (UnifiedApiException e)
            {
                Logger.Error(e, "PassWatch card activation failed");
                // Rethrows after logging so callers still see the failure; other exception types
                // pass through unlogged.
                throw;
            }
        }
    }
}
