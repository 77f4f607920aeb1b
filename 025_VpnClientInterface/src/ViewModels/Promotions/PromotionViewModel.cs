/*
 * A promotion screen with a countdown to the promotion's expiry. Navigation supplies the Promotion
 * and optionally a trigger date. The screen shows the promotion content, records a view event
 * whose JSON notes hold the promotion id and trigger date, and starts a one-second
 * DispatcherTimer. Each tick recomputes the remaining days, hours and minutes, and navigates back
 * once the expiry time has passed. Leaving the screen stops the timer.
 */
using System;
using Foundation.Common.Data;
using Foundation.Common.Serialization;
using Foundation.Common.Rpc.Promotions;
using Prism.Commands;
using Prism.Regions;
using Vpn.Client.Interface.Extensions;
using System.Windows.Input;
using System.Windows.Threading;
using Foundation.Annotations;
using Vpn.Client.Interface.Common;

namespace Vpn.Client.Interface.ViewModels.Promotions
{
    public sealed class PromotionViewModel : PromotionViewModelBase
    {
        public const string PromotionKey = "PromotionKey";
        public const string TriggerDateKey = "TriggerDateKey";
        private readonly DispatcherTimer _timer;

        private int _remainingDays;
        private int _remainingHours;
        private int _remainingMinutes;

        private Promotion? _promotion;

        private readonly ICommand _actionCommand;

        public PromotionViewModel()
        {
            // DispatcherTimer raises Tick on the UI thread, so the countdown properties can be set
            // directly from the handler.
            _timer = new DispatcherTimer();

            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += Timer_Tick;
            _actionCommand = new DelegateCommand<PromotionAction>(SAction);
        }

        public int RemainingDays
        {
            get => _remainingDays;
            set => SetProperty(ref _remainingDays, value);
        }

        public int RemainingHours
        {
            get => _remainingHours;
            set => SetProperty(ref _remainingHours, value);
        }

        public int RemainingMinutes
        {
            get => _remainingMinutes;
            set => SetProperty(ref _remainingMinutes, value);
        }

        public ICommand ActionCommand => _actionCommand;

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, nameof(navigationContext));

            base.OnNavigatedTo(navigationContext);
            // A promotion must be passed under PromotionKey; the null-forgiving dereference on the
            // next line depends on it.
            _promotion = navigationContext.Parameters.GetOrDefault<Promotion>(PromotionKey);
            PromotionContent = _promotion!.Content!;

            UpdateTimer();

            _timer.Start();

            // A trigger date of zero is treated as absent and left out of the notes.
            var triggerDate = navigationContext.Parameters.GetOrDefault<long>(TriggerDateKey);

            var notes = new DynamicBag { [PromotionKey] = _promotion.Id };

            if (triggerDate != default)
            {
                notes[TriggerDateKey] = triggerDate;
            }

            Notes = ObjectFormatter.FormatToJson(notes);
            TrackUIViewEvent(@"promotion-screen", Notes);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            // Stopping the timer here keeps later ticks from calling GoBack again after the screen
            // is gone.
            _timer.Stop();
        }

        private void UpdateTimer()
        {
            if (_promotion != null)
            {
                // For example, an expiry 90,061 seconds from now gives 1 day, 1 hour and 1 minute,
                // with seconds dropped. A time already past is clamped to zero.
                var expiration = DateTimeOffset.FromUnixTimeSeconds(_promotion!.ExpirationUnixDate) - DateTimeOffset.UtcNow;
                expiration = expiration < TimeSpan.Zero ? TimeSpan.Zero : expiration;
                RemainingDays = expiration.Days;
                RemainingHours = expiration.Hours;
                RemainingMinutes = expiration.Minutes;
            }
            else
            {
                RemainingDays = RemainingHours = RemainingMinutes = 0;
            }
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            UpdateTimer();

            // The strict less-than means navigation back starts on the first tick after the expiry
            // second.
            if (_promotion != null && _promotion.ExpirationUnixDate < DateTimeOffset.Now.ToUnixTimeSeconds())
            {
                NavigationService.GoBack(NavigationScope);
            }
        }

        /// <summary>
        /// Promotion actions from this screen are tracked with the fixed placement
        /// "promotion-screen".
        /// </summary>
        private void SAction(PromotionAction obj)
        {
            ExecutePromoAction(obj, "promotion-screen");
        }
    }
}
