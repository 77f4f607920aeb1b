namespace Vpn.Common.Rpc.Constants;

/// <summary>
/// Addresses of the pipes between the VPN program and its service.
/// </summary>
public static class VpnRPCPipes
{
    /// <summary>
    /// The command-query pipe; {0} is the product's canonical name, {1} its version (three parts).
    /// </summary>
    public const string InterApplicationsCommunications = "net.pipe://localhost/{0}/{1}/InterApplicationsCommunications";
}
