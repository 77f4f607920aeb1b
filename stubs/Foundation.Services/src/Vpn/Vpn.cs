// Stands in for Foundation.Vpn of the maker's SDK, which is not available: the reasons a
// connection starts or ends, the protocol names, the bandwidth limit contracts and the detection of
// other VPN products' tunnels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Common;
using Foundation.Common.Rpc.Subscription;

namespace Foundation.Vpn
{
    /// <summary>Why a connection is started or stopped.</summary>
    public static class VpnConnectionReason
    {
        /// <summary>The user asked for it.</summary>
        public static readonly Reason UI = new Reason("UI");

        public static readonly Reason ApplicationRun = new Reason("ApplicationRun");

        public static readonly Reason Reconnect = new Reason("Reconnect");

        public static readonly Reason Sleep = new Reason("Sleep");

        public static readonly Reason AutomaticOther = new Reason("AutomaticOther");

        /// <summary>True for a connection the user started by hand.</summary>
        public static bool IsManual(this Reason reason)
        {
            return UI.Equals(reason);
        }
    }
}

namespace Foundation.Vpn.Common
{
    /// <summary>The names of the VPN protocols.</summary>
    public static class Protocol
    {
        public const string Auto = "Auto";
        public const string Smart = "Smart";
    }
}

namespace Foundation.Vpn.BandwidthLimit
{
    /// <summary>
    /// What a bandwidth notification tells. The names that stand for the same event share its value:
    /// a warning at 50 % or 80 %, the limit reached, the limit reset, the traffic left.
    /// </summary>
    [DataContract]
    public enum BandwidthNotificationType
    {
        [EnumMember] Unknown = 0,
        [EnumMember] Warning = 1,
        [EnumMember] Critical = 2,
        [EnumMember] LimitReached = Critical,
        [EnumMember] BandwidthLimitExceeded = Critical,
        [EnumMember] Reset = 3,
        [EnumMember] BandwidthLimitRemaining = 4,
    }

    [DataContract]
    public sealed class BandwidthNotificationData
    {
        [DataMember] public BandwidthNotificationType NotificationType { get; set; }
        [DataMember] public double Progress { get; set; }
        [DataMember] public long Traffic { get; set; }
        [DataMember] public int Usage { get; set; }
        [DataMember] public long Limit { get; set; }
        [DataMember] public bool IsLimitReached { get; set; }
        [DataMember] public TimeSpan ResetTimeRemaining { get; set; }
        [DataMember] public DateTime NextPeriodStart { get; set; }

        public override string ToString() =>
            FormattableString.Invariant($"{NotificationType} usage={Usage}% traffic={Traffic}/{Limit} reached={IsLimitReached}");
    }

    /// <summary>Notifications about the daily traffic limit.</summary>
    public interface IBandwidthEvents
    {
        event ValueEventHandler<BandwidthNotificationData> BandwidthNotification;

        event ValueEventHandler<BandwidthStatus> BandwidthStatusChanged;
    }

    /// <summary>The traffic used in the last 24 hours, against the free limit.</summary>
    public interface IBandwidth24HoursService
    {
        event ValueEventHandler<BandwidthStatus> BandwidthStatusChanged;

        event ValueEventHandler<bool> IsEnabledChanged;

        bool IsEnabled { get; }

        Task<BandwidthStatus> QueryBandwidthFor24Hours(CancellationToken token = default);
    }
}

namespace Foundation.Vpn.Diagnostics
{
    /// <summary>A VPN product whose tunnel is up.</summary>
    public sealed class ConnectedVpnProduct
    {
        public ConnectedVpnProduct(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Finds the tunnels of other VPN products.</summary>
    public interface IConnectedVpnDetectionService
    {
        IEnumerable<ConnectedVpnProduct> EnumerateConnectedVpnProducts();
    }

    /// <summary>Reads the network adapters: a tunnel or point-to-point adapter that is up belongs to a VPN.</summary>
    public sealed class ConnectedVpnDetectionService : IConnectedVpnDetectionService
    {
        private readonly Func<IEnumerable<NetworkInterface>> _interfaces;

        public ConnectedVpnDetectionService()
            : this(NetworkInterface.GetAllNetworkInterfaces)
        {
        }

        public ConnectedVpnDetectionService(Func<IEnumerable<NetworkInterface>> interfaces)
        {
            _interfaces = interfaces;
        }

        public IEnumerable<ConnectedVpnProduct> EnumerateConnectedVpnProducts()
        {
            return _interfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up)
                .Where(x => x.NetworkInterfaceType == NetworkInterfaceType.Ppp
                            || (x.NetworkInterfaceType == NetworkInterfaceType.Tunnel && !x.Description.StartsWith("Teredo", StringComparison.OrdinalIgnoreCase)))
                .Select(x => new ConnectedVpnProduct(string.IsNullOrEmpty(x.Description) ? x.Name : x.Description))
                .ToList();
        }
    }
}
