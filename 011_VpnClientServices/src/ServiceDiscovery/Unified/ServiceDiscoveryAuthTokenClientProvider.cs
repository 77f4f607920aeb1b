/*
 * Answers service discovery authentication requests by forwarding them as RPC queries and commands
 * over the injected service management channel instead of doing the work locally. Login sends the
 * discovery parameters in a token query and returns the token from the reply, while the two logout
 * methods each send a parameterless command and complete once it has been executed.
 */
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Rpc.Client;
using Foundation.ServiceDiscovery;
using Foundation.ServiceDiscovery.Unified.Authentication;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Commands;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Services.ServiceDiscovery.Unified
{
    /// <summary>
    /// Provides access to the service discovery authentication token via the Client Side RPC mechanism.
    /// </summary>
    internal sealed class ServiceDiscoveryAuthTokenClientProvider : IUnifiedSDAuthenticationStateService
    {
        readonly IServiceManagement m_serviceManagement;

        public ServiceDiscoveryAuthTokenClientProvider(IServiceManagement serviceManagement)
        {
            // A null channel is rejected here, so the RPC methods can use the field without
            // further checks.
            Check.NotNull(serviceManagement, nameof(serviceManagement));

            m_serviceManagement = serviceManagement;
        }

        /// <inheritdoc/>
        public async Task<string> Login(
            ServiceDiscoveryParameters parameters,
            CancellationToken cancellationToken)
        {
            var response = await m_serviceManagement.RequestAsync(
                new UnifiedServiceDiscoveryAuthTokenQuery()
                {
                    Parameters = parameters
                });
            return response.Token;
        }

        /// <inheritdoc/>
        public async Task Logout()
        {
            await m_serviceManagement.ExecuteAsync(new UnifiedServiceDiscoveryLogoutCommand());
        }

        /// <inheritdoc/>
        public async Task PartnerLogout()
        {
            await m_serviceManagement.ExecuteAsync(new PartnerLogoutCommand());
        }
    }
}
