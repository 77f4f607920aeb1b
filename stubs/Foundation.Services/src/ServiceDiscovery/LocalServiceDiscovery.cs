// Stands in for Foundation.ServiceDiscovery of the maker's SDK (configuration that the backend's
// discovery service hands out at run time), which is not available: every section comes from a
// local JSON file, "ServiceDiscovery.json" beside the assemblies (the application setting
// "ServiceDiscoveryFile" points elsewhere). The same file serves as the local configuration that
// the program ships with.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Foundation.Common.Rpc.Update;
using Foundation.Promotions.Configuration.ServiceDiscovery.Promotions;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.AuraPlatform;
using Foundation.ServiceDiscovery.Configuration.GoogleAnalytics;
using Foundation.ServiceDiscovery.Configuration.GoogleSignIn;
using Foundation.ServiceDiscovery.Configuration.PrivacyPolicyUpdate;
using Foundation.ServiceDiscovery.Configuration.Survey;
using Foundation.ServiceDiscovery.Configuration.VirtualLocations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace Foundation.ServiceDiscovery
{
    /// <summary>The names of the sections of the configuration.</summary>
    public static class SectionKeys
    {
        public const string VirtualLocations = "VirtualLocations";
        public const string PrivacyPolicyUpdate = "PrivacyPolicyUpdate";
        public const string Survey = "Survey";
        public const string Promotions = "Promotions";
        public const string AuraPlatform = "AuraPlatform";
        public const string GoogleSignIn = "GoogleSignIn";
        public const string GoogleAnalytics = "GoogleAnalytics";
        public const string UnifiedAuthentication = "UnifiedAuthentication";

        private static readonly Dictionary<Type, string> KeysByType = new Dictionary<Type, string>
        {
            [typeof(VirtualLocationsSettings)] = VirtualLocations,
            [typeof(PrivacyPolicyUpdateInfoRaw)] = PrivacyPolicyUpdate,
            [typeof(SurveyConfig)] = Survey,
            [typeof(PromotionsConfig)] = Promotions,
            [typeof(AuraPlatformConfig)] = AuraPlatform,
            [typeof(GoogleSignInConfig)] = GoogleSignIn,
            [typeof(GoogleAnalyticsSettings)] = GoogleAnalytics,
        };

        /// <summary>The section that holds a configuration type: a known name, else the type's name.</summary>
        public static string Of(Type configurationType)
        {
            return KeysByType.TryGetValue(configurationType, out var key) ? key : configurationType.Name;
        }
    }

    /// <summary>A section of the configuration, not yet read as a type.</summary>
    public sealed class RawConfigurationSection
    {
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        private readonly JToken _token;

        public RawConfigurationSection(JToken token)
        {
            _token = token;
        }

        /// <summary>
        /// Reads the section into new objects: the serializer's default would fill a property's
        /// initial value in place, which for a shared sentinel (ConnectionRating.Empty) changes it.
        /// </summary>
        public ConfigurationSection<T> ToSection<T>()
        {
            return new ConfigurationSection<T>(_token.ToObject<T>(Serializer));
        }
    }

    public sealed class ConfigurationSection<T>
    {
        public ConfigurationSection(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    /// <summary>The configuration that ships with the program.</summary>
    public interface ILocalConfigurationProvider
    {
        bool TryGetSection(string key, out RawConfigurationSection section);
    }

    /// <summary>Reads the sections of the local service discovery file.</summary>
    public sealed class LocalConfigurationProvider : ILocalConfigurationProvider
    {
        public const string FileSetting = "ServiceDiscoveryFile";
        public const string DefaultFileName = "ServiceDiscovery.json";

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Lazy<JObject> _document;

        public LocalConfigurationProvider()
            : this(ConfigurationManager.AppSettings[FileSetting]
                   ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultFileName))
        {
        }

        public LocalConfigurationProvider(string path)
        {
            FilePath = path;
            _document = new Lazy<JObject>(Load);
        }

        public string FilePath { get; }

        public bool TryGetSection(string key, out RawConfigurationSection section)
        {
            section = null;
            var token = _document.Value[key];
            if (token == null || token.Type == JTokenType.Null)
            {
                return false;
            }

            section = new RawConfigurationSection(token);
            return true;
        }

        private JObject Load()
        {
            try
            {
                return JObject.Parse(File.ReadAllText(FilePath));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is Newtonsoft.Json.JsonException)
            {
                Logger.Warn(ex, "No service discovery configuration at {0}", FilePath);
                return new JObject();
            }
        }
    }

    /// <summary>
    /// Hands out the configuration of one section: each subscriber gets the one of the file (the
    /// file is read once, so no other one follows).
    /// </summary>
    public sealed class ServiceConfigurationDiscoverer<T> : IServiceConfigurationDiscoverer<T>
        where T : class
    {
        public ServiceConfigurationDiscoverer(ILocalConfigurationProvider configurationProvider)
        {
            DefaultConfiguration = configurationProvider.TryGetSection(SectionKeys.Of(typeof(T)), out var section)
                ? section.ToSection<T>().Value
                : CreateEmpty();
        }

        public T DefaultConfiguration { get; }

        public IObservable<T> GetObservable() => new Observable(this);

        private static T CreateEmpty()
        {
            try
            {
                return Activator.CreateInstance<T>();
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        private sealed class Observable : IObservable<T>
        {
            private readonly ServiceConfigurationDiscoverer<T> _owner;

            public Observable(ServiceConfigurationDiscoverer<T> owner)
            {
                _owner = owner;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                if (_owner.DefaultConfiguration != null)
                {
                    observer.OnNext(_owner.DefaultConfiguration);
                }

                return Foundation.Common.Disposable.Create(() => { });
            }
        }
    }
}
