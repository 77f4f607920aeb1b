using System.Runtime.Serialization;

namespace Vpn.Client.Services.UserSettings
{
    /// <summary>
    /// Unlike ExcludedDomain, this class does not override equality, so two instances are equal
    /// only when they are the same object.
    /// </summary>
    [DataContract]
    public sealed class RoutedDomain
    {
        /// <summary>Routed domain.</summary>
        [DataMember]
        public string Domain { get; init; } = null!;

        /// <summary>If is <c>true</c>, the domain should routed through VPN.</summary>
        [DataMember]
        public bool Routed { get; init; }

        /// <summary>Returns rule for specified protocol TCP/UDP. If is <c>null</c>, the domain is excluded for all types of protocols.</summary>
        [DataMember]
        public string? Protocol { get; init; }
    }
}
