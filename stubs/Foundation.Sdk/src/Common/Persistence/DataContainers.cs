// Stands in for the persistence of Foundation.Common.Data in the maker's SDK (data containers and
// the values kept in them), which is not available. On Windows the maker's containers live in the
// registry; this replacement keeps each container as a JSON file under a folder of the user's
// (the application data folder), with the registry path as the folder path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Foundation.Annotations;
using Foundation.Common.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;

namespace Foundation.Common.Data
{
    /// <summary>The product's two root containers: the user's and the machine's.</summary>
    public interface IDataContainerCatalog
    {
        Persistence.IDataContainer UserDataContainer { get; }

        Persistence.IDataContainer SystemDataContainer { get; }
    }
}

namespace Foundation.Common.Data.Persistence
{
    public interface IDataContainerReader
    {
        bool TryRead<T>(string key, out T value);
    }

    /// <summary>Named values and named child containers.</summary>
    public interface IDataContainer : IDataContainerReader
    {
        void Write<T>(string key, T value);

        IDataContainer Open(string name);
    }

    /// <summary>Values as JSON in a file; each child container has a file of its own.</summary>
    public class FileDataContainer : IDataContainer
    {
        private const string FileName = "values.json";

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _directory;
        private readonly bool _writable;
        private readonly object _sync = new object();

        public FileDataContainer(string directory, bool writable = true)
        {
            _directory = Check.NotEmpty(directory, nameof(directory));
            _writable = writable;
        }

        public bool TryRead<T>(string key, out T value)
        {
            Check.NotEmpty(key, nameof(key));
            lock (_sync)
            {
                var values = Load();
                if (values.TryGetValue(key, out var token) && token.Type != JTokenType.Null)
                {
                    try
                    {
                        value = token.ToObject<T>();
                        return true;
                    }
                    catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException || e is InvalidCastException)
                    {
                        Logger.Warn(e, "The stored value '{0}' is not a {1}.", key, typeof(T));
                    }
                }
            }

            value = default;
            return false;
        }

        public void Write<T>(string key, T value)
        {
            Check.NotEmpty(key, nameof(key));
            if (!_writable)
            {
                throw new UnauthorizedAccessException($"The data container '{_directory}' is read-only.");
            }

            lock (_sync)
            {
                var values = Load();
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Directory.CreateDirectory(_directory);
                var path = Path.Combine(_directory, FileName);
                File.WriteAllText(path + ".tmp", values.ToString(Formatting.Indented), Encoding.UTF8);
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                File.Move(path + ".tmp", path);
            }
        }

        public IDataContainer Open(string name)
        {
            Check.NotEmpty(name, nameof(name));
            return new FileDataContainer(Path.Combine(_directory, name), _writable);
        }

        private JObject Load()
        {
            var path = Path.Combine(_directory, FileName);
            try
            {
                return File.Exists(path) ? JObject.Parse(File.ReadAllText(path, Encoding.UTF8)) : new JObject();
            }
            catch (JsonException e)
            {
                Logger.Warn(e, "The data container file '{0}' is damaged; it is read as empty.", path);
                return new JObject();
            }
        }
    }

    /// <summary>
    /// Valuables over a container: each reads its stored value (or the default) and writes every
    /// new value back under its key.
    /// </summary>
    public static class DataContainerExtensions
    {
        public static Valuable<T> CreateValuable<T>(this IDataContainer container, string key, T defaultValue = default, IEqualityComparer<T> comparer = null)
        {
            Check.NotNull(container, nameof(container));
            return Bind(container.TryRead(key, out T stored) ? stored : defaultValue, comparer, value => container.Write(key, value));
        }

        /// <summary>The value is kept encrypted for the current user.</summary>
        public static Valuable<T> CreateSecureValuable<T>(this IDataContainer container, string key, T defaultValue = default)
        {
            Check.NotNull(container, nameof(container));
            var value = defaultValue;
            if (container.TryRead(key, out string protectedText))
            {
                try
                {
                    value = JsonConvert.DeserializeObject<T>(ObjectProtector.UnprotectString(protectedText));
                }
                catch (Exception e) when (e is JsonException || e is System.Security.Cryptography.CryptographicException || e is FormatException)
                {
                    LogManager.GetCurrentClassLogger().Warn(e, "The protected value '{0}' can't be read; the default applies.", key);
                }
            }

            return Bind(value, null, x => container.Write(key, ObjectProtector.ProtectString(JsonConvert.SerializeObject(x))));
        }

        /// <summary>The value is kept in its data contract form.</summary>
        public static Valuable<T> CreateDataContractValuable<T>(this IDataContainer container, string key, T defaultValue = default)
        {
            Check.NotNull(container, nameof(container));
            var serializer = new DataContractJsonSerializer(typeof(T));
            var value = defaultValue;
            if (container.TryRead(key, out string text))
            {
                try
                {
                    using var stream = new MemoryStream(Encoding.UTF8.GetBytes(text));
                    value = (T)serializer.ReadObject(stream);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    LogManager.GetCurrentClassLogger().Warn(e, "The stored value '{0}' can't be read; the default applies.", key);
                }
            }

            return Bind(value, null, x =>
            {
                using var stream = new MemoryStream();
                serializer.WriteObject(stream, x);
                container.Write(key, Encoding.UTF8.GetString(stream.ToArray()));
            });
        }

        private static Valuable<T> Bind<T>(T value, IEqualityComparer<T> comparer, Action<T> write)
        {
            var valuable = new Valuable<T>(value, comparer);
            valuable.ValueChanged += (sender, e) => write(e.Value);
            return valuable;
        }
    }
}

namespace Foundation.Common.Data.Persistence.Registry
{
    public interface IRegistryDataContainer : IDataContainer, IDisposable
    {
    }

    public interface IRegistryDataContainerFactory
    {
        /// <summary>Opens the container under the path, creating it when missing.</summary>
        IRegistryDataContainer Open(string path);

        /// <summary>
        /// Opens the container like Open; where it can't be written, it is opened read-only when
        /// <paramref name="readOnlyFallback"/> is set, else an empty one in memory stands in.
        /// </summary>
        IRegistryDataContainer SafeOpen(string path, bool readOnlyFallback);
    }

    /// <summary>
    /// Opens containers under the user's application data folder: a registry path such as
    /// "Software\Maker\Product\UserData" becomes that folder path below it.
    /// </summary>
    public sealed class RegistryDataContainerFactory : IRegistryDataContainerFactory
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _root;

        public RegistryDataContainerFactory()
            : this(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
        {
        }

        public RegistryDataContainerFactory(string root)
        {
            _root = Check.NotEmpty(root, nameof(root));
        }

        public IRegistryDataContainer Open(string path)
        {
            var directory = ToDirectory(path);
            Directory.CreateDirectory(directory);
            return new Container(directory, true);
        }

        public IRegistryDataContainer SafeOpen(string path, bool readOnlyFallback)
        {
            try
            {
                return Open(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Logger.Warn(e, "The data container '{0}' can't be opened for writing.", path);
                return new Container(readOnlyFallback ? ToDirectory(path) : Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), !readOnlyFallback);
            }
        }

        private string ToDirectory(string path)
        {
            Check.NotEmpty(path, nameof(path));
            return Path.Combine(new[] { _root }.Concat(path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        private sealed class Container : FileDataContainer, IRegistryDataContainer
        {
            public Container(string directory, bool writable) : base(directory, writable)
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
