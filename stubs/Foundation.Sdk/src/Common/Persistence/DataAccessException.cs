// Stands in for the exception of the maker's Foundation.Common.Data.Persistence, which is not
// available, that says stored data could not be read or written.
using System;

namespace Foundation.Common.Data.Persistence
{
    public class DataAccessException : Exception
    {
        public DataAccessException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
