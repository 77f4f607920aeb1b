// Stands in for the string helpers of Foundation.Common.Extensions in the maker's SDK, which are
// not available.
using Foundation.Annotations;

namespace Foundation.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>True for a string without characters.</summary>
        public static bool IsEmpty([NotNull] this string value)
        {
            return Check.NotNull(value, nameof(value)).Length == 0;
        }
    }
}
