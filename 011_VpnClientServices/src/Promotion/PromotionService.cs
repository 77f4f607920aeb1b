/*
 * Decides which promotions a non-premium user sees, either as a full promotion raised through
 * FullPromotionRequested or as a banner held in VisibleBanner and announced through
 * BannerPromotionChanged. A re-evaluation reads the configured promotions, orders them by
 * Priority, and keeps those that pass the subscription condition and are inside their
 * effective-to-expiration window. Evaluation runs on configuration pushes after Initialize, on
 * user type and subscription changes, and on a one-minute timer once the shown banner expires.
 * Presentation history decides whether a full promotion may be shown again, either through trigger
 * dates or through a recurrent delay.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Common.Rpc.Promotions;
using Foundation.Promotions.Configuration;
using Foundation.Promotions.Configuration.ServiceDiscovery.Promotions;
using Foundation.Promotions.History;
using Foundation.ServiceDiscovery.Configuration;
using NLog;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Promotion;

using Promotion = Foundation.Common.Rpc.Promotions.Promotion;

internal class PromotionService : IPromotionService, IDisposable
{
    private const string BannerTemplateId = PromotionPresentationTemplate.Banner;

    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// DispatcherTimer binds to the dispatcher of the thread that runs the constructor, so ticks
    /// arrive on that thread.
    /// </summary>
    private readonly DispatcherTimer timer = new DispatcherTimer();

    private readonly DisposableBag _disposableBag = new DisposableBag(1);

    private readonly IUserService _userService;
    private readonly ISubscriptionService _subscriptionService;
    private readonly IPromotionsConfiguration _promotionsConfiguration;
    private readonly IPromotionPresentationHistory _promotionPresentationHistory;
    private readonly IServiceConfigurationDiscoverer<PromotionsConfig> _promotionsDiscoverer;

    public event ValueEventHandler<PromotionRequestedEventArgs> FullPromotionRequested;

    public event ValueEventHandler<Promotion> BannerPromotionChanged;

    public Promotion? VisibleBanner { get; private set; }

    public PromotionService(IUserService userService, ISubscriptionService subscriptionService, IPromotionsConfiguration promotionsConfiguration, IPromotionPresentationHistory promotionPresentationHistory, IServiceConfigurationDiscoverer<PromotionsConfig> promotionsDiscoverer)
    {
        _userService = Foundation.Annotations.Check.NotNull(userService, "userService");
        _subscriptionService = Foundation.Annotations.Check.NotNull(subscriptionService, "subscriptionService");
        _promotionsConfiguration = Foundation.Annotations.Check.NotNull(promotionsConfiguration, "promotionsConfiguration");
        _promotionPresentationHistory = Foundation.Annotations.Check.NotNull(promotionPresentationHistory, "promotionPresentationHistory");
        _promotionsDiscoverer = Foundation.Annotations.Check.NotNull(promotionsDiscoverer, "promotionsDiscoverer");
        _userService.UserTypeChanged += HandleUserTypeChanged;
        _subscriptionService.SubscriptionInfoChanged += HandleSubscriptionInfoChanged;
        timer.Interval = TimeSpan.FromMinutes(1.0);
        timer.Tick += HandleTimerTick;
        // The timer starts here, before Initialize, so expiry checks begin as soon as the service
        // exists.
        timer.Start();
    }

    /// <summary>
    /// Configuration updates only reach HandleConfigurationChanged after this call. The
    /// subscription is kept in the bag and released by Dispose.
    /// </summary>
    public void Initialize()
    {
        _disposableBag.Add(_promotionsDiscoverer.GetObservable().Subscribe(HandleConfigurationChanged));
    }

    /// <summary>
    /// Fetches the list again and raises the full view of the promotion whose Id matches the
    /// current banner, with no trigger date. Nothing happens when no banner is visible.
    /// Presentation history is not updated on this path.
    /// </summary>
    public async void RequestPromotion()
    {
        var promotions = await _promotionsConfiguration.GetPromotionsAsync();
        foreach (Promotion promotion in promotions)
        {
            if (VisibleBanner != null && promotion != null && promotion.Id == VisibleBanner.Id)
            {
                FullPromotionRequested?.SafeEmit(this, new PromotionRequestedEventArgs(promotion, null));
                break;
            }
        }
    }

    /// <summary>
    /// Both bounds are strict. With effective 100 and expiration 200, a current time of exactly 100
    /// or 200 fails and 150 passes.
    /// </summary>
    private static bool IsDateApplicable(Promotion? promotion)
    {
        if (promotion == null)
        {
            return false;
        }
        DateTimeOffset dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(promotion.EffectiveUnixDate);
        DateTimeOffset dateTimeOffset2 = DateTimeOffset.FromUnixTimeSeconds(promotion.ExpirationUnixDate);
        DateTimeOffset utcNow = DateTimeOffset.UtcNow;
        bool flag = dateTimeOffset < utcNow && utcNow < dateTimeOffset2;
        Log.Info(CultureInfo.InvariantCulture, "{Stage} Promotion '{PromotionId}' validation by date. Eligible: '{Eligible}'.", "[Promotion Evaluation Process]", promotion.Id, flag.ToString());
        return flag;
    }

    private async void HandleConfigurationChanged(PromotionsConfig config)
    {
        Log.Info(CultureInfo.InvariantCulture, "HandleConfigurationChanged TEST", "[Promotion Configuration]", config.Promotions.Count.ToString(CultureInfo.InvariantCulture));
        // Premium users get no evaluation from configuration pushes. Their banner was already
        // cleared by HandleUserTypeChanged.
        if (_userService.UserType == UserType.Premium)
        {
            Log.Info(CultureInfo.InvariantCulture, "HandleConfigurationChanged TEST Premium: NOT RETURNING", "[Promotion Configuration]");
            return;
        }
        await EvaluatePromotionsAsync();
    }

    /// <summary>
    /// Runs in two passes over the same ordered, filtered list. The first pass raises at most one
    /// full promotion and skips banner templates. The second pass picks the banner.
    /// </summary>
    private async Task EvaluatePromotionsAsync()
    {
        var promotions = await _promotionsConfiguration.GetPromotionsAsync();
        foreach (Promotion promotion in promotions.OrderBy(p => p?.Priority).Where(IsPromotionCorrectTypeAndCondition).Where(IsDateApplicable))
        {
            if (promotion == null || promotion.TemplateId == BannerTemplateId)
            {
                continue;
            }
            // Promotions with trigger dates follow those dates only. All others follow the
            // recurrent delay. The loop stops at the first promotion actually presented.
            if (promotion.TriggerUnixDates.Any() ? HandleByTriggerDates(promotion) : HandleByDates(promotion))
            {
                break;
            }
        }
        // The first eligible entry becomes the banner whatever its template. When nothing
        // qualifies, VisibleBanner and subscribers keep their previous value.
        Promotion? banner = promotions.OrderBy(p => p?.Priority).Where(IsPromotionCorrectTypeAndCondition).Where(IsDateApplicable).FirstOrDefault();
        if (banner != null)
        {
            VisibleBanner = banner;
            BannerPromotionChanged?.SafeEmit(this, banner);
        }
    }

    /// <summary>
    /// Promotions with no condition, or with a condition of another type, pass. Only
    /// SubscriptionStatus conditions are checked against the subscription.
    /// </summary>
    private bool IsPromotionCorrectTypeAndCondition(Promotion? e)
    {
        if (e == null)
        {
            return false;
        }
        PromotionCondition condition = e.Condition;
        return condition?.Type != PromotionConditionType.SubscriptionStatus || EvaluateSubscriptionCondition(e.Condition.Modifier, e.Condition.Value);
    }

    /// <summary>
    /// Becoming premium clears the banner and notifies listeners with null. Any other user type
    /// triggers a full re-evaluation.
    /// </summary>
    private async void HandleUserTypeChanged(object? sender, ValueEventArgs<UserType> e)
    {
        if (e.Value == UserType.Premium)
        {
            VisibleBanner = null;
            BannerPromotionChanged?.SafeEmit(this, null);
        }
        else
        {
            await EvaluatePromotionsAsync();
        }
    }

    private async void HandleSubscriptionInfoChanged(object? sender, SubscriptionChangedEventArgs e)
    {
        // Changes that also switched the user type are left to HandleUserTypeChanged, so a free
        // user's change is evaluated once.
        if (!e.IsUserTypeChanged && e.Value.UserType == UserType.Free)
        {
            await EvaluatePromotionsAsync();
        }
    }

    private async void HandleTimerTick(object? sender, EventArgs e)
    {
        // This only acts when a shown banner has passed its expiration. The banner is cleared
        // first, so a new evaluation can replace it or leave it empty.
        if (!(VisibleBanner == null) && VisibleBanner.ExpirationUnixDate < DateTimeOffset.Now.ToUnixTimeSeconds())
        {
            VisibleBanner = null;
            BannerPromotionChanged?.SafeEmit(this, null);
            await EvaluatePromotionsAsync();
        }
    }

    private bool HandleByTriggerDates(Promotion promotion)
    {
        DateTimeOffset lastPresentationTime = _promotionPresentationHistory.WhenWasPresented(promotion.Id);
        // Picks the most recent trigger date already past that is not older than the last
        // presentation. With triggers 100, 200 and 300, now 250 and last shown 150, the pick is
        // 200. Last shown 220 leaves nothing. Never shown yields 200.
        long num = promotion.TriggerUnixDates.Where((long item) => DateTimeOffset.FromUnixTimeSeconds(item) < DateTimeOffset.Now).OrderByDescending((long item) => item).Where((long item) => lastPresentationTime == default(DateTimeOffset) || DateTimeOffset.FromUnixTimeSeconds(item) >= lastPresentationTime)
            .FirstOrDefault();
        // FirstOrDefault gives 0 when no date qualifies, so 0 means there is nothing to present
        // now.
        if (num == 0L)
        {
            Log.Info(CultureInfo.InvariantCulture, "{Stage} Promotion with Id '{PromotionId}' is configured with trigger dates but none of them could be selected at this point in time.", "[Promotion Presentation Evaluation]", promotion.Id);
            return false;
        }
        // The selected trigger date travels with the request, and the presentation is recorded
        // right after the event is raised.
        FullPromotionRequested?.SafeEmit(this, new PromotionRequestedEventArgs(promotion, num));
        _promotionPresentationHistory.MarkAsPresented(promotion.Id);
        Log.Info(CultureInfo.InvariantCulture, "{Stage} Promotion with Id '{PromotionId}' has been set to be presented due to being currently eligible through trigger dates.", "[Promotion Presentation Evaluation]", promotion.Id);
        return true;
    }

    private bool HandleByDates(Promotion promotion)
    {
        if (!CanPresentByRecurrentTime(promotion))
        {
            return false;
        }
        FullPromotionRequested?.SafeEmit(this, new PromotionRequestedEventArgs(promotion, null));
        _promotionPresentationHistory.MarkAsPresented(promotion.Id);
        return true;
    }

    private bool CanPresentByRecurrentTime(Promotion promotion)
    {
        DateTimeOffset dateTimeOffset = _promotionPresentationHistory.WhenWasPresented(promotion.Id);
        TimeSpan timeSpan = TimeSpan.FromMilliseconds(promotion.RecurrentDelay);
        // A zero delay allows one presentation only, when the promotion was never shown. Otherwise
        // the delay is in milliseconds: 3600000 after a showing at 10:00 permits the next from
        // 11:00. The date window must also still hold.
        bool flag = ((timeSpan == TimeSpan.Zero) ? (dateTimeOffset == default(DateTimeOffset)) : (DateTimeOffset.UtcNow >= dateTimeOffset + timeSpan)) && IsDateApplicable(promotion);
        Log.Info(CultureInfo.InvariantCulture, "{Stage} Promotion with Id '{PromotionId}' has been evaluated by recurrent time. Details: '{Reason}'.", "[Promotion Presentation Evaluation]", promotion.Id, flag ? string.Empty : "Not eligible by recurrent time");
        return flag;
    }

    private bool EvaluateSubscriptionCondition(PromotionConditionModifier modifier, string? @value)
    {
        SubscriptionInfo subscriptionInfo = _subscriptionService.SubscriptionInfo;
        // Only the value "Trial" is understood. "Is" needs an unexpired trial and "IsNot" an
        // expired one. Any other pairing logs a warning and excludes the promotion.
        bool result = modifier switch
        {
            PromotionConditionModifier.Is when @value == "Trial" => !subscriptionInfo.IsTrialExpired(),
            PromotionConditionModifier.IsNot when @value == "Trial" => subscriptionInfo.IsTrialExpired(),
            _ => LogUnknownModifier(modifier, @value),
        };
        return result;
    }

    public void Dispose()
    {
        _disposableBag.Dispose();
    }

    /// <summary>
    /// Always returns false, so an unrecognised condition makes the promotion ineligible rather
    /// than shown.
    /// </summary>
    private static bool LogUnknownModifier(PromotionConditionModifier modifier, string? value)
    {
        Log.Warn(string.Format("[Promotion Presentation Evaluation] Unknown promotion condition modifier: '{0}' - '{1}'", modifier, value));
        return false;
    }
}
