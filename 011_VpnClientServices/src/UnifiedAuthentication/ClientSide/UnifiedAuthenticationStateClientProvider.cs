/*
 * Serves the client-side unified authentication state contract by relaying work to the service
 * over IServiceManagement. Logging in is not supported here, while logging out sends a partner
 * logout command and completes when that command's execution finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.UnifiedAuthentication;
using Foundation.UnifiedAuthentication.State;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Commands;

namespace Vpn.Client.Services.UnifiedAuthentication.ClientSide
{
    /// <summary>
    /// Implementation of <see cref="IUnifiedAuthenticationStateService" /> for the client side.
    /// </summary>
    public sealed class UnifiedAuthenticationStateClientProvider : IUnifiedAuthenticationStateService
    {
        private readonly IServiceManagement m_serviceManagement;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnifiedAuthenticationStateClientProvider" /> instance.
        /// </summary>
        public UnifiedAuthenticationStateClientProvider(IServiceManagement serviceManagement)
        {
            Check.NotNull(serviceManagement, nameof(serviceManagement));

            m_serviceManagement = serviceManagement;
        }

        public Task<UnifiedAuthenticationState> Login(Reason reason, CancellationToken cancellationToken)
        {
            // Login always throws NotSupportedException, so callers on this side must not start a
            // login through this type.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public async Task Logout()
        {
            // Any failure from ExecuteAsync surfaces through the returned task.
            await m_serviceManagement.ExecuteAsync(new PartnerLogoutCommand());
        }
    }
}
