namespace Vpn.Client.Sdk
{
    /// <summary>
    /// Names of the VPN protocols as the user settings keep them.
    /// </summary>
    public static class Protocol
    {
        public const string Smart = "Smart";
    }
}
