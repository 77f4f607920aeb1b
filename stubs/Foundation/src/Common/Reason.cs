// Stands in for Foundation.Common.Reason of the maker's SDK, which is not available: why something
// was done (connect, disconnect, sign-in...), sent across the RPC channel and compared by its text.
using System;
using System.Runtime.Serialization;

namespace Foundation.Common
{
    [DataContract]
    public sealed class Reason : IEquatable<Reason>
    {
        public Reason(string description)
        {
            Description = description;
        }

        [DataMember]
        public string Description { get; private set; }

        public bool Equals(Reason other)
        {
            return other is not null && string.Equals(Description, other.Description, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Reason);
        }

        public override int GetHashCode()
        {
            return Description?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Description;
        }

        public static bool operator ==(Reason left, Reason right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(Reason left, Reason right)
        {
            return !(left == right);
        }
    }
}
