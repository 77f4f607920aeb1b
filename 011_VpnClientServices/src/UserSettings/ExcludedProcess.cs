using System.Runtime.Serialization;
using System.Text;

namespace Vpn.Client.Services.UserSettings
{
    /// <summary>
    /// Record equality compares Icon by reference, so two entries with equal icon bytes in separate
    /// arrays are not equal.
    /// </summary>
    [DataContract]
    public sealed record ExcludedProcess
    {
        /// <summary>Name of process (including undisplayed process) that should be excluded from VPN.</summary>
        [DataMember]
        public string Name { get; init; } = null!;

        /// <summary>Icon of process (including undisplayed process) that should be excluded from VPN.</summary>
        [DataMember]
        public byte[]? Icon { get; init; }

        /// <summary>Path of process (including undisplayed process) that should be excluded from VPN.</summary>
        [DataMember]
        public string Process { get; init; } = null!;

        /// <summary> If is <c>true</c>, the process is excluded.</summary>
        [DataMember]
        public bool Excluded { get; init; }

        /// <summary>Returns values of excluded process.</summary>
        /// <returns>Returns values of excluded process.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("ExcludedProcess { ");
            // PrintMembers is the member writer the compiler generates for records; it returns
            // false when nothing was written, so the extra space is only added after members. Icon
            // is a byte array, so it prints as its type name and not its bytes.
            if (PrintMembers(sb))
                sb.Append(' ');
            sb.Append('}');
            return sb.ToString();
        }
    }
}
