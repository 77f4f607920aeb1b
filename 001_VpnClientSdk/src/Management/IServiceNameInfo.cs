namespace Vpn.Client.Sdk.Management
{
    /// <summary>
    /// Names of the VPN service: as the service manager knows it and as its executable is named.
    /// </summary>
    public interface IServiceNameInfo
    {
        string ServiceName { get; }

        string ServiceExecutableName { get; }
    }
}
