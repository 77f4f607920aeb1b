// Stands in for Foundation.Common.Bool of the maker's SDK, which is not available: a boolean that is
// a reference type, so that a value provider or quirk can hold "no value" besides true and false.
using System;
using System.Runtime.Serialization;

namespace Foundation.Common
{
    [DataContract]
    public sealed class Bool : IEquatable<Bool>
    {
        public static readonly Bool True = new Bool(true);
        public static readonly Bool False = new Bool(false);

        [DataMember]
        private readonly bool _value;

        private Bool(bool value)
        {
            _value = value;
        }

        public static explicit operator Bool(bool value)
        {
            return value ? True : False;
        }

        public static explicit operator bool(Bool value)
        {
            return Check(value)._value;
        }

        public bool Equals(Bool other)
        {
            return other is not null && other._value == _value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Bool);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        private static Bool Check(Bool value)
        {
            return value ?? throw new InvalidCastException("A null Bool has no boolean value.");
        }
    }
}
