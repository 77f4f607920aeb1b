// Stands in for the cycling and switching value providers of Foundation.Common.Data in the maker's
// SDK, which are not available.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.Annotations;
using Foundation.Common;

namespace Foundation.Common.Data
{
    /// <summary>
    /// Hands out one value of a list at a time; Cycle moves to the next (after the last, back to the
    /// first), Reset to the first, Assign replaces the list. Each change of value raises ValueChanged.
    /// </summary>
    public sealed class CyclingValueProvider<T> : IValueProvider<T>, IDisposable
    {
        private readonly object _sync = new object();
        private IReadOnlyList<T> _values;
        private int _index;

        public CyclingValueProvider(IEnumerable<T> values)
        {
            _values = Check.NotNull(values, nameof(values)).ToArray();
        }

        public event ValueEventHandler<T> ValueChanged;

        public T Value
        {
            get
            {
                lock (_sync)
                {
                    return _values.Count == 0 ? default : _values[_index];
                }
            }
        }

        public void Assign(IEnumerable<T> values)
        {
            Check.NotNull(values, nameof(values));
            Move(() =>
            {
                _values = values.ToArray();
                _index = 0;
            });
        }

        public T Cycle()
        {
            return Move(() => _index = _values.Count == 0 ? 0 : (_index + 1) % _values.Count);
        }

        public void Reset()
        {
            Move(() => _index = 0);
        }

        public void Dispose()
        {
            ValueChanged = null;
        }

        private T Move(Action move)
        {
            T oldValue, newValue;
            lock (_sync)
            {
                oldValue = Value;
                move();
                newValue = Value;
            }

            if (!EqualityComparer<T>.Default.Equals(oldValue, newValue))
            {
                ValueChanged?.Invoke(this, new ValueEventArgs<T>(newValue));
            }

            return newValue;
        }
    }

    /// <summary>Passes on the value of the provider it is given, and its changes.</summary>
    public sealed class ValueProviderSwitch<T> : IValueProvider<T>, IDisposable
    {
        private readonly IValueProvider<T> _source;

        public ValueProviderSwitch(IValueProvider<T> source)
        {
            _source = Check.NotNull(source, nameof(source));
            _source.ValueChanged += OnSourceValueChanged;
        }

        public event ValueEventHandler<T> ValueChanged;

        public T Value => _source.Value;

        public void Dispose()
        {
            _source.ValueChanged -= OnSourceValueChanged;
        }

        private void OnSourceValueChanged(object sender, ValueEventArgs<T> e)
        {
            ValueChanged?.Invoke(this, e);
        }
    }
}
