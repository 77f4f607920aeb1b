// Stands in for the well-known value provider names of Foundation.Common.Data in the maker's SDK,
// which are not available.
namespace Foundation.Common.Data
{
    public static class ValueProviders
    {
        /// <summary>Bool: whether the VPN tunnel carries the traffic now.</summary>
        public const string IsTrafficDivertedValueProviderName = "IsTrafficDiverted";
    }
}
