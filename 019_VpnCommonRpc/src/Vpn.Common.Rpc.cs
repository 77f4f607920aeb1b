/*
 * Defines three enums that travel over a data-contract RPC channel: kinds of bandwidth
 * notification, reasons a connection failed, and the state of a connection. Every type carries
 * DataContract and every member carries EnumMember with no Value, so the serializer writes each
 * member by its name. Renaming a member therefore changes its serialized form even when its number
 * stays the same.
 */
using System.Runtime.Serialization;

namespace Vpn.Common.Rpc
{
    [DataContractAttribute]
    public enum BandwidthNotificationType
    {
        /// <summary>
        /// Zero is Unknown, so a field of this type that is never set reads as Unknown.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bandwidth = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BandwidthBlocked = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BandwidthAvailable = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BandwidthProgress = 4,
    }

    [DataContractAttribute]
    public enum ConnectionFailedState
    {
        /// <summary>
        /// Zero is Unknown here too, and it is what an unset field holds.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdapterBusy = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdapterDisabled = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdapterRemoved = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HardwareDisabled = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdapterError = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IPCollision = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Canceled = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VpnFailure = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TrafficExceed = 9,
    }

    [DataContractAttribute]
    public enum ConnectionState
    {
        /// <summary>
        /// Disconnected is zero, so a ConnectionState that is never set reads as Disconnected.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnected = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connecting = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connected = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disconnecting = 3,
    }
}
