/*
 * Units for expressing traffic volume, ordered from bytes up through petabytes.
 */
namespace Vpn.Client.Interface.Common.Traffic
{
    public enum TrafficUnit
    {
        Bytes,
        KB,
        MB,
        GB,
        TB,
        PB
    }
}
