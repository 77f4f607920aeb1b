// Stands in for Foundation.UnifiedApi of the maker's SDK, which is not available: the error of a
// backend (unified API) request.
using System;

namespace Foundation.UnifiedApi
{
    public class UnifiedApiException : Exception
    {
        public UnifiedApiException(string message) : base(message)
        {
        }

        public UnifiedApiException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
