/*
 * Data contract for the device-id object sent in a Kochava tracking request.
 */
using System.Runtime.Serialization;

namespace Vpn.Client.Services.Tracking.Kochava
{
    [DataContract]
    internal sealed class KochavaDeviceIds
    {
        [DataMember(Name = "custom")]
        public string Custom { get; init; } = string.Empty;
    }
}
