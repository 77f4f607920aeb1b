// Stands in for the event side of Foundation.Tracking.Distribution in the maker's SDK (event log,
// event builders, global properties), which is not available.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using NLog;

namespace Foundation.Tracking.Distribution.Events
{
    /// <summary>Adds properties to each event before it is distributed.</summary>
    public interface IEventBuilder
    {
        void Build(TrackMetadata metadata);
    }

    /// <summary>Properties that go with every event.</summary>
    public interface ISuperPropertyAppender
    {
        void AddGlobalProperty(string name, object value);
    }

    /// <summary>Keeps the global properties and adds them to each event; a later value replaces an earlier one.</summary>
    public sealed class GlobalPropertiesEventBuilder : ISuperPropertyAppender, IEventBuilder
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.Ordinal);

        public void AddGlobalProperty(string name, object value)
        {
            Check.NotEmpty(name, nameof(name));
            lock (_properties)
            {
                _properties[name] = value;
            }
        }

        public void Build(TrackMetadata metadata)
        {
            lock (_properties)
            {
                foreach (var property in _properties)
                {
                    if (!metadata.Properties.ContainsKey(property.Key))
                    {
                        metadata.Properties[property.Key] = property.Value;
                    }
                }
            }
        }
    }

    /// <summary>Numbers the events of one log in the order they are tracked.</summary>
    public sealed class SequenceNumberEventBuilder : IEventBuilder
    {
        private readonly string _propertyName;
        private readonly string _format;
        private long _next;

        /// <param name="propertyName">The property that holds the number.</param>
        /// <param name="format">The numeric format of the number's text ("N" writes it as a number).</param>
        /// <param name="first">The first number.</param>
        public SequenceNumberEventBuilder(string propertyName, string format, long first)
        {
            _propertyName = Check.NotEmpty(propertyName, nameof(propertyName));
            _format = format;
            _next = first;
        }

        public void Build(TrackMetadata metadata)
        {
            var number = Interlocked.Increment(ref _next) - 1;
            metadata.Properties[_propertyName] = _format == "N" ? number : (object)number.ToString(_format, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Stamps each event with the Unix time in milliseconds of when it was tracked.</summary>
    public sealed class UnixTimestampEventBuilder : IEventBuilder
    {
        private readonly string _propertyName;

        public UnixTimestampEventBuilder(string propertyName)
        {
            _propertyName = Check.NotEmpty(propertyName, nameof(propertyName));
        }

        public void Build(TrackMetadata metadata)
        {
            metadata.Properties[_propertyName] = metadata.ConstructionTime.ToUnixTimeMilliseconds();
        }
    }

    /// <summary>
    /// Takes tracked events, runs the event builders over them and hands them to the backlog;
    /// the backlog is flushed every flush interval and on Flush.
    /// </summary>
    public sealed class EventLog : IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IEventBacklog _backlog;
        private readonly List<IEventBuilder> _builders = new List<IEventBuilder>();
        private readonly Timer _timer;

        public EventLog(IEventBacklog backlog, TimeSpan flushInterval)
        {
            _backlog = Check.NotNull(backlog, nameof(backlog));
            _timer = new Timer(_ => FlushInBackground(), null, flushInterval, flushInterval);
        }

        public void AddEventBuilder(IEventBuilder builder)
        {
            Check.NotNull(builder, nameof(builder));
            lock (_builders)
            {
                _builders.Add(builder);
            }
        }

        public void Track(string eventName, IReadOnlyDictionary<string, object> propertyBag)
        {
            Check.NotEmpty(eventName, nameof(eventName));

            var properties = new Dictionary<string, object>(StringComparer.Ordinal);
            if (propertyBag != null)
            {
                foreach (var property in propertyBag)
                {
                    properties[property.Key] = property.Value;
                }
            }

            var metadata = new TrackMetadata(eventName, DateTimeOffset.UtcNow, properties);
            lock (_builders)
            {
                foreach (var builder in _builders)
                {
                    builder.Build(metadata);
                }
            }

            _backlog.Enqueue(metadata);
        }

        public Task Flush() => _backlog.Flush();

        public void Dispose()
        {
            _timer.Dispose();
        }

        private async void FlushInBackground()
        {
            try
            {
                await _backlog.Flush().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Periodic flush of the event log failed.");
            }
        }
    }
}
