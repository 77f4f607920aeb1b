/*
 * Serializable record holding an IP address, a connection flag and provider and location strings.
 * Serialization goes through ISerializable: GetObjectData and the private constructor use the same
 * key constants. Address falls back to IPAddress.Any wherever it would otherwise be null.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using Foundation.Networking.Web;

namespace Vpn.Common.Rpc;

[Serializable]
[KnownType(typeof(IPAddress))]
public sealed partial record IPInformation : IIPInformation, ISerializable
{
    /// <summary>
    /// Shared default instance: Address is IPAddress.Any and every other property is null.
    /// </summary>
    public static readonly IPInformation Empty = new IPInformation();

    public IPAddress? Address { get; init; }

    public bool? IsConnected { get; init; }

    public string? InternetServiceProvider { get; init; }

    public string? CountryCode { get; init; }

    public string? CountryName { get; init; }

    public string? City { get; init; }

    public IPInformation()
    {
        // Defaults to Any rather than null, which matches what deserialization produces.
        Address = IPAddress.Any;
    }

    private IPInformation(SerializationInfo serializationInfo, StreamingContext streamingContext)
    {
        Address = IPAddress.Any;
        IsConnected = (bool?)serializationInfo.GetValue(IsConnectedKey, typeof(bool?));
        InternetServiceProvider = serializationInfo.GetString(InternetServiceProviderKey);
        CountryCode = serializationInfo.GetString(CountryCodeKey);
        CountryName = serializationInfo.GetString(CountryNameKey);
        City = serializationInfo.GetString(CityKey);
        object? value = serializationInfo.GetValue(AddressKey, typeof(IPAddress));
        // A stored null Address comes back as IPAddress.Any, so a round trip never restores a null
        // Address.
        Address = (IPAddress?)(value ?? IPAddress.Any);
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(IsConnectedKey, IsConnected);
        info.AddValue(InternetServiceProviderKey, InternetServiceProvider);
        info.AddValue(CountryCodeKey, CountryCode);
        info.AddValue(CountryNameKey, CountryName);
        info.AddValue(CityKey, City);
        info.AddValue(AddressKey, Address);
    }
}
