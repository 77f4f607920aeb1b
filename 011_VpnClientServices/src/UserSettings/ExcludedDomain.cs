using System;
using System.Runtime.Serialization;
using Foundation.Annotations;

namespace Vpn.Client.Services.UserSettings
{
    [DataContract]
    public sealed class ExcludedDomain : IEquatable<ExcludedDomain>
    {
        /// <summary>Default constructor.</summary>
        public ExcludedDomain()
        {
        }

        /// <summary>Instantiates an instance of <see cref="ExcludedDomain" /> class by using an existed instance.</summary>
        /// <param name="other">Instance of <see cref="ExcludedDomain" /> to copy semantic domains model.</param>
        public ExcludedDomain(ExcludedDomain other)
        {
            // Copies all three serialized members, so the copy keeps Excluded and Protocol and not
            // just the domain it is compared by.
            Check.NotNull(other, nameof(other));

            Domain = other.Domain;
            Excluded = other.Excluded;
            Protocol = other.Protocol;
        }

        /// <summary>Address of semantic domain.</summary>
        [DataMember]
        public string Domain { get; init; } = null!;

        /// <summary>If is <c>true</c>, the domain is excluded from traffic.</summary>
        [DataMember]
        public bool Excluded { get; init; }

        /// <summary>Returns rule for specified protocol TCP/UDP. If is <c>null</c>, the domain is excluded for all types of protocols.</summary>
        [DataMember]
        public string? Protocol { get; init; }

        /// <summary>Equality operator comparer.</summary>
        /// <param name="left">Left instance of <see cref="ExcludedDomain" /> to compare.</param>
        /// <param name="right">Right instance of <see cref="ExcludedDomain" /> to compare.</param>
        /// <returns>Returns <c>true</c> - when instances are equal. <c>false</c> - otherwise.</returns>
        public static bool operator ==(ExcludedDomain left, ExcludedDomain right)
        {
            // Goes through object.Equals, so two nulls are equal and a single null gives false
            // without calling the instance method.
            return Equals(left, right);
        }

        /// <summary>Not equality operator comparer.</summary>
        /// <param name="left">Left instance of <see cref="ExcludedDomain" /> to compare.</param>
        /// <param name="right">Right instance of <see cref="ExcludedDomain" /> to compare.</param>
        /// <returns>Returns <c>true</c> - when instances are not equal. <c>false</c> - otherwise.</returns>
        public static bool operator !=(ExcludedDomain left, ExcludedDomain right)
        {
            return !Equals(left, right);
        }

        /// <inheritdoc />
        public bool Equals(ExcludedDomain? other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Only Domain is compared, ignoring case, so two rules for the same domain with
            // different Excluded or Protocol values count as equal; "Example.com" equals
            // "example.com".
            return string.Equals(Domain, other.Domain, StringComparison.OrdinalIgnoreCase);
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            return obj is ExcludedDomain other && Equals(other);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Must use the same case-insensitive comparer as Equals so that equal domains land in
            // the same hash bucket; a null Domain hashes to 0.
            return Domain != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Domain) : 0;
        }
    }
}
