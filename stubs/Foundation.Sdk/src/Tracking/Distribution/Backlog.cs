// Stands in for the event backlog of Foundation.Tracking.Distribution in the maker's SDK (events
// stored offline and sent in batches, kept while the endpoint is down), which is not available.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Web;
using Foundation.Tracking.Distribution.Channel;
using Foundation.Tracking.Distribution.Storage;
using NLog;

namespace Foundation.Tracking.Distribution
{
    public sealed class DistributionPolicy
    {
        /// <summary>The most records that one request carries.</summary>
        public int BatchLimit { get; set; } = 30;

        /// <summary>How long a record is kept before it is dropped unsent.</summary>
        public TimeSpan Longevity { get; set; } = TimeSpan.FromDays(1);

        /// <summary>How long the backlog waits for more events before it sends what it has.</summary>
        public TimeSpan MaxBufferQuiescence { get; set; } = TimeSpan.FromSeconds(60);

        /// <summary>How often a record may fail to be sent before it is dropped.</summary>
        public int MaxSendAttempts { get; set; } = 10;
    }

    public interface IEventBacklog
    {
        void Enqueue(TrackMetadata metadata);

        Task Flush();
    }

    /// <summary>
    /// Serializes events into the storage and sends them in batches: when a full batch is waiting,
    /// when no event came for the quiescence time, and on Flush. A batch that fails stays stored,
    /// counts one attempt, and the endpoint is reported as failed; it is sent again on the next try.
    /// </summary>
    public sealed class EventBacklog : IEventBacklog, IDisposable, IAsyncDisposable
    {
        private const string MediaType = "application/x-ndjson";
        private const string ApiKeyHeader = "X-Api-Key";

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly DistributionPolicy _policy;
        private readonly HttpChannel _channel;
        private readonly IValueProvider<string> _apiKeyProvider;
        private readonly IValueProvider<Bool> _isEnabledProvider;
        private readonly IEventStorage _storage;
        private readonly IBatchAdapterFactory _batchAdapterFactory;
        private readonly IEventSerializer _eventSerializer;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private readonly Timer _quiescenceTimer;
        private bool _disposed;

        public EventBacklog(DistributionPolicy policy, HttpChannel channel, IValueProvider<string> apiKeyProvider, IValueProvider<Bool> isEnabledProvider,
            IEventStorage storage, IBatchAdapterFactory batchAdapterFactory, IEventSerializer eventSerializer)
        {
            _policy = Check.NotNull(policy, nameof(policy));
            _channel = Check.NotNull(channel, nameof(channel));
            _apiKeyProvider = Check.NotNull(apiKeyProvider, nameof(apiKeyProvider));
            _isEnabledProvider = Check.NotNull(isEnabledProvider, nameof(isEnabledProvider));
            _storage = Check.NotNull(storage, nameof(storage));
            _batchAdapterFactory = Check.NotNull(batchAdapterFactory, nameof(batchAdapterFactory));
            _eventSerializer = Check.NotNull(eventSerializer, nameof(eventSerializer));
            _quiescenceTimer = new Timer(_ => SendInBackground(), null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>Raised with the endpoint that a batch could not be sent to.</summary>
        public event ValueEventHandler<Uri> EndpointFailed;

        /// <summary>Tracking is on unless the global switch is set off.</summary>
        private bool IsEnabled => _isEnabledProvider.Value != Bool.False;

        public void Enqueue(TrackMetadata metadata)
        {
            Check.NotNull(metadata, nameof(metadata));
            if (!IsEnabled || _disposed)
            {
                return;
            }

            var record = new EventRecord(_eventSerializer.SerializeEvent(metadata), DateTimeOffset.UtcNow);
            if (!_storage.Add(record))
            {
                Logger.Warn("The event '{0}' is larger than a record may be; it is dropped.", metadata.EventName);
                return;
            }

            if (_storage.Count >= _policy.BatchLimit)
            {
                SendInBackground();
            }
            else
            {
                _quiescenceTimer.Change(_policy.MaxBufferQuiescence, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>Sends every stored batch; stops at the first batch that fails.</summary>
        public async Task Flush()
        {
            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                DropStale();
                while (_storage.Count > 0 && IsEnabled)
                {
                    var batch = _storage.Peek(_policy.BatchLimit);
                    if (!await TrySend(batch).ConfigureAwait(false))
                    {
                        return;
                    }

                    _storage.Remove(batch);
                }
            }
            finally
            {
                _sendLock.Release();
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _quiescenceTimer.Dispose();
        }

        public async ValueTask DisposeAsync()
        {
            await _sendLock.WaitAsync().ConfigureAwait(false);
            _sendLock.Release();
            Dispose();
        }

        private async void SendInBackground()
        {
            try
            {
                await Flush().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Sending the event backlog failed.");
            }
        }

        private void DropStale()
        {
            var oldest = DateTimeOffset.UtcNow - _policy.Longevity;
            var stale = _storage.Peek(int.MaxValue).Where(x => x.Created < oldest || x.Attempts >= _policy.MaxSendAttempts).ToArray();
            if (stale.Length > 0)
            {
                Logger.Info("Dropping {0} events that are too old or failed too often.", stale.Length);
                _storage.Remove(stale);
            }
        }

        private async Task<bool> TrySend(IReadOnlyList<EventRecord> batch)
        {
            var endpoint = _channel.BaseAddress;
            try
            {
                byte[] payload;
                using (var stream = new MemoryStream())
                {
                    using (var adapter = _batchAdapterFactory.CreateStreamAdapter(stream, false))
                    {
                        foreach (var record in batch)
                        {
                            await adapter.WriteRecord(record).ConfigureAwait(false);
                        }
                    }

                    payload = stream.ToArray();
                }

                var apiKey = _apiKeyProvider.Value;
                using var response = await _channel.PostAsync(payload, MediaType, x => x.Headers.TryAddWithoutValidation(ApiKeyHeader, apiKey), CancellationToken.None).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }

                Logger.Warn("The tracking endpoint '{0}' answered {1}.", endpoint, (int)response.StatusCode);
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is IOException)
            {
                Logger.Warn(e, "The tracking endpoint '{0}' could not be reached.", endpoint);
            }

            foreach (var record in batch)
            {
                record.Attempts++;
            }

            _storage.Update();
            EndpointFailed?.Invoke(this, new ValueEventArgs<Uri>(endpoint));
            return false;
        }
    }

    /// <summary>Logs what goes into the backlog and each flush.</summary>
    public sealed class LoggingEventBacklogDecorator : IEventBacklog
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEventBacklog _inner;

        public LoggingEventBacklogDecorator(IEventBacklog inner)
        {
            _inner = Check.NotNull(inner, nameof(inner));
        }

        public void Enqueue(TrackMetadata metadata)
        {
            Logger.Info("Tracking '{0}' ({1} properties).", metadata.EventName, metadata.Properties.Count);
            _inner.Enqueue(metadata);
        }

        public Task Flush()
        {
            Logger.Info("Flushing the event backlog.");
            return _inner.Flush();
        }
    }
}
