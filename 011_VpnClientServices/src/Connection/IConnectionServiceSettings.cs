/*
 * Exposes one read-only connection setting, ReconnectOnPremiumUserSignOut, as a plain boolean.
 */
namespace Vpn.Client.Services.Connection
{
    public interface IConnectionServiceSettings
    {
        bool ReconnectOnPremiumUserSignOut { get; }
    }
}
