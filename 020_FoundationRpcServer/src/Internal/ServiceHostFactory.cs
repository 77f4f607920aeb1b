/*
 * Builds and opens the WCF host for the command/query channel. CreateAsync resolves the
 * ICommandQueryChannel implementation from the service registry and wraps that one instance in a
 * ServiceHost, so that instance serves every call. The host gets a single endpoint with the
 * configured default binding at the default endpoint address. The host is opened asynchronously
 * and then returned wrapped in a WcfServiceHost, which handles closing it later.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Composition;

namespace Foundation.Rpc.Server.Internal
{
    internal sealed class ServiceHostFactory : IServiceHostFactory
    {
        private readonly IServiceRegistry _serviceRegistry;
        private readonly IRpcConfiguration _rpcConfiguration;

        public ServiceHostFactory(IServiceRegistry serviceRegistry, IRpcConfiguration rpcConfiguration)
        {
            Check.NotNull(serviceRegistry, nameof(serviceRegistry));
            Check.NotNull(rpcConfiguration, nameof(rpcConfiguration));

            _serviceRegistry = serviceRegistry;
            _rpcConfiguration = rpcConfiguration;
        }

        public async Task<IWcfServiceHost> CreateAsync()
        {
            ICommandQueryChannel channel = _serviceRegistry.GetInstance<ICommandQueryChannel>();
            ICommunicationObject communicationObject = await CreateAndOpenAsync(channel, _rpcConfiguration.DefaultEndpointAddress).ConfigureAwait(false);
            return new WcfServiceHost(communicationObject);
        }

        private async Task<ICommunicationObject> CreateAndOpenAsync(ICommandQueryChannel channel, EndpointAddress address)
        {
            Check.NotNull(channel, nameof(channel));
            Check.NotNull(address, nameof(address));

            ServiceHost host = CreateServiceHost(channel, address);
            // The host is returned only after it has opened. An exception from opening propagates
            // to the caller of CreateAsync.
            await host.OpenAsync().ConfigureAwait(false);
            return host;
        }

        private ServiceHost CreateServiceHost(ICommandQueryChannel channel, EndpointAddress address)
        {
            ServiceHost host = new ServiceHost(channel);
            // The endpoint exposes the ICommandQueryChannel contract at the URI taken from the
            // configured EndpointAddress.
            host.AddServiceEndpoint(typeof(ICommandQueryChannel), _rpcConfiguration.DefaultBinding, address.Uri);
            return host;
        }
    }
}
