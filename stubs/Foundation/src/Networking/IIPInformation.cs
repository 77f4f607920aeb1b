// Stands in for Foundation.Networking.Web.IIPInformation of the maker's SDK, which is not available.
using System.Net;

namespace Foundation.Networking.Web
{
    /// <summary>
    /// The address the user is seen with, and where it is.
    /// </summary>
    public interface IIPInformation
    {
        IPAddress Address { get; }

        bool? IsConnected { get; }

        string InternetServiceProvider { get; }

        string CountryCode { get; }

        string CountryName { get; }

        string City { get; }
    }
}
