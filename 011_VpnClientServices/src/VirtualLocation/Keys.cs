namespace Vpn.Client.Services.VirtualLocation
{
    /// <summary>The names under which the SDK registers the location values (see the SDK bootstrapper).</summary>
    internal static class Keys
    {
        public const string DefaultLocation = "VirtualLocation";
        public const string QuickLocation = "QuickLocations";
        public const string FavoriteLocations = "FavoriteAutoConnectLocation";
    }
}
