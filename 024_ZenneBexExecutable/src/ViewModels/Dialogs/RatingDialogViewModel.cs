/*
 * Drives a short-lived connection rating prompt: navigating in reads Notes, records a view event,
 * fetches the survey id on a background task and shows the prompt with a five-second dismiss
 * timer. Hovering pauses the timer, leaving resumes it, and a tick records a discard and hides the
 * prompt. A rating above 3 sends click and survey events and a thank-you alert, while 1 to 3
 * records the click and navigates to the bad-rating view, and both then hide the prompt. Any
 * connection state other than Disconnected also hides it, and navigating away unsubscribes and
 * resets the prompt to visible with rating 0.
 */
namespace ZenneBex.Executable.ViewModels.Dialogs
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Foundation.Annotations;
    using Foundation.Common;
    using Foundation.Common.Data;
    using Foundation.Tracking;
    using Prism.Commands;
    using Prism.Regions;
    using ZenneBex.Executable.Views;
    using Vpn.Client.Interface.Tracking;
    using Vpn.Client.Interface.Tracking.Rating;
    using Vpn.Client.Services.Connection;
    using Vpn.Client.Services.Survey;

    internal sealed class RatingDialogViewModel : DialogViewModel
    {
        private readonly ISurveyService surveyService;
        private readonly IEventTracker eventTracker;
        private readonly IConnectionStateInfo connectionStateInfo;
        /// <summary>
        /// Counts the five-second window after which an untouched prompt is discarded; HideRating
        /// stops it whenever the prompt hides.
        /// </summary>
        private readonly DispatcherTimer dismissTimer;
        private bool isRatingVisible;
        private int rating;
        /// <summary>
        /// Filled in by ShowSurveyAsync, so a rating made before that fetch completes sends
        /// whatever value is current, which starts as null.
        /// </summary>
        private string surveyId;

        public RatingDialogViewModel(ISurveyService surveyService, IEventTracker eventTracker, IConnectionStateInfo connectionStateInfo)
        {
            this.dismissTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            this.isRatingVisible = true;

            Check.NotNull(surveyService, nameof(surveyService));
            Check.NotNull(eventTracker, nameof(eventTracker));
            Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));

            this.surveyService = surveyService;
            this.eventTracker = eventTracker;
            this.connectionStateInfo = connectionStateInfo;
            this.dismissTimer.Tick += this.OnDismissTimerTick;
        }

        public ICommand MouseEnterCommand => new DelegateCommand(this.MouseEnterEventHandler);

        public ICommand MouseLeaveCommand => new DelegateCommand(this.MouseLeaveEventHandler);

        public bool IsRatingVisible
        {
            get => this.isRatingVisible;
            set => this.SetProperty(ref this.isRatingVisible, value, nameof(this.IsRatingVisible));
        }

        public int Rating
        {
            get => this.rating;
            // OnRatingChanged runs only when the value actually changes, so picking the same
            // rating again does nothing, and ShowRating's reset to 0 never reaches either tracking
            // branch.
            set { if (this.SetProperty(ref this.rating, value, nameof(this.Rating))) { this.OnRatingChanged(value); } }
        }

        private string SurveyId
        {
            get => this.surveyId;
            set => this.SetProperty(ref this.surveyId, value, nameof(this.SurveyId));
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // Listen for connected state to close if new connection made while opened.
            this.ConnectionStateInfo.StateChanged += this.OnConnectionStateChanged;

            // The Notes parameter is sent again with the view event here and with the discard
            // event when the timer expires.
            this.Notes = (string)navigationContext.Parameters[nameof(this.Notes)];
            this.TrackUIViewEvent("RatingDialog", this.Notes);
            // Not awaited, so the prompt shows at once while SurveyId is filled in later on a
            // thread-pool thread.
            Task.Run(this.ShowSurveyAsync);
            // Also makes the prompt visible and resets the rating to 0 before the countdown
            // starts.
            this.StartDismissTimer();
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            this.ConnectionStateInfo.StateChanged -= this.OnConnectionStateChanged;
            // Puts the prompt back to visible with rating 0, so the next navigation starts from a
            // fresh state.
            this.ShowRating();
        }

        private async Task ShowSurveyAsync()
        {
            // ConfigureAwait(false) means the SurveyId setter and its change notification may run
            // off the UI thread.
            var config = await this.surveyService.GetSurveyAsync().ConfigureAwait(false);
            this.SurveyId = config.ConnectionRating.Id;
        }

        private void OnDismissTimerTick(object? sender, EventArgs e)
        {
            // HideRating stops the timer on the first tick, so each countdown records the discard
            // only once.
            this.DismissIfNotStarted();
        }

        private void OnConnectionStateChanged(object? sender, ValueEventArgs<ConnectionState> e)
        {
            if (e.Value != ConnectionState.Disconnected)
            {
                this.HideRating();
            }
        }

        private void OnRatingChanged(int value)
        {
            IConnectionRatingUIClickEvent eventData = DataContract.Create<IConnectionRatingUIClickEvent>();
            eventData.Action = "Rating";
            eventData.Placement = "RatingDialog";
            eventData.Notes = $"Rating={value}";
            eventData.ServerName = this.connectionStateInfo.LastConnectionInfo.LastConnectionServerName;
            eventData.Mode = this.connectionStateInfo.LastConnectionInfo.LastConnectionBackendMode;
            eventData.Protocol = this.connectionStateInfo.LastConnectionInfo.LastConnectionProtocol;

            // Example: a rating of 4 or 5 takes this branch, 1 to 3 takes the next one, and 0 or a
            // negative value tracks nothing and leaves the prompt showing.
            if (value > 3)
            {
                this.EventTracker.Track(eventData);
                this.SendSurveyRatingEvent(value);
                this.AlertService.ShowSuccess(Vpn.Client.Interface.Common.LocalizedResources.ConnectionRating_ThankYou, "ConnectionRating");
                this.HideRating();
            }
            else if (value > 0)
            {
                this.EventTracker.Track(eventData);
                // Notes carries the Action string "Rating" and Rating carries the chosen value,
                // and both are passed to BadRatingView.
                var parameters = new NavigationParameters
                {
                    { nameof(this.Notes), eventData.Action },
                    { nameof(this.Rating), value },
                };

                this.NavigateTo<BadRatingView>(parameters);
                this.HideRating();
            }
        }

        private void StartDismissTimer()
        {
            this.ShowRating();
            this.dismissTimer.Start();
        }

        private void HideRating()
        {
            this.IsRatingVisible = false;
            this.dismissTimer.Stop();
        }

        private void ShowRating()
        {
            this.IsRatingVisible = true;
            this.Rating = 0;
        }

        private void MouseEnterEventHandler()
        {
            // Stops the countdown only while the prompt is showing and the timer is running, so
            // the prompt stays open for as long as the pointer is over it.
            if (this.IsRatingVisible && this.dismissTimer.IsEnabled)
            {
                this.dismissTimer.Stop();
            }
        }

        private void MouseLeaveEventHandler()
        {
            // Starting the stopped timer begins a full new five-second interval instead of
            // resuming the time that was left.
            if (this.IsRatingVisible && !this.dismissTimer.IsEnabled)
            {
                this.dismissTimer.Start();
            }
        }

        private void DismissIfNotStarted()
        {
            this.TrackUIViewEvent("RatingDiscarded", this.Notes);
            this.HideRating();
        }

        private void SendSurveyRatingEvent(int rating)
        {
            // Nested under Metadata in the payload; WillDisplayWhatsNew is always sent as true,
            // and LastSuccessfulConnectionId takes the last connection attempt id.
            var metadata = new System.Collections.Generic.Dictionary<string, object?>
            {
                { "SurveyId", this.SurveyId },
                { "Rating", rating },
                { "WillDisplayWhatsNew", true },
                { "LastSuccessfulConnectionId", this.connectionStateInfo.LastConnectionInfo.LastConnectionAttemptId },
                { "LastVpnLocationIpAddress", this.connectionStateInfo.LastConnectionInfo.LastConnectionLocationAddress },
            };

            var eventData = new System.Collections.Generic.Dictionary<string, object?>
            {
                { "Source", "Client" },
                { "Placement", this.connectionStateInfo.LastConnectionInfo.LastConnectionLocation.Code },
                { "Metadata", metadata },
                { "ServerName", this.connectionStateInfo.LastConnectionInfo.LastConnectionServerName },
                { "ServerMode", this.connectionStateInfo.LastConnectionInfo.LastConnectionBackendMode },
                { "ServerProtocol", this.connectionStateInfo.LastConnectionInfo.LastConnectionProtocol },
            };

            // Sent through the injected tracker field under the event name Survey, while the click
            // events go through the EventTracker property.
            this.eventTracker.Track("Survey", eventData);
        }
    }
}
