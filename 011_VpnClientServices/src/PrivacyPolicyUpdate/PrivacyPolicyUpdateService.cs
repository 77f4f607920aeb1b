/*
 * Builds privacy policy update info from two sources: a persisted last-shown time, and enable and
 * effective timestamps read from the local configuration section. It also records when the popup
 * was shown. Each query starts a background fetch of the next value from the service discovery
 * observable without awaiting it. The constructor starts a thread-pool task that refreshes the
 * subscription configuration and completes a task completion source with either the result or the
 * exception. Setting IsPrivacyPolicyScreenActive raises PrivacyPolicyScreenStateChanged every
 * time, even when the value is unchanged.
 */
namespace Vpn.Client.Services.PrivacyPolicyUpdate;

using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Diagnostics;
using Foundation.Common.Reactive;
using Foundation.Common.Threading;
using Foundation.ServiceDiscovery;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.PrivacyPolicyUpdate;
using NLog;
using Vpn.Client.Services.Subscription;

internal sealed class PrivacyPolicyUpdateService : IPrivacyPolicyUpdateService
{
    private static readonly ILogger _Logger;
    private readonly IDataContainer _DataContainer;
    private readonly ISubscriptionServiceInternal _SubscriptionService;
    private readonly IServiceConfigurationDiscoverer<PrivacyPolicyUpdateInfoRaw> _PrivacyPolicyUpdateServiceDiscovery;
    private readonly ILocalConfigurationProvider _LocalConfigurationProvider;
    private readonly TaskCompletionSource<Foundation.Common.Rpc.Subscription.SubscriptionConfiguration> _SubscriptionConfigurationTCS;
    private bool _IsPrivacyPolicyScreenActive;
    private EventHandler? _PrivacyPolicyScreenStateChanged;

    public event EventHandler? PrivacyPolicyScreenStateChanged
    {
        add => _PrivacyPolicyScreenStateChanged += value;
        remove => _PrivacyPolicyScreenStateChanged -= value;
    }

    public PrivacyPolicyUpdateService(IDataContainer dataContainer,
                                      ISubscriptionServiceInternal subscriptionService,
                                      IServiceConfigurationDiscoverer<PrivacyPolicyUpdateInfoRaw> serviceDiscoverer,
                                      ILocalConfigurationProvider localConfigurationProvider)
    {
        // Continuations run asynchronously, so code awaiting this source does not run inline
        // inside SetResult on the background task.
        _SubscriptionConfigurationTCS = new(TaskCreationOptions.RunContinuationsAsynchronously);
        _DataContainer = Check.NotNull(dataContainer);
        _SubscriptionService = Check.NotNull(subscriptionService);
        _PrivacyPolicyUpdateServiceDiscovery = Check.NotNull(serviceDiscoverer);
        _LocalConfigurationProvider = Check.NotNull(localConfigurationProvider);
        // The task is discarded, and its failures are captured into the completion source rather
        // than thrown.
        _ = Task.Run(ListenForSubscriptionConfigurationAsync);
    }

    private IDataContainer DataContainer => _DataContainer;

    private ISubscriptionServiceInternal SubscriptionService => _SubscriptionService;

