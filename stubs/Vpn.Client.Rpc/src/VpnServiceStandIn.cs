// Stands in for the VPN Windows service, which is not available (no tunnel is built here): it keeps
// the state the service would keep (connection state and location, last connection, user settings,
// subscription, features, the free daily traffic limit, traffic counters, IP information), answers
// the queries and runs the commands of Vpn.Common.Rpc from it, and raises the callbacks the service
// raises. While connected it counts this machine's real network traffic against the daily limit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Foundation.Common;
using Foundation.Common.Rpc;
using Foundation.Common.Rpc.Subscription;
using Foundation.Rpc;
using Foundation.Rpc.Client;
using Foundation.Sdk.Features;
using Foundation.Vpn;
using Vpn.Client.Rpc.Faults;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Callbacks;
using Vpn.Common.Rpc.Commands;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Rpc
{
    public sealed class VpnServiceStandIn : IDisposable
    {
        /// <summary>The traffic a free user may use in 24 hours: 500 MB.</summary>
        public const long FreeDailyLimit = 500L * 1024 * 1024;

        private static readonly TimeSpan BandwidthPeriod = TimeSpan.FromHours(24);
        private static readonly string[] Protocols = { "Smart", "Auto", "IKEv2", "WireGuard" };

        private readonly object _sync = new object();
        private readonly Dictionary<FeatureKey, bool> _features = new Dictionary<FeatureKey, bool>();
        private ConnectionState _state = ConnectionState.Disconnected;
        private LastConnectionInfo _lastConnectionInfo = LastConnectionInfo.Empty;
        private bool _wasConnected;
        private UpdateUserSettingsCommand _userSettings = new UpdateUserSettingsCommand();
        private SubscriptionInfoData _subscription = new SubscriptionInfoData();
        private IPInformation _ipInformation;
        private long _rx;
        private long _tx;
        private long _consumed;
        private DateTime _periodStart = DateTime.UtcNow;
        private int _lastWarning;
        private string _serviceDiscoveryToken;
        private Timer _sampler;
        private long? _lastSample;

        public VpnServiceStandIn()
        {
            _ipInformation = new IPInformation { Address = LocalAddress(), IsConnected = false };
            IsRunning = true;
        }

        public event EventHandler Started;

        public event EventHandler Stopped;

        public CallbackHub Callbacks { get; } = new CallbackHub();

        public bool IsRunning { get; private set; }

        /// <summary>How often the traffic of a connection is read; zero reads none.</summary>
        public TimeSpan TrafficSamplingInterval { get; set; } = TimeSpan.FromSeconds(2);

        /// <summary>The settings that the client sent last.</summary>
        public UpdateUserSettingsCommand UserSettings
        {
            get { lock (_sync) return _userSettings; }
        }

        public ConnectionState State
        {
            get { lock (_sync) return _state; }
        }

        public void Start()
        {
            lock (_sync)
            {
                if (IsRunning)
                {
                    return;
                }

                IsRunning = true;
            }

            Started?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The service stops: the tunnel goes down with it.</summary>
        public void Stop()
        {
            lock (_sync)
            {
                if (!IsRunning)
                {
                    return;
                }

                _wasConnected = _state == ConnectionState.Connected;
                StopSampler();
                _state = ConnectionState.Disconnected;
                IsRunning = false;
            }

            Stopped?.Invoke(this, EventArgs.Empty);
        }

        public Response Answer(Query query)
        {
            EnsureRunning();
            lock (_sync)
            {
                switch (query)
                {
                    case ConnectionStateQuery _:
                        return new ConnectionStateResponse { ConnectionState = _state };
                    case LastConnectionInfoQuery _:
                        return new LastConnectionInfoResponse { LastConnectionInfo = _lastConnectionInfo };
                    case WasConnectedQuery _:
                        return new BooleanResponse { Value = _wasConnected };
                    case IsFeatureEnabledQuery feature:
                        return new BooleanResponse { Value = feature.FeatureKey != null && _features.TryGetValue(feature.FeatureKey, out var enabled) && enabled };
                    case BandwidthIsEnabledQuery _:
                        return new BandwidthIsEnabledResponse { IsBandwidthEnabled = IsBandwidthEnabled };
                    case BandwidthFor24HoursAsyncQuery _:
                        return new BandwidthFor24HoursResponse { BandwidthStatus = CurrentBandwidthStatus() };
                    case TrafficStatisticsQuery _:
                        return new TrafficStatisticsResponse { Statistics = new[] { new UserTrafficStatistics { Rx = _rx, Tx = _tx } } };
                    case IPInformationQuery _:
                        return new IPInformationResponse { Value = _ipInformation };
                    case SupportChatQuery _:
                        return new SupportChatResponse { SupportChatConfig = new SupportChatConfig() };
                    case UnifiedServiceDiscoveryAuthTokenQuery _:
                        return new UnifiedServiceDiscoveryAuthTokenResponse { Token = _serviceDiscoveryToken ??= Guid.NewGuid().ToString("N") };
                    case VpnProtocolOptionsQuery _:
                        return new VpnProtocolOptionsResponse { Protocols = Protocols };
                    default:
                        throw new ServiceCommunicationException("The VPN service does not know " + query?.GetType().Name);
                }
            }
        }

        public void Execute(Command command)
        {
            EnsureRunning();
            switch (command)
            {
                case VpnConnectCommand connect:
                    Connect(connect.Location, connect.Reason);
                    break;
                case VpnDisconnectCommand _:
                    Disconnect();
                    break;
                case UpdateUserSettingsCommand settings:
                    lock (_sync) _userSettings = settings;
                    break;
                case SubscriptionInfoChangedCommand subscription:
                    ChangeSubscription(subscription.NewValue ?? new SubscriptionInfoData());
                    break;
                case PartnerLogoutCommand _:
                case UnifiedServiceDiscoveryLogoutCommand _:
                    lock (_sync) _serviceDiscoveryToken = null;
                    break;
                case RemoveCommand remove:
                    if (!string.IsNullOrEmpty(remove.FileName) && File.Exists(remove.FileName))
                    {
                        File.Delete(remove.FileName);
                    }

                    break;
                default:
                    throw new ServiceCommunicationException("The VPN service does not know " + command?.GetType().Name);
            }
        }

        /// <summary>Switches a feature of the service on or off.</summary>
        public void SetFeature(FeatureKey featureKey, bool enabled)
        {
            lock (_sync) _features[featureKey] = enabled;
            Callbacks.Raise(new FeatureChangedCallback { FeatureKey = featureKey, IsFeatureEnabled = enabled });
        }

        /// <summary>
        /// Traffic through the tunnel: counted, and for a free user against the daily limit, which
        /// warns at 50 % and 80 % and ends the connection when reached.
        /// </summary>
        public void AddTraffic(long received, long sent)
        {
            BandwidthStatus status;
            int warning = 0;
            bool reached = false;
            UserTrafficStatistics[] statistics;
            lock (_sync)
            {
                if (_state != ConnectionState.Connected)
                {
                    return;
                }

                _rx += received;
                _tx += sent;
                statistics = new[] { new UserTrafficStatistics { Rx = _rx, Tx = _tx } };
                RollBandwidthPeriod();
                if (IsBandwidthEnabled)
                {
                    _consumed = Math.Min(FreeDailyLimit, _consumed + received + sent);
                    var usage = (int)(_consumed * 100 / FreeDailyLimit);
                    reached = _consumed >= FreeDailyLimit;
                    warning = usage >= 80 ? 80 : usage >= 50 ? 50 : 0;
                    if (warning <= _lastWarning || reached)
                    {
                        warning = 0;
                    }
                    else
                    {
                        _lastWarning = warning;
                    }
                }

                status = CurrentBandwidthStatus();
            }

            Callbacks.Raise(new UserTrafficChangedCallback { TrafficStatistics = statistics });
            if (!IsBandwidthEnabledLocked())
            {
                return;
            }

            Callbacks.Raise(new BandwidthStatusChangedCallback { BandwidthStatus = status });
            if (warning > 0)
            {
                Callbacks.Raise(new BandwidthNotificationCallback { BandwidthNotification = Notification(BandwidthNotificationType.Bandwidth, warning, status) });
            }

            if (reached)
            {
                Callbacks.Raise(new BandwidthNotificationCallback { BandwidthNotification = Notification(BandwidthNotificationType.BandwidthBlocked, 100, status) });
                Disconnect();
            }
        }

        /// <summary>The tunnel fails: with the kill switch on, the service blocks the traffic and says so.</summary>
        public void DropTunnel(Reason reason)
        {
            bool killSwitch;
            lock (_sync)
            {
                if (_state != ConnectionState.Connected)
                {
                    return;
                }

                killSwitch = _userSettings.KillSwitch;
            }

            Disconnect();
            if (killSwitch)
            {
                Callbacks.Raise(new KillSwitchActivatedCallback { SessionTerminationReason = reason });
            }
        }

        public void Dispose()
        {
            lock (_sync) StopSampler();
        }

        private bool IsBandwidthEnabled => !_subscription.IsPremium;

        private bool IsBandwidthEnabledLocked()
        {
            lock (_sync) return IsBandwidthEnabled;
        }

        private void Connect(string location, Reason reason)
        {
            lock (_sync)
            {
                RollBandwidthPeriod();
                if (IsBandwidthEnabled && _consumed >= FreeDailyLimit)
                {
                    throw new VpnConnectionFaultException(ConnectionFailedState.TrafficExceed);
                }

                if (_state == ConnectionState.Connected && string.Equals(_lastConnectionInfo.LastConnectionLocation.Code, location ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            SetState(ConnectionState.Connecting);
            IPInformation ipInformation;
            lock (_sync)
            {
                var code = location ?? string.Empty;
                _lastConnectionInfo = new LastConnectionInfo
                {
                    LastConnectionAttemptId = Guid.NewGuid(),
                    LastConnectionLocation = new VpnLocation(code),
                    LastConnectionLocationAddress = _ipInformation.Address?.ToString() ?? IPAddress.None.ToString(),
                    LastConnectionServerName = code.Length == 0 ? "auto" : code.ToLowerInvariant(),
                    LastConnectionProtocol = string.IsNullOrEmpty(_userSettings.VpnProtocol) ? Protocols[0] : _userSettings.VpnProtocol,
                };
                _wasConnected = true;
                _ipInformation = ipInformation = _ipInformation with
                {
                    IsConnected = true,
                    CountryCode = code.Length >= 2 ? code.Substring(0, 2).ToUpperInvariant() : null,
                    City = null,
                };
                StartSampler();
            }

            SetState(ConnectionState.Connected);
            Callbacks.Raise(new IPInformationChangedCallback { IPInformation = ipInformation });
        }

        private void Disconnect()
        {
            lock (_sync)
            {
                if (_state == ConnectionState.Disconnected)
                {
                    return;
                }

                StopSampler();
            }

            SetState(ConnectionState.Disconnecting);
            IPInformation ipInformation;
            lock (_sync)
            {
                _wasConnected = false;
                _ipInformation = ipInformation = new IPInformation { Address = LocalAddress(), IsConnected = false };
            }

            SetState(ConnectionState.Disconnected);
            Callbacks.Raise(new IPInformationChangedCallback { IPInformation = ipInformation });
        }

        private void ChangeSubscription(SubscriptionInfoData subscription)
        {
            bool wasEnabled;
            bool isEnabled;
            lock (_sync)
            {
                wasEnabled = IsBandwidthEnabled;
                _subscription = subscription;
                isEnabled = IsBandwidthEnabled;
            }

            if (wasEnabled != isEnabled)
            {
                Callbacks.Raise(new BandwidthIsEnabledChangedCallback { IsBandwidthEnabled = isEnabled });
            }
        }

        private void SetState(ConnectionState state)
        {
            lock (_sync) _state = state;
            Callbacks.Raise(new ConnectionStateChangedCallback { ConnectionState = state });
        }

        private void RollBandwidthPeriod()
        {
            if (DateTime.UtcNow - _periodStart < BandwidthPeriod)
            {
                return;
            }

            _periodStart = DateTime.UtcNow;
            _consumed = 0;
            _lastWarning = 0;
        }

        private BandwidthStatus CurrentBandwidthStatus()
        {
            RollBandwidthPeriod();
            return new BandwidthStatus
            {
                Consumed = _consumed,
                Limit = FreeDailyLimit,
                IsLimitReached = IsBandwidthEnabled && _consumed >= FreeDailyLimit,
                ResetTimeRemaining = _periodStart + BandwidthPeriod - DateTime.UtcNow,
            };
        }

        private BandwidthNotificationData Notification(BandwidthNotificationType type, int usage, BandwidthStatus status)
        {
            lock (_sync)
            {
                return new BandwidthNotificationData
                {
                    NotificationType = type,
                    Usage = usage,
                    Progress = usage / 100d,
                    Traffic = status.Consumed,
                    Limit = status.Limit,
                    IsLimitReached = status.IsLimitReached,
                    NextPeriodStart = _periodStart + BandwidthPeriod,
                    ResetTimeRemaining = _periodStart + BandwidthPeriod - DateTime.UtcNow,
                };
            }
        }

        private void EnsureRunning()
        {
            if (!IsRunning)
            {
                throw new ServiceCommunicationException("The VPN service is not running.");
            }
        }

        private void StartSampler()
        {
            if (TrafficSamplingInterval <= TimeSpan.Zero || _sampler != null)
            {
                return;
            }

            _lastSample = null;
            _sampler = new Timer(_ => SampleTraffic(), null, TimeSpan.Zero, TrafficSamplingInterval);
        }

        private void StopSampler()
        {
            _sampler?.Dispose();
            _sampler = null;
        }

        /// <summary>Reads how many bytes this machine's adapters moved since the last reading.</summary>
        private void SampleTraffic()
        {
            long total;
            try
            {
                total = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(x => x.GetIPv4Statistics())
                    .Sum(x => x.BytesReceived + x.BytesSent);
            }
            catch (Exception ex) when (ex is NetworkInformationException || ex is PlatformNotSupportedException || ex is NotImplementedException)
            {
                return;
            }

            var last = _lastSample;
            _lastSample = total;
            if (last.HasValue && total > last.Value)
            {
                AddTraffic(total - last.Value, 0);
            }
        }

        private static IPAddress LocalAddress()
        {
            try
            {
                return Dns.GetHostAddresses(Dns.GetHostName())
                           .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(x))
                       ?? IPAddress.Any;
            }
            catch (SocketException)
            {
                return IPAddress.Any;
            }
        }
    }
}
