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

namespace Foundation.Common.Data
{
    /// <summary>Names of the SDK's own value providers.</summary>
    public static class FoundationValues
    {
        /// <summary>Bool: whether the SDK works without its backend.</summary>
        public const string Offline = "Offline";
    }

    /// <summary>Names of the application's value providers.</summary>
    public static class AppValues
    {
        public const string AppId = "AppId";
    }
}
