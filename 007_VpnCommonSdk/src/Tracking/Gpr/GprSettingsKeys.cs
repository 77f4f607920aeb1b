namespace Vpn.Common.Sdk.Tracking.Gpr
{
    /// <summary>
    /// Names of the values the GPR tracker reads from the value provider catalog.
    /// </summary>
    public static class GprSettingsKeys
    {
        /// <summary>
        /// The topic that events are posted under; the tracker sends it as the endpoint's API key.
        /// </summary>
        public const string Topic = "SdkConfiguration/Keys/Gpr";
    }
}
