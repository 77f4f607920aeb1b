namespace Vpn.Common.Sdk
{
    /// <summary>
    /// Keys under which the kit keeps its values in the data container.
    /// </summary>
    internal static class Keys
    {
        public const string ClientId = "Analytics/ClientId";
    }
}
