namespace Vpn.Client.Services.Persistence
{
    /// <summary>The keys of the values the services keep in the user's data container.</summary>
    internal static class Keys
    {
        public static class Tracking
        {
            public const string KochavaWasTracked = "Tracking.KochavaWasTracked";
        }
    }
}
