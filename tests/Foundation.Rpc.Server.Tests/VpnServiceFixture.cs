using System;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Foundation.Common;
using Foundation.Composition;
using Foundation.Composition.SimpleInjector;
using Foundation.Rpc.Server;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Commands;
using Vpn.Common.Rpc.Queries;
using Xunit;

namespace Foundation.Rpc.Server.Tests
{
    /// <summary>
    /// Joins the RPC server as the VPN service does (019's common component, 020's server component
    /// and a component of command and query handlers), opens its host and lets clients connect.
    /// Mono's WCF has no duplex named-pipe channel, so the configuration points the host at a TCP
    /// port on 127.0.0.1 instead of the product's pipe.
    /// </summary>
    public sealed class VpnServiceFixture : IAsyncLifetime
    {
        public ContainerServiceRegistry Registry { get; private set; }

        public IRpcConfiguration Configuration { get; private set; }

        public VpnState State => Registry.GetInstance<VpnState>();

        private IWcfServiceHost _host;

        public async Task InitializeAsync()
        {
            MonoSecurityContext.EnsureCurrent();
            Configuration = new LoopbackRpcConfiguration();
            Registry = new SimpleInjectorCompositor()
                .Create("VpnService")
                .AddComponent(new RpcCommonComponent())
                .AddComponent(new RpcServerComponent())
                .AddComponent(new VpnHandlersComponent())
                .AddComponent(CompositionComponent.Create(x => x.RegisterInstance(Configuration)))
                .Build();
            _host = await Registry.GetInstance<IServiceHostFactory>().CreateAsync();
        }

        public async Task DisposeAsync()
        {
            try
            {
                await _host.DisposeAsync();
            }
            catch (NullReferenceException)
            {
                // Mono's ServiceHostBase.OnBeginClose throws here; WcfServiceHost has aborted the
                // host by then, which is what a failed close does on Windows too.
            }

            Registry.Dispose();
        }

        public Client Connect()
        {
            return new Client(Configuration);
        }

        public sealed class Client : ICallbackChannel, IDisposable
        {
            private readonly DuplexChannelFactory<ICommandQueryChannel> _factory;

            public Client(IRpcConfiguration configuration)
            {
                _factory = new DuplexChannelFactory<ICommandQueryChannel>(
                    new InstanceContext(this), configuration.DefaultBinding, configuration.DefaultEndpointAddress);
                Channel = _factory.CreateChannel();
            }

            public ICommandQueryChannel Channel { get; }

            public BlockingCollectionOf<Callback> Callbacks { get; } = new BlockingCollectionOf<Callback>();

            public void SendCallback(Callback callback)
            {
                Callbacks.Add(callback);
            }

            public void Dispose()
            {
                ((ICommunicationObject)Channel).Abort();
                _factory.Abort();
            }
        }

        private sealed class LoopbackRpcConfiguration : IRpcConfiguration
        {
            public LoopbackRpcConfiguration()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                DefaultEndpointAddress = new EndpointAddress($"net.tcp://127.0.0.1:{port}/VpnService");
            }

            public EndpointAddress DefaultEndpointAddress { get; }

            public TimeSpan DefaultOperationTimeout => TimeSpan.FromSeconds(30);

            public Binding DefaultBinding { get; } = new NetTcpBinding(SecurityMode.None)
            {
                SendTimeout = TimeSpan.FromSeconds(30),
                ReceiveTimeout = TimeSpan.MaxValue,
            };
        }

        /// <summary>
        /// On Windows the pipe's transport security gives each call its caller's security context.
        /// Mono never sets ServiceSecurityContext.Current (it keeps it in a static field that
        /// nothing assigns), so the test gives it an anonymous context once.
        /// </summary>
        private static class MonoSecurityContext
        {
            public static void EnsureCurrent()
            {
                if (ServiceSecurityContext.Current != null)
                {
                    return;
                }

                var field = typeof(ServiceSecurityContext).GetField("current", BindingFlags.Static | BindingFlags.NonPublic);
                field?.SetValue(null, new ServiceSecurityContext(new ReadOnlyCollection<IAuthorizationPolicy>(Array.Empty<IAuthorizationPolicy>())));
            }
        }
    }

    /// <summary>
    /// The state the test's VPN handlers keep.
    /// </summary>
    public sealed class VpnState
    {
        public ConnectionState ConnectionState { get; set; }

        public string Location { get; set; }

        public Reason LastReason { get; set; }
    }

    public sealed class VpnHandlersComponent : CommandQueryHandlersComponent
    {
        public const string Name = "TestVpnHandlers";

        protected override string ComponentName => Name;

        protected override void OnRegister(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton<VpnState>();
        }
    }

    public sealed class ConnectionStateQueryHandler : Handler<Query, ConnectionStateQuery>, IQueryHandler
    {
        private readonly VpnState _state;

        public ConnectionStateQueryHandler(VpnState state)
        {
            _state = state;
        }

        public Task<Response> HandleAsync(Query query, ICallerIdentity callerIdentity)
        {
            return Task.FromResult<Response>(new ConnectionStateResponse { ConnectionState = _state.ConnectionState });
        }
    }

    public sealed class IPInformationQueryHandler : Handler<Query, IPInformationQuery>, IQueryHandler
    {
        public Task<Response> HandleAsync(Query query, ICallerIdentity callerIdentity)
        {
            throw new InvalidOperationException("The IP lookup service is unreachable.");
        }
    }

    /// <summary>
    /// Connects, unless the location's adapter is busy: then it fails with a VPN connection fault.
    /// </summary>
    public sealed class VpnConnectCommandHandler : Handler<Command, VpnConnectCommand>, ICommandHandler
    {
        public const string BusyLocation = "busy";

        private readonly VpnState _state;

        public VpnConnectCommandHandler(VpnState state)
        {
            _state = state;
        }

        public Task HandleAsync(Command command, ICallerIdentity callerIdentity)
        {
            var connect = AsHandleable(command);
            if (connect.Location == BusyLocation)
            {
                throw FaultFactory.CreateFaultException(
                    nameof(VpnConnectCommand), "The adapter is busy.", new VpnConnectionFault { FaultType = ConnectionFailedState.AdapterBusy });
            }

            _state.Location = connect.Location;
            _state.LastReason = connect.Reason;
            _state.ConnectionState = ConnectionState.Connected;
            return Task.CompletedTask;
        }
    }
}
