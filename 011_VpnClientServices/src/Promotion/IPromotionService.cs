/*
 * Events deliver full-promotion requests and banner changes, and VisibleBanner holds the current
 * banner; Promotion is fully qualified because this namespace is also named Promotion.
 */
using Foundation.Common;
using Foundation.Common.Rpc.Promotions;

namespace Vpn.Client.Services.Promotion
{
    public interface IPromotionService
    {
        event ValueEventHandler<PromotionRequestedEventArgs> FullPromotionRequested;

        event ValueEventHandler<Foundation.Common.Rpc.Promotions.Promotion> BannerPromotionChanged;

        Foundation.Common.Rpc.Promotions.Promotion VisibleBanner { get; }

        void RequestPromotion();

        void Initialize();
    }
}
