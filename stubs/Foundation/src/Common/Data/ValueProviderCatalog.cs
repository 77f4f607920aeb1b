// Stands in for the value provider catalog of Foundation.Common.Data in the maker's SDK, which is
// not available: named value providers that one part registers and another reads.
using System;
using System.Collections.Generic;

namespace Foundation.Common.Data
{
    public interface IValueProviderCatalog
    {
        /// <summary>
        /// The provider registered under the name, or one that holds the type's default value.
        /// </summary>
        IValueProvider<T> Get<T>(string name);

        /// <summary>
        /// The provider registered under the type's name.
        /// </summary>
        IValueProvider<T> Get<T>();
    }

    public interface IValueProviderRegistrar
    {
        void Register<T>(string name, IValueProvider<T> provider);
    }

    public sealed class ValueProviderCatalog : IValueProviderCatalog, IValueProviderRegistrar
    {
        private readonly Dictionary<string, object> _providers = new Dictionary<string, object>(StringComparer.Ordinal);

        public IValueProvider<T> Get<T>(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            object provider;
            lock (_providers)
            {
                if (!_providers.TryGetValue(name, out provider))
                {
                    return ValueProvider.Create(default(T));
                }
            }

            return provider as IValueProvider<T>
                   ?? throw new InvalidCastException($"The value provider '{name}' does not provide '{typeof(T)}'.");
        }

        public IValueProvider<T> Get<T>()
        {
            return Get<T>(typeof(T).Name);
        }

        public void Register<T>(string name, IValueProvider<T> provider)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            lock (_providers)
            {
                _providers[name] = provider ?? throw new ArgumentNullException(nameof(provider));
            }
        }
    }
}
