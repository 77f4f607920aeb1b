/*
 * The shared base for promotion screens. It holds the displayed PromotionContent and runs a
 * PromotionAction by its type: opening purchase, opening a URL, requesting a new promotion or
 * navigating to a target. It records one click event for every action it handles. Its services
 * arrive through Unity property injection.
 */
using System.Linq;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Rpc.Promotions;
using Foundation.Common.Serialization;
using Foundation.Sdk.Presentation.Markdown;
using NLog;
using Prism.Regions;
using System.Globalization;
using Unity;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Promotion;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Interface.ViewModels.Promotions
{
    public abstract class PromotionViewModelBase : ClientViewModelBase
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        private PromotionContent _promotionContent;
        private IPromotionService _promotionService;
        private IHyperlinkHandler _hyperlinkHandler;

        /// <summary>
        /// Unity fills [Dependency] properties after construction, so they are null inside
        /// constructors.
        /// </summary>
        [Dependency]
        public IPromotionService PromotionService
        {
            get => _promotionService;
            set => _promotionService = value;
        }

        [Dependency]
        public IHyperlinkHandler HyperlinkHandler
        {
            get => _hyperlinkHandler;
            set => _hyperlinkHandler = value;
        }

        public PromotionContent PromotionContent
        {
            get => _promotionContent;
            protected set => SetProperty(ref _promotionContent, value);
        }

        /// <summary>
        /// The product is matched by batch id. When none of the available products match, nothing
        /// is navigated and only a trace with the SKU is logged.
        /// </summary>
        private void SRedirectToPurchase(PromotionAction action)
        {
            var availableProduct = SubscriptionService.AvailableProducts.FirstOrDefault(item => (item.BatchId == action.PurchaseProductBatchId));

            if (availableProduct != null)
            {
                var parameters = new NavigationParameters { { @"product", availableProduct } };
                NavigationService.Navigate(NavigationScope, @"PurchaseJourney", parameters);
                return;
            }

            Log.Trace(CultureInfo.InvariantCulture, "skipping promotion that contains product with SKU: [{0}] as this product is not in available products list.", action.PurchaseProductSku);
        }

        protected void ExecutePromoAction(PromotionAction action, string placement, DynamicBag? notes = null)
        {
            // Placement always comes from the caller. Notes are set only when a bag is given,
            // serialized to JSON.
            var uiEvent = new UIEventDescription {Action = action?.UcrAction, Placement = placement };
            if (notes != null)
            {
                uiEvent.Notes = ObjectFormatter.FormatToJson(notes);
            }

            // A type matching none of these cases does nothing, yet the click is still tracked
            // below.
            switch (action.Type)
            {
                case @"purchase":
                    // The product SKU goes into the event only for purchase actions, whether or
                    // not a matching product is found.
                    uiEvent.ProductSku = action.PurchaseProductSku;
                    SRedirectToPurchase(action);
                    break;
                case @"open-url":
                    HyperlinkHandler.Handle(action.BrowseToUrl!);
                    break;
                case @"refresh-campaign":
                    PromotionService.RequestPromotion();
                    break;
                case @"interval-screen":
                    NavigationService.Navigate(NavigationScope, action.NavigationTarget!);
                    break;
            }

            // Tracking runs after the action's navigation or service call has been started.
            TrackUIClickEvent(uiEvent);
        }
    }
}
