using System.Threading.Tasks;

namespace Vpn.Client.Sdk.Management
{
    /// <summary>
    /// Starts and stops the VPN service application.
    /// </summary>
    public interface IServiceLauncher
    {
        /// <summary>
        /// Starts the service; true once it runs (or already ran).
        /// </summary>
        Task<bool> Launch();

        bool Stop();
    }
}
