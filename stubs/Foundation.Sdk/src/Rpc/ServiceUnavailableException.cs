// Stands in for the exception of the maker's Foundation.Rpc.Client, which is not available, that
// says the service is not running at all.
using System;

namespace Foundation.Rpc.Client
{
    public class ServiceUnavailableException : ServiceCommunicationException
    {
        public ServiceUnavailableException(string message)
            : base(message)
        {
        }
    }
}
