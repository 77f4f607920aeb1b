/*
 * Links this device to a user account, signs in and out, and keeps the stored linking status in
 * step with the backend. LinkDevice moves to the thread pool, asks the API to link, records the
 * outcome in settings, shows an alert, reports a tracking label, then starts a timer that
 * refreshes subscription info every five seconds. Polling stops once the stored status equals
 * Confirmed or attempts run out. The stored status is also rewritten on every user-type change, so
 * a change to Premium is one way polling ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Backend;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Rpc.Subscription;
using Foundation.Common.Threading;
using Foundation.UnifiedApi;
using NLog;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Properties;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Linking
{
	public class LinkingService : ILinkingService, IDisposable
	{
		private static readonly ILogger Log = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Only the most recent polling timer is kept here; starting a new poll disposes the
		/// previous timer first.
		/// </summary>
		private Timer _timer;

		protected IApiClient ApiClient { get; }

		protected IAlertService AlertService { get; }

		protected ISubscriptionService SubscriptionService { get; }

		protected IApplicationSettingsService SettingsService { get; }

		protected IUserService UserService { get; }

		public LinkingService(
			IApiClient apiClient,
			IAlertService alertService,
			IApplicationSettingsService settingsService,
			ISubscriptionService subscriptionService,
			IUserService userService)
		{
			ApiClient = Check.NotNull(apiClient, nameof(apiClient));
			AlertService = Check.NotNull(alertService, nameof(alertService));
			SettingsService = Check.NotNull(settingsService, nameof(settingsService));
			SubscriptionService = Check.NotNull(subscriptionService, nameof(subscriptionService));
			UserService = Check.NotNull(userService, nameof(userService));

			// Unsubscribed in Dispose(true); otherwise the user service's event keeps this
			// instance reachable.
			UserService.UserTypeChanged += HandleUserTypeChanged;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path does work; with disposing false nothing is released.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				UserService.UserTypeChanged -= HandleUserTypeChanged;
				_timer?.Dispose();
			}
		}

		/// <summary>
		/// Unlike LinkDevice and UnlinkDevice, exceptions from the API call are not caught here and
		/// reach the caller. An anonymous result leaves the stored linking status as it was.
		/// </summary>
		public virtual async Task<SubscriptionInfo> SignIn(String email, String password)
		{
			var subscriptionStatus = await ApiClient.SignIn(new SignInInfo
			{
				Login = email,
				Password = password
			});

			if (!subscriptionStatus.IsAnonymous)
			{
				SettingsService.LinkingStatus.Value = DeviceLinkingStatus.Confirmed;
			}

			await SubscriptionService.UpdateSubscriptionInfo();

			return new SubscriptionInfo(subscriptionStatus);
		}

		public async Task LinkDevice(String email, Action<String> trackingAction)
		{
			Check.NotNull(email, nameof(email));
			Check.NotNull(trackingAction, nameof(trackingAction));

			// After this await the method continues on the thread pool, so alerts and
			// trackingAction are invoked there rather than on the caller's thread.
			await ContextEx.SwitchToThreadPool(false);

			var status = await TryLinkDevice(email);

			HandleLinkingStatus(status, trackingAction);

			await SubscriptionService.UpdateSubscriptionInfo();
		}

		public async Task UnlinkDevice()
		{
			await ContextEx.SwitchToThreadPool(false);

			try
			{
				var subscriptionStatus = await ApiClient.SignOut();
				// A non-anonymous sign-out result changes nothing locally. An API failure is only
				// logged, leaving email and linking status untouched.
				if (subscriptionStatus.IsAnonymous)
				{
					SettingsService.UserEmailAddress.Value = String.Empty;
					SettingsService.LinkingStatus.Value = DeviceLinkingStatus.NotLinked;

					// refresh subscription info
					await SubscriptionService.UpdateSubscriptionInfo();
				}
			}
			catch (UnifiedApiException ex)
			{
				Log.Error(ex, "Failed to update subscription info");
			}
		}

		private void HandleLinkingStatus(DeviceLinkStatus status, Action<String> trackingAction)
		{
			// Polling starts for every outcome, failures included, and always waits for Confirmed.
			StartLinkingStatusPolling(DeviceLinkingStatus.Confirmed);

			switch (status)
			{
				case DeviceLinkStatus.WaitingForEmailConfirmation:
					AlertService.ShowSuccess(Resources.SignIn_CheckYourInbox, "LinkingCheckInbox");
					// A null label signals success to the tracking callback, while failures pass
					// "DeviceLinkingFailed".
					trackingAction(null);
					return;
				case DeviceLinkStatus.Linked:
					AlertService.ShowSuccess(Resources.SignIn_LinkedSuccessfully, "LinkingSucceeded");
					trackingAction(null);
					return;
				case DeviceLinkStatus.LinkLimitReached:
					AlertService.ShowError(Resources.SignIn_LimitReached, "LinkingLimitReached");
					trackingAction("DeviceLinkingFailed");
					return;
				case DeviceLinkStatus.LinkingLimitExceeded:
				case DeviceLinkStatus.LinkingFailed:
					AlertService.ShowError(Resources.SignIn_UnableToLink, "LinkingFailed");
					trackingAction("DeviceLinkingFailed");
					return;
				case DeviceLinkStatus.Unknown:
					AlertService.ShowError(Resources.SignIn_UnableToLinkTryAgain, "LinkingFailedTryAgain");
					trackingAction("DeviceLinkingFailed");
					return;
				default:
					throw new ArgumentOutOfRangeException(nameof(status), status, null);
			}
		}

		protected virtual async Task<DeviceLinkStatus> TryLinkDevice(String email)
		{
			// Stays Unknown when the API throws UnifiedApiException, which leads
			// HandleLinkingStatus to show the try-again error.
			var status = DeviceLinkStatus.Unknown;

			try
			{
				status = await ApiClient.LinkDevice(email);

				// Only the two success outcomes change the stored status; failure outcomes keep
				// whatever value was there before.
				switch (status)
				{
					case DeviceLinkStatus.WaitingForEmailConfirmation:
						SettingsService.LinkingStatus.Value = DeviceLinkingStatus.WaitingForConfirmation;
						break;
					case DeviceLinkStatus.Linked:
						SettingsService.LinkingStatus.Value = DeviceLinkingStatus.Confirmed;
						break;
					case DeviceLinkStatus.Unknown:
					case DeviceLinkStatus.LinkingLimitExceeded:
					case DeviceLinkStatus.LinkingFailed:
					case DeviceLinkStatus.LinkLimitReached:
						break;
					default:
						throw new NotSupportedException(String.Format("Unsupported device link status: {0}", status));
				}
			}
			catch (UnifiedApiException ex)
			{
				Log.Error(ex, "Unable to link device");
			}

			return status;
		}

		private void StartLinkingStatusPolling(DeviceLinkingStatus expectedStatus)
		{
			_timer?.Dispose();
			var poller = new LinkingStatusPoller(this, expectedStatus);
			// The first tick comes after 5000 ms and then every 5000 ms. With 120 attempts,
			// polling lasts at most 120 × 5 s = 600 s, about ten minutes.
			var timer = new System.Threading.Timer(PollLinkingStatus, poller, 5000, 5000);
			_timer = timer;

			// The handler captures the local timer rather than _timer, so a finished poller
			// disposes only its own timer even after a newer one replaced it. It then detaches
			// itself.
			EventHandler onCompleted = null;
			onCompleted = (sender, args) =>
			{
				timer.Dispose();
				if (sender is LinkingStatusPoller completedPoller)
				{
					completedPoller.Completed -= onCompleted;
				}
			};
			poller.Completed += onCompleted;
		}

		/// <summary>
		/// During polling, this handler setting Confirmed for Premium is what lets ShouldContinue
		/// return false before attempts run out.
		/// </summary>
		private void HandleUserTypeChanged(Object sender, ValueEventArgs<UserType> e)
		{
			// Null args or any user type other than Free or Premium keep the current linking
			// status.
			SettingsService.LinkingStatus.Value = e != null ? e.Value switch
			{
				UserType.Free => DeviceLinkingStatus.NotLinked,
				UserType.Premium => DeviceLinkingStatus.Confirmed,
				_ => SettingsService.LinkingStatus.Value
			} : SettingsService.LinkingStatus.Value;
		}

		/// <summary>
		/// Timer callback; any state other than a LinkingStatusPoller is ignored.
		/// </summary>
		internal static void PollLinkingStatus(object state)
		{
			if (state is LinkingStatusPoller poller)
			{
				poller.Poll();
			}
		}

		private sealed class LinkingStatusPoller
		{
			private readonly DeviceLinkingStatus _expectedStatus;

			private readonly ISubscriptionService _subscriptionService;

			private readonly IValueProvider<DeviceLinkingStatus> _linkingStatus;

			/// <summary>
			/// Decremented with Interlocked because timer callbacks can run concurrently on pool
			/// threads.
			/// </summary>
			private volatile Int32 _remainingAttempts;

			public event EventHandler Completed;

			public LinkingStatusPoller(LinkingService linkingService, DeviceLinkingStatus expectedStatus)
			{
				Check.NotNull(linkingService, nameof(linkingService));

				_expectedStatus = expectedStatus;
				_subscriptionService = linkingService.SubscriptionService;
				_linkingStatus = linkingService.SettingsService.LinkingStatus;
				_remainingAttempts = 120;
			}

			private Boolean ShouldContinue()
			{
				// The decrement runs on every call before the status check. Starting at 120, ticks
				// 1 to 119 leave 119 down to 1 and may continue, while tick 120 reaches 0 and
				// stops regardless of status.
				return Interlocked.Decrement(ref _remainingAttempts) > 0 && _linkingStatus.Value != _expectedStatus;
			}

			public void Poll()
			{
				// The refresh is not awaited, so its effect on the linking status may only be seen
				// at a later tick.
				_subscriptionService.UpdateSubscriptionInfo();

				if (ShouldContinue())
				{
					return;
				}

				Completed.SafeInvoke(this, EventArgs.Empty);
			}
		}
	}
}
