// Stands in for the value events of Foundation.Common in the maker's SDK, which is not available.
using System;

namespace Foundation.Common
{
    public delegate void ValueEventHandler<T>(object sender, ValueEventArgs<T> e);

    public class ValueEventArgs<T> : EventArgs
    {
        public ValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    public class ValueChangedEventArgs<T> : ValueEventArgs<T>
    {
        public ValueChangedEventArgs(T oldValue, T value) : base(value)
        {
            OldValue = oldValue;
        }

        public T OldValue { get; }
    }
}
