/*
 * Collects tracked events through an event log that adds builder-supplied properties to each one,
 * then passes them to a backlog that stores them in a file and sends them in batches over an HTTP
 * channel. The tracker starts with the built-in direct endpoints and, in the background, replaces
 * them with a shuffled list from service discovery. When the backlog reports a failed endpoint,
 * the cycling provider moves to the next endpoint. OnEndpointChanged applies each value change of
 * the switch that wraps that provider to the channel's base address. Turning the global switch on
 * or off resets the cycling provider, and Flush waits for discovery before flushing the log.
 */
#nullable disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Debugging;
using Foundation.Common.Extensions;
using Foundation.Common.Reactive;
using Foundation.Common.Security;
using Foundation.Common.Web;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.Gpr;
using Foundation.Sdk;
using Foundation.Tracking;
using Foundation.Tracking.Distribution;
using Foundation.Tracking.Distribution.Channel;
using Foundation.Tracking.Distribution.Events;
using Foundation.Tracking.Distribution.Storage;
using NLog;

namespace Vpn.Common.Sdk.Tracking.Gpr;

internal sealed class GprEventTracker : IFlushableEventTracker, IDisposable, IAsyncDisposable
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Used as the distribution policy's Longevity in CreateDistribution.
    /// </summary>
    private static readonly TimeSpan EventLongevity =
        TimeSpan.FromDays(1.0);

    /// <summary>
    /// Used together with MaxIdleTime as channel parameters when the HTTP channel is created.
    /// </summary>
    private static readonly TimeSpan MaxConnectionLease =
        TimeSpan.FromSeconds(60.0);

    private static readonly TimeSpan MaxIdleTime =
        TimeSpan.FromSeconds(100.0);

    private readonly IEventBuilder _globalPropertiesEventBuilder;
    private readonly IValueProvider<Bool> _isEnabledProvider;
    private readonly IValueProvider<string> _apiKeyProvider;
    private readonly IServiceConfigurationDiscoverer<GprDomains> _configurationDiscoverer;
    private readonly IPathCatalog _pathCatalog;
    private readonly IHttpChannelFactory _channelFactory;
    /// <summary>
    /// The background discovery task. Flush awaits it outside its try block, so a fault from
    /// discovery surfaces from Flush instead of being logged.
    /// </summary>
    private readonly Task _endpointsInitialization;
    private readonly CyclingValueProvider<Uri> _endpointProvider;
    private readonly IDisposable _endpointSubscription;
    private readonly IDisposable _globalSwitchSubscription;
    private readonly ValueProviderSwitch<Uri> _endpointSwitch;
    private readonly EventBacklog _eventBacklog;
    private readonly EventLog _eventLog;
    private readonly HttpChannel _httpChannel;
    private readonly DefaultEventRecordSerializationStrategy _serializationStrategy;

    public GprEventTracker(IEventBuilder globalPropertiesEventBuilder, IValueProviderCatalog valueProviderCatalog, IServiceConfigurationDiscoverer<GprDomains> configurationDiscoverer, IPathCatalog pathCatalog, IHttpChannelFactory channelFactory)
    {
        Check.NotNull(globalPropertiesEventBuilder, nameof(globalPropertiesEventBuilder));
        Check.NotNull(valueProviderCatalog, nameof(valueProviderCatalog));
        Check.NotNull(configurationDiscoverer, nameof(configurationDiscoverer));
        Check.NotNull(pathCatalog, nameof(pathCatalog));
        Check.NotNull(channelFactory, nameof(channelFactory));
        _globalPropertiesEventBuilder = globalPropertiesEventBuilder;
        _configurationDiscoverer = configurationDiscoverer;
        _pathCatalog = pathCatalog;
        _channelFactory = channelFactory;
        _isEnabledProvider = valueProviderCatalog.Get<Bool>("SdkConfiguration/Tracking/GlobalSwitch");
        // The subscription is written through a ref into the readonly field, which the constructor
        // is allowed to do.
        _isEnabledProvider.TryObserveValueChanged(OnGlobalSwitchChanged, ref _globalSwitchSubscription);
        _apiKeyProvider = valueProviderCatalog.Get<string>("SdkConfiguration/Keys/Gpr");
        // Seeding with the default direct endpoints gives the channel an address before discovery
        // completes.
        _endpointProvider = new CyclingValueProvider<Uri>(GprEndpoints.Default.Endpoints.Direct);
        _endpointSwitch = new ValueProviderSwitch<Uri>(_endpointProvider);
        // Task.Run keeps the constructor from blocking on the first discovery result.
        _endpointsInitialization = Task.Run(InitializeEndpointsAsync);
        // This must come after _endpointSwitch is built, because the channel reads its current
        // value. It must also come before the next two lines, which use _eventBacklog.
        CreateDistribution(out _httpChannel, out _eventBacklog, out _eventLog, out _serializationStrategy);
        _endpointSwitch.TryObserveValueChanged(OnEndpointChanged, ref _endpointSubscription);
        _eventBacklog.EndpointFailed += OnEndpointFailed;
    }

    public void Dispose()
    {
    }

    public async ValueTask DisposeAsync()
    {
        // Flushing first hands the queued events on before the subscriptions and distribution
        // objects are torn down.
        await Flush().ConfigureAwait(false);
        _eventBacklog.EndpointFailed -= OnEndpointFailed;
        _endpointSubscription.Dispose();
        _globalSwitchSubscription.Dispose();
        await _eventBacklog.DisposeAsync().ConfigureAwait(false);
        _eventBacklog.Dispose();
        _eventLog.Dispose();
        _httpChannel.Dispose();
        _serializationStrategy.Dispose();
        _endpointSwitch.Dispose();
        _eventLog.Dispose();
        _endpointProvider.Dispose();
    }

    public async Task Flush()
    {
        await _endpointsInitialization.ConfigureAwait(false);
        try
        {
            // A flush failure is logged and swallowed, so Flush and DisposeAsync carry on.
            await _eventLog.Flush().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Failed to terminate event log.");
        }
    }

    public void Track(string eventName, IReadOnlyDictionary<string, object> propertyBag)
    {
        _eventLog.Track(eventName, propertyBag);
    }

    private async Task InitializeEndpointsAsync()
    {
        // Only the next configuration the observable emits is taken, so later discovery updates
        // are not applied here.
        IReadOnlyList<Uri> list = (await _configurationDiscoverer.GetObservable().GetNextAsync().ConfigureAwait(false)).Domains.ToReadOnlyList();
        // Shuffling randomizes the order in which the endpoints will be cycled.
        _endpointProvider.Assign((IEnumerable<Uri>)list.Shuffle());
    }

    private void CreateDistribution(out HttpChannel channel, out EventBacklog eventBacklog, out EventLog eventLog, out DefaultEventRecordSerializationStrategy serializationStrategy)
    {
        string directoryPath = Path.Combine(_pathCatalog.WriteRootCommonDataPath, "Vpn.Android.Telemetry");
        // A folder that already exists is used as is. Creation is tried only when the folder is
        // missing.
        if (!Directory.Exists(directoryPath))
        {
            try
            {
                Directory.CreateDirectory(directoryPath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.Warn(ex, "Failed to create the offline storage folder, falling back to common temp path: " + directoryPath);
                directoryPath = Path.GetTempPath();
            }
        }
        string path = Path.Combine(directoryPath, "offline-event-storage.bin");
        // The batch limit, event longevity, buffer quiescence and send-attempt cap for the
        // backlog.
        DistributionPolicy distributionPolicy = new DistributionPolicy
        {
            BatchLimit = 30,
            Longevity = EventLongevity,
            MaxBufferQuiescence = TimeSpan.FromSeconds(60.0),
            MaxSendAttempts = 10
        };
        // The same 1048576 figure as the channel's MaxPayloadSize below.
        serializationStrategy = new DefaultEventRecordSerializationStrategy(1048576L);
        FileEventStorage eventStorage = new FileEventStorage(serializationStrategy, path);
        ChannelParameters parameters = new ChannelParameters
        {
            CertificateValidator = CertificateValidator.CreateDefaultPredicate(GetType()),
            MaxConnectionLease = MaxConnectionLease,
            MaxPayloadSize = 1048576L,
            MaxIdleTime = MaxIdleTime
        };
        GprBatchAdapterFactory batchAdapterFactory = new GprBatchAdapterFactory();
        GprEventSerializer eventSerializer = new GprEventSerializer();
        // The channel starts at whatever the switch holds at this moment. Discovery runs
        // concurrently, so this value may come from either the default list or the discovered
        // list.
        channel = _channelFactory.Create(_endpointSwitch.Value, parameters);
        eventBacklog = new EventBacklog(distributionPolicy, channel, _apiKeyProvider, _isEnabledProvider, eventStorage, batchAdapterFactory, eventSerializer);
        // Both branches build the log with the same 60-second interval. The only difference is
        // whether the backlog is wrapped in a logging decorator.
        if (((QuirkContainer)Quirks.Instance).Get<bool>("SdkQuirks/TrackingLogging").Value)
        {
            LoggingEventBacklogDecorator loggingEventBacklogDecorator = new LoggingEventBacklogDecorator(eventBacklog);
            eventLog = new EventLog(loggingEventBacklogDecorator, TimeSpan.FromSeconds(60.0));
        }
        else
        {
            eventLog = new EventLog(eventBacklog, TimeSpan.FromSeconds(60.0));
        }
        // The enrichment builders are registered in this order, with the global-properties builder
        // added last.
        eventLog.AddEventBuilder(new SequenceNumberEventBuilder("Sequence", "N", 1L));
        eventLog.AddEventBuilder(new UnixTimestampEventBuilder("Timestamp"));
        eventLog.AddEventBuilder(_globalPropertiesEventBuilder);
    }

    private void OnEndpointChanged(object sender, ValueEventArgs<Uri> e)
    {
        // Rejects a null endpoint before it reaches the channel.
        Check.NotNull(e.Value, "<param name=\"e\"><see cref=\"P:Foundation.Common.ValueEventArgs`1.Value\" /> is null.</param>");
        _httpChannel.UpdateBaseAddress(e.Value);
    }

    private void OnEndpointFailed(object sender, ValueEventArgs<Uri> e)
    {
        Uri uri = e.Value;
        // Cycle advances to the next endpoint and returns it. The failed endpoint and the new one
        // are both logged.
        Uri value = _endpointProvider.Cycle();
        Logger.Warn("Changed reachability endpoint from '{0}' to '{1}'", uri, value);
    }

    private void OnGlobalSwitchChanged(object sender, ValueEventArgs<Bool> e)
    {
        // Any change to the global switch, whether it turns on or off, resets the endpoint
        // rotation.
        _endpointProvider.Reset();
    }
}
