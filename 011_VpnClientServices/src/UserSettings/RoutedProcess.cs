using System.Runtime.Serialization;
using System.Text;

namespace Vpn.Client.Services.UserSettings
{
    /// <summary>
    /// Record equality compares Icon by reference, so copies with equal icon bytes in different
    /// arrays are not equal.
    /// </summary>
    [DataContract]
    public sealed record RoutedProcess
    {
        /// <summary>Name of process (including undisplayed process) that should be routed into VPN.</summary>
        [DataMember]
        public string Name { get; init; } = null!;

        /// <summary>Icon of process (including undisplayed process) that should be routed into VPN.</summary>
        [DataMember]
        public byte[]? Icon { get; init; }

        /// <summary>Path of process (including undisplayed process) that should be routed into VPN.</summary>
        [DataMember]
        public string Process { get; init; } = null!;

        /// <summary>If is <c>true</c>, the process should routed.</summary>
        [DataMember]
        public bool Routed { get; init; }

        /// <summary>Returns values of routed process.</summary>
        /// <returns>Returns values of routed process.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("RoutedProcess { ");
            // Same layout as ExcludedProcess.ToString; the space is only added when PrintMembers
            // wrote members. Icon prints as its type name, not its contents.
            if (PrintMembers(sb))
                sb.Append(' ');
            sb.Append('}');
            return sb.ToString();
        }
    }
}
