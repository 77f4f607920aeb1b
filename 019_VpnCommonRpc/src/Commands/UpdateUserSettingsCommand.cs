using System.Collections.Generic;
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Commands
{
    /// <summary>
    /// Represents command to update user's VpnSettings in remote location
    /// </summary>
    [DataContract]
    public sealed class UpdateUserSettingsCommand : Command
    {
        /// <summary>
        /// <see cref="IVpnSettings.VpnProtocol"/>
        /// </summary>
        [DataMember]
        public string VpnProtocol { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.PreventIPLeaks"/>
        /// </summary>
        [DataMember]
        public bool PreventIPLeaks { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.KillSwitch"/>
        /// </summary>
        [DataMember]
        public bool KillSwitch { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.LocalNetworkProtection"/>
        /// </summary>
        [DataMember]
        public bool LocalNetworkProtection { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.ReconnectAutomatically"/>
        /// </summary>
        [DataMember]
        public bool ReconnectAutomatically { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.TurnOnForOtherNetworks"/>
        /// </summary>
        [DataMember]
        public bool TurnOnForOtherNetworks { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.TurnOnForSafeHotspots"/>
        /// </summary>
        [DataMember]
        public bool TurnOnForSafeHotspots { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.TurnOnForUnsafeHotspots"/>
        /// </summary>
        [DataMember]
        public bool TurnOnForUnsafeHotspots { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.ExcludeDomains"/>
        /// </summary>
        [DataMember]
        public bool ExcludeDomains { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.ExcludeDomainsList"/>
        /// </summary>
        [DataMember]
        public ICollection<string> ExcludeDomainsList { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.ExcludeProcessesList"/>
        /// </summary>
        [DataMember]
        public ICollection<string> ExcludeProcessesList { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.RouteDomains"/>
        /// </summary>
        [DataMember]
        public bool RouteDomains { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.RouteDomainsList"/>
        /// </summary>
        [DataMember]
        public ICollection<string> RouteDomainsList { get; init; }
        /// <summary>
        /// <see cref="IVpnSettings.RouteProcessesList"/>
        /// </summary>
        [DataMember]
        public ICollection<string> RouteProcessesList { get; init; }
    }
}
