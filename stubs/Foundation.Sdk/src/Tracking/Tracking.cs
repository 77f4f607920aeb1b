// Stands in for Foundation.Tracking of the maker's SDK (event trackers, meta events, the global
// properties of every event), which is not available. Members as the project's parts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;
using Foundation.Tracking.Distribution.Events;

namespace Foundation.Tracking
{
    /// <summary>Tracks named events with their properties.</summary>
    public interface IEventTracker
    {
        void Track(string eventName, IReadOnlyDictionary<string, object> propertyBag);
    }

    /// <summary>An event described by an interface that carries <see cref="EventMetadataAttribute"/>.</summary>
    public interface IMetaEvent
    {
    }

    public interface IMetaEvent<T> : IMetaEvent
    {
    }

    /// <summary>Names the event that a meta event interface describes.</summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public sealed class EventMetadataAttribute : Attribute
    {
        public EventMetadataAttribute(string eventName)
        {
            EventName = eventName;
        }

        public string EventName { get; }
    }

    /// <summary>Tracks meta events.</summary>
    public interface IMetaEventTracker
    {
        void Track(IMetaEvent metaEvent);
    }

    /// <summary>
    /// Turns a meta event into a named event: the name comes from the EventMetadata of the event's
    /// type or interfaces, the properties from the public readable properties.
    /// </summary>
    public sealed class MetaEventTracker : IMetaEventTracker
    {
        private readonly IEventTracker _eventTracker;

        public MetaEventTracker(IEventTracker eventTracker)
        {
            _eventTracker = Check.NotNull(eventTracker, nameof(eventTracker));
        }

        public void Track(IMetaEvent metaEvent)
        {
            Check.NotNull(metaEvent, nameof(metaEvent));

            var type = metaEvent.GetType();
            var types = new[] { type }.Concat(type.GetInterfaces()).ToArray();
            var metadata = types.Select(x => x.GetCustomAttribute<EventMetadataAttribute>()).FirstOrDefault(x => x != null)
                           ?? throw new ArgumentException($"'{type}' carries no event metadata.", nameof(metaEvent));

            var properties = new Dictionary<string, object>(StringComparer.Ordinal);
            foreach (var property in types.SelectMany(x => x.GetProperties(BindingFlags.Public | BindingFlags.Instance)))
            {
                var name = property.GetCustomAttribute<Declarative.PropertyMetadataAttribute>()?.PropertyName ?? property.Name;
                if (property.CanRead && property.GetIndexParameters().Length == 0 && !properties.ContainsKey(name))
                {
                    properties[name] = property.GetValue(metaEvent);
                }
            }

            _eventTracker.Track(metadata.EventName, properties);
        }
    }

    /// <summary>The event as it is handed to the distribution: name, time and properties.</summary>
    public sealed class TrackMetadata
    {
        public TrackMetadata(string eventName, DateTimeOffset constructionTime, IDictionary<string, object> properties)
        {
            EventName = Check.NotNull(eventName, nameof(eventName));
            ConstructionTime = constructionTime;
            Properties = Check.NotNull(properties, nameof(properties));
        }

        public string EventName { get; }

        public DateTimeOffset ConstructionTime { get; }

        public IDictionary<string, object> Properties { get; }
    }

    /// <summary>Writes one event as the bytes of one record.</summary>
    public interface IEventSerializer
    {
        byte[] SerializeEvent(TrackMetadata metadata);
    }

    /// <summary>Gives the build number of the running application.</summary>
    public interface IAppBuildProviderFactory
    {
        IValueProvider<int> AppBuildValueProvider { get; }
    }

    /// <summary>The build number of the entry assembly's version.</summary>
    public sealed class AppBuildProviderFactory : IAppBuildProviderFactory
    {
        public IValueProvider<int> AppBuildValueProvider { get; } =
            ValueProvider.Create((Assembly.GetEntryAssembly() ?? typeof(AppBuildProviderFactory).Assembly).GetName().Version.Build);
    }

    /// <summary>
    /// Registers the global properties of every event, the meta event tracker and the HTTP channel
    /// factory that event distributions send through.
    /// </summary>
    public sealed class TrackingComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            registrar.RegisterSingleton<ISuperPropertyAppender, IEventBuilder, GlobalPropertiesEventBuilder>();
            registrar.RegisterSingleton<IMetaEventTracker, MetaEventTracker>();
            registrar.RegisterSingleton<IAppBuildProviderFactory, AppBuildProviderFactory>();
        }
    }
}
