// Stands in for Vpn.Client.Infrastructure.Initialization.IInitializable of the maker's client
// infrastructure, which is not available.
namespace Vpn.Client.Infrastructure.Initialization
{
    /// <summary>
    /// A service that starts its work once the container has built it: the container calls
    /// <see cref="Initialize"/> right after construction.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
