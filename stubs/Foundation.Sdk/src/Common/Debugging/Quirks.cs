// Stands in for the debugging quirks of Foundation.Common.Debugging in the maker's SDK (developer
// overrides of settings), which are not available. The quirks are read once from an optional
// "quirks.json" beside the application; without that file every quirk is unset.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Foundation.Common.Debugging
{
    public static class Quirks
    {
        public const string FileName = "quirks.json";

        private static readonly Lazy<QuirkContainer> LazyInstance = new Lazy<QuirkContainer>(Load);

        public static QuirkContainer Instance => LazyInstance.Value;

        private static QuirkContainer Load()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            try
            {
                return new QuirkContainer(File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject());
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is Newtonsoft.Json.JsonException)
            {
                return new QuirkContainer(new JObject());
            }
        }
    }

    /// <summary>A group of quirks; names with '/' reach into nested groups.</summary>
    public sealed class QuirkContainer
    {
        private readonly JObject _values;

        internal QuirkContainer(JObject values)
        {
            _values = values;
        }

        public QuirkContainer this[string name] => new QuirkContainer(Find(name) as JObject ?? new JObject());

        public Quirk<T> Get<T>(string name)
        {
            var token = Find(name);
            return new Quirk<T>(token == null || token.Type == JTokenType.Null ? default : token.ToObject<T>());
        }

        private JToken Find(string name)
        {
            JToken token = _values;
            foreach (var part in name.Split('/'))
            {
                token = (token as JObject)?[part];
            }

            return token;
        }
    }

    public readonly struct Quirk<T>
    {
        public Quirk(T value)
        {
            Value = value;
        }

        /// <summary>The quirk's value, or the type's default when it is not set.</summary>
        public T Value { get; }
    }
}
