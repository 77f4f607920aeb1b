/*
 * Relays bandwidth-limit state from a separate service to SDK callers. The constructor subscribes
 * to three callback streams and re-raises each one as a .NET event, while IsEnabled and the
 * 24-hour query go out as requests through IServiceManagement. The subscriptions last from
 * construction until Dispose, so events can only be raised in that window. Two
 * IBandwidth24HoursService members are unsupported and throw NotSupportedException.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Common.Rpc.Subscription;
using Foundation.Rpc.Client;
using Foundation.Vpn.BandwidthLimit;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Sdk
{
  internal sealed class BandwidthLimitServiceRelay : IBandwidthEvents, IBandwidth24HoursService, IDisposable
  {
    readonly IServiceManagement ServiceManagement;
    /// <summary>
    /// Holds the three callback subscriptions made in the constructor, so that Dispose can end all
    /// of them together.
    /// </summary>
    readonly List<IDisposable> Subscriptions;

    public event ValueEventHandler<BandwidthNotificationData> BandwidthNotification;

    public event ValueEventHandler<BandwidthStatus> BandwidthStatusChanged;
    /// <summary>
    /// Adding or removing a handler through an IBandwidth24HoursService reference throws, so status
    /// changes can only be observed through the class's public event of the same name.
    /// </summary>
    event ValueEventHandler<BandwidthStatus> IBandwidth24HoursService.BandwidthStatusChanged
    {
      add
      {
        throw new NotSupportedException();
      }
      remove
      {
        throw new NotSupportedException();
      }
    }
    public event ValueEventHandler<bool> IsEnabledChanged;

    public BandwidthLimitServiceRelay(IServiceManagement serviceManagement, ICallbackObservable callbackObservable)
    {
      Check.NotNull(serviceManagement, "serviceManagement");
      Check.NotNull(callbackObservable, "callbackObservable");

      ServiceManagement = serviceManagement;
      // Subscribing starts delivery at once, so a status or notification callback that arrives
      // before any handler is attached raises nothing and is lost.
      Subscriptions = new List<IDisposable> {
        callbackObservable
          .GetObservable<BandwidthStatusChangedCallback>()
          .Subscribe(OnBandwidthStatusChanged),
        callbackObservable
          .GetObservable<BandwidthNotificationCallback>()
          .Subscribe(OnBandwidthNotificatoin),
        callbackObservable
          .GetObservable<BandwidthIsEnabledChangedCallback>()
          .Subscribe(OnIsEnabledChanged)
      };
    }

    /// <summary>
    /// Each read sends a synchronous query to the service and nothing is cached, so every access
    /// costs one round trip.
    /// </summary>
    public bool IsEnabled => ServiceManagement.Request<BandwidthIsEnabledResponse>(new BandwidthIsEnabledQuery()).IsBandwidthEnabled;

    public async Task<BandwidthStatus> QueryBandwidthFor24Hours(CancellationToken token)
    {
      // ConfigureAwait(false) lets the continuation that unwraps BandwidthStatus run without
      // returning to the caller's synchronization context.
      var response = await ServiceManagement.RequestAsync<BandwidthFor24HoursResponse>(new BandwidthFor24HoursAsyncQuery()).ConfigureAwait(false);
      return response.BandwidthStatus;
    }
    public Task<BandwidthStatus> SubmitBandwidthLimitReached(CancellationToken token)
    {
      // The relay exposes no way to submit a limit-reached event, so any caller of this method
      // gets an exception.
      throw new NotSupportedException();
    }

    public void Dispose()
    {
      // Once these subscriptions are disposed, no further callbacks reach the handlers below.
      Subscriptions.ForEach(disposable => disposable.Dispose());
    }

    void OnBandwidthStatusChanged(BandwidthStatusChangedCallback e)
    {
      BandwidthStatusChanged?.Invoke(this, new ValueEventArgs<BandwidthStatus>(e.BandwidthStatus));
    }
    void OnBandwidthNotificatoin(BandwidthNotificationCallback e)
    {
      // Copies the service's notification field by field into the SDK type, so subscribers never
      // receive the service's own callback object.
      var bandwidthNotificationData = new BandwidthNotificationData()
      {
        // The service's kinds (Bandwidth, BandwidthBlocked, BandwidthAvailable, BandwidthProgress)
        // share their values with the SDK's (Warning, LimitReached, Reset, BandwidthLimitRemaining).
        NotificationType = (BandwidthNotificationType)e.BandwidthNotification.NotificationType,
        Progress = e.BandwidthNotification.Progress,
        Traffic = e.BandwidthNotification.Traffic,
        Usage = e.BandwidthNotification.Usage,
        Limit = e.BandwidthNotification.Limit,
        IsLimitReached = e.BandwidthNotification.IsLimitReached,
        ResetTimeRemaining = e.BandwidthNotification.ResetTimeRemaining,
        NextPeriodStart = e.BandwidthNotification.NextPeriodStart
      };
      BandwidthNotification?.Invoke(this, new ValueEventArgs<BandwidthNotificationData>(bandwidthNotificationData));
    }
    void OnIsEnabledChanged(BandwidthIsEnabledChangedCallback e)
    {
      IsEnabledChanged.SafeEmit(this, e.IsBandwidthEnabled);
    }
  }
}