    public bool IsPrivacyPolicyScreenActive
    {
        get => _IsPrivacyPolicyScreenActive;
        set
        {
            _IsPrivacyPolicyScreenActive = value;
            // Raised on every assignment without comparing against the old value, and only after
            // the field is written, so handlers read the new state.
            _PrivacyPolicyScreenStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private IServiceConfigurationDiscoverer<PrivacyPolicyUpdateInfoRaw> PrivacyPolicyUpdateServiceDiscovery => _PrivacyPolicyUpdateServiceDiscovery;

    private ILocalConfigurationProvider LocalConfigurationProvider => _LocalConfigurationProvider;

    public void SetPrivacyPolicyPopupShown()
    {
        try
        {
            // Stores the current UTC time. A false return and a thrown exception are both only
            // logged, so callers never see a failure.
            if (!DataContainer.TryWrite(WellKnownNames.LastPrivacyPolicyPopupShownTimeEntryKey, DateTimeOffset.UtcNow))
            {
                _Logger.Error("Failed to persist 'PrivacyPolicyPopupShownTime'");
            }
        }
        catch (Exception exception)
        {
            _Logger.Error(exception, "Failed to persist 'PrivacyPolicyPopupShownTime'");
        }
    }

    private PrivacyPolicyUpdateInfoRaw QueryPrivacyPolicyUpdateInfoRaw()
    {
        if (!_LocalConfigurationProvider.TryGetSection(SectionKeys.PrivacyPolicyUpdate, out var rawPrivacyPolicyUpdateSection))
        {
            _Logger.Warn("No '" + SectionKeys.PrivacyPolicyUpdate + "' section on the local configuration provided by Despelote is present. Fallback to default.");

            return PrivacyPolicyUpdateInfoRaw.Default;
        }

        // Converts the section to the raw type, whose timestamps are Unix seconds; the value is
        // dereferenced with no null check.
        return rawPrivacyPolicyUpdateSection.ToSection<PrivacyPolicyUpdateInfoRaw>().Value!;
    }

    public PrivacyPolicyUpdateInfo QueryPrivacyPolicyUpdateInfo()
    {
        try
        {
            if (!DataContainer.TryRead(WellKnownNames.LastPrivacyPolicyPopupShownTimeEntryKey, out DateTimeOffset lastPrivacyPopupShownTime))
            {
                // When no time was stored, MinValue means the popup has never been shown.
                lastPrivacyPopupShownTime = DateTimeOffset.MinValue;
            }

            var raw = QueryPrivacyPolicyUpdateInfoRaw();

            // Not awaited, and its result does not feed the returned info, which comes from the
            // local configuration read above.
            _ = Task.Run(QueryPrivacyPolicyUpdateServiceInfoAsync);

            // Unix seconds, so 86400 becomes one day after the epoch; values outside the
            // DateTimeOffset range throw and land in the catch.
            var enableDateTime = DateTimeOffset.FromUnixTimeSeconds(raw.EnablePopupTimestamp);
            var effectiveDateTime = DateTimeOffset.FromUnixTimeSeconds(raw.PolicyEffectiveTimestamp);

            return new(enableDateTime, effectiveDateTime, lastPrivacyPopupShownTime);
        }
        catch (Exception exception)
        {
            _Logger.Error(exception, "Failed to query 'PrivacyPolicyUpdateInfo'");

            ExceptionPolicy.ReportException(exception);

            // Any failure, including a failed read or an out-of-range timestamp, yields Default
            // with all MinValue dates.
            return PrivacyPolicyUpdateInfo.Default;
        }
    }

    private async Task QueryPrivacyPolicyUpdateServiceInfoAsync()
    {
        try
        {
            await _PrivacyPolicyUpdateServiceDiscovery.GetObservable()
                                                      .GetNextAsync()
                                                      .ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (Exception exception)
        {
            _Logger.Error(exception);

            // Rethrown after logging; because the caller discards this task, the exception only
            // faults it.
            throw;
        }
    }

    private async Task ListenForSubscriptionConfigurationAsync()
    {
        try
        {
            // Moves the rest of the work off the caller's context before the subscription update.
            await ContextEx.SwitchToThreadPool(false);

            await _SubscriptionService.UpdateSubscriptionConfiguration();

            // SetResult throws if the source is already completed; that exception reaches the
            // catch, where TrySetException then returns false.
            _SubscriptionConfigurationTCS.SetResult(_SubscriptionService.SubscriptionConfiguration);
        }
        catch (Exception exception)
        {
            _SubscriptionConfigurationTCS.TrySetException(exception);
        }
    }

    static PrivacyPolicyUpdateService()
    {
        _Logger = LogManager.GetCurrentClassLogger();
    }
}
