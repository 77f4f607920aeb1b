// Stands in for the value providers and valuables of Foundation.Common.Data in the maker's SDK,
// which is not available: a value provider hands out a value and tells when it changes, a valuable
// is a value provider that can be set.
using System;
using System.Collections.Generic;
using Foundation.Common;

namespace Foundation.Common.Data
{
    public interface IValueProvider<T>
    {
        T Value { get; }

        event ValueEventHandler<T> ValueChanged;
    }

    public interface IValuable<T> : IValueProvider<T>
    {
        new T Value { get; set; }
    }

    /// <summary>
    /// Holds a value and raises ValueChanged when a different value is set.
    /// </summary>
    public class Valuable<T> : IValuable<T>
    {
        private readonly IEqualityComparer<T> _comparer;
        private readonly object _sync = new object();
        private T _value;

        public Valuable(T value = default, IEqualityComparer<T> comparer = null)
        {
            _value = value;
            _comparer = comparer ?? EqualityComparer<T>.Default;
        }

        public event ValueEventHandler<T> ValueChanged;

        public T Value
        {
            get
            {
                lock (_sync)
                {
                    return _value;
                }
            }

            set
            {
                lock (_sync)
                {
                    if (_comparer.Equals(_value, value))
                    {
                        return;
                    }

                    _value = value;
                }

                // Raised outside the lock, so a handler may read or set the value again.
                ValueChanged?.Invoke(this, new ValueEventArgs<T>(value));
            }
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    public static class Valuable
    {
        public static Valuable<T> Create<T>(T value, IEqualityComparer<T> comparer = null)
        {
            return new Valuable<T>(value, comparer);
        }

        public static IValueProvider<T> CreateReadOnly<T>(T value)
        {
            return ValueProvider.Create(value);
        }
    }

    public static class ValueProvider
    {
        /// <summary>
        /// A provider of a fixed value; it never changes and cannot be set.
        /// </summary>
        public static IValueProvider<T> Create<T>(T value)
        {
            return new ConstantValueProvider<T>(value);
        }

        private sealed class ConstantValueProvider<T> : IValueProvider<T>
        {
            public ConstantValueProvider(T value)
            {
                Value = value;
            }

            public T Value { get; }

            public event ValueEventHandler<T> ValueChanged
            {
                add { }
                remove { }
            }
        }
    }

    public static class ValueProviderExtensions
    {
        /// <summary>
        /// Sets the value where the provider can be set; false for a read-only provider.
        /// </summary>
        public static bool TrySetValue<T>(this IValueProvider<T> provider, T value)
        {
            if (provider is IValuable<T> valuable)
            {
                valuable.Value = value;
                return true;
            }

            return false;
        }

        public static bool TryGetValuable<T>(this IValueProvider<T> provider, out IValuable<T> valuable)
        {
            valuable = provider as IValuable<T>;
            return valuable != null;
        }

        /// <summary>
        /// The provider itself where it can be set, else a new valuable that starts at the default.
        /// </summary>
        public static IValuable<T> GetValuableOrDefault<T>(this IValueProvider<T> provider, T defaultValue, string name = null)
        {
            return provider as IValuable<T> ?? new Valuable<T>(defaultValue);
        }

        /// <summary>
        /// Subscribes the handler unless the subscription is already set; disposing the subscription
        /// unsubscribes it.
        /// </summary>
        public static bool TryObserveValueChanged<T>(this IValueProvider<T> provider, ValueEventHandler<T> handler, ref IDisposable subscription)
        {
            if (provider == null || handler == null || subscription != null)
            {
                return false;
            }

            provider.ValueChanged += handler;
            subscription = Disposable.Create(() => provider.ValueChanged -= handler);
            return true;
        }
    }
}
