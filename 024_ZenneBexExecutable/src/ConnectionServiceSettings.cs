/*
 * Connection service settings whose ReconnectOnPremiumUserSignOut is always false.
 */
using Vpn.Client.Services.Connection;

namespace ZenneBex.Executable
{
    internal sealed class ConnectionServiceSettings : IConnectionServiceSettings
    {
        public bool ReconnectOnPremiumUserSignOut => false;
    }
}
