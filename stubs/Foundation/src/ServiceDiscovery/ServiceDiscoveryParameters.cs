// Stands in for Foundation.ServiceDiscovery.ServiceDiscoveryParameters of the maker's SDK, which is
// not available.
using System.Runtime.Serialization;

namespace Foundation.ServiceDiscovery
{
    /// <summary>
    /// Parameters of a service discovery request.
    /// </summary>
    [DataContract]
    public sealed class ServiceDiscoveryParameters
    {
    }
}
