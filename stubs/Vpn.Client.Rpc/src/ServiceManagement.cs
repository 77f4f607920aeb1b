// Stands in for Vpn.Client.Rpc of the maker's SDK (the client's link to the VPN Windows service),
// which is not available: the link sends queries and commands to the in-process stand-in of the
// service (VpnServiceStandIn) and hands its callbacks to the client's subscribers.
using System;
using System.Threading.Tasks;
using Foundation.Composition;
using Foundation.Rpc;
using Foundation.Rpc.Client;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Rpc
{
    /// <summary>Queries and commands to the VPN service.</summary>
    public interface IServiceManagement
    {
        Response SendQuery(Query query);

        TResponse Request<TResponse>(Query query) where TResponse : Response;

        Task<TResponse> RequestAsync<TResponse>(Query query) where TResponse : Response;

        void Execute(Command command);

        Task ExecuteAsync(Command command);
    }

    /// <summary>The queries whose response type the query names.</summary>
    public static class ServiceManagementExtensions
    {
        public static VpnProtocolOptionsResponse Request(this IServiceManagement serviceManagement, VpnProtocolOptionsQuery query)
        {
            return serviceManagement.Request<VpnProtocolOptionsResponse>(query);
        }

        public static Task<UnifiedServiceDiscoveryAuthTokenResponse> RequestAsync(this IServiceManagement serviceManagement, UnifiedServiceDiscoveryAuthTokenQuery query)
        {
            return serviceManagement.RequestAsync<UnifiedServiceDiscoveryAuthTokenResponse>(query);
        }
    }

    /// <summary>
    /// The link: established while the service runs, dropped when it stops. A request while the link is
    /// down fails with <see cref="ServiceCommunicationException"/>.
    /// </summary>
    public sealed class ServiceLink : IServiceManagement, IServiceCommunication, ICallbackObservable, IDisposable
    {
        private readonly VpnServiceStandIn _service;
        private readonly object _sync = new object();
        private bool _isEstablished;

        public ServiceLink(VpnServiceStandIn service)
        {
            _service = service ?? throw new ArgumentNullException(nameof(service));
            _service.Started += OnServiceStarted;
            _service.Stopped += OnServiceStopped;
            if (_service.IsRunning)
            {
                // As a pipe opens: the link comes up right after the client has been built.
                Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromMilliseconds(500)).ConfigureAwait(false);
                    Connect();
                });
            }
        }

        public event EventHandler Establish;

        public event EventHandler<DropEventArgs> Drop;

        public bool IsEstablished
        {
            get
            {
                lock (_sync)
                {
                    return _isEstablished;
                }
            }
        }

        /// <summary>Opens the link if the service runs; true when the link is up.</summary>
        public bool Connect()
        {
            lock (_sync)
            {
                if (_isEstablished || !_service.IsRunning)
                {
                    return _isEstablished;
                }

                _isEstablished = true;
            }

            Establish?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public IObservable<T> GetObservable<T>() => _service.Callbacks.GetObservable<T>();

        public Response SendQuery(Query query)
        {
            EnsureEstablished();
            return _service.Answer(query);
        }

        public TResponse Request<TResponse>(Query query) where TResponse : Response
        {
            return Cast<TResponse>(SendQuery(query), query);
        }

        public async Task<TResponse> RequestAsync<TResponse>(Query query) where TResponse : Response
        {
            return Cast<TResponse>(await Task.Run(() => SendQuery(query)).ConfigureAwait(false), query);
        }

        public void Execute(Command command)
        {
            EnsureEstablished();
            _service.Execute(command);
        }

        public Task ExecuteAsync(Command command)
        {
            return Task.Run(() => Execute(command));
        }

        public void Dispose()
        {
            _service.Started -= OnServiceStarted;
            _service.Stopped -= OnServiceStopped;
        }

        private static TResponse Cast<TResponse>(Response response, Query query) where TResponse : Response
        {
            return response as TResponse
                   ?? throw new ServiceCommunicationException($"The service answered {query.GetType().Name} with {response?.GetType().Name ?? "nothing"}.");
        }

        private void EnsureEstablished()
        {
            if (!IsEstablished)
            {
                throw new ServiceCommunicationException("The VPN service is not reachable.");
            }
        }

        private void OnServiceStarted(object sender, EventArgs e) => Connect();

        private void OnServiceStopped(object sender, EventArgs e)
        {
            lock (_sync)
            {
                if (!_isEstablished)
                {
                    return;
                }

                _isEstablished = false;
            }

            Drop?.Invoke(this, new DropEventArgs());
        }
    }

    /// <summary>Registers the link to the VPN service (and the service's stand-in behind it).</summary>
    public sealed class ServiceManagementComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton<VpnServiceStandIn>();
            registrar.RegisterSingleton(new[] { typeof(IServiceManagement), typeof(IServiceCommunication), typeof(ICallbackObservable), typeof(ServiceLink) }, typeof(ServiceLink));
        }
    }
}

namespace Vpn.Client.Rpc.Faults
{
    /// <summary>The service could not connect: the fault it reported.</summary>
    public class VpnConnectionFaultException : Exception
    {
        public VpnConnectionFaultException(ConnectionFailedState faultType)
            : base("The VPN connection failed: " + faultType)
        {
            FaultType = faultType;
        }

        public ConnectionFailedState FaultType { get; }
    }
}
