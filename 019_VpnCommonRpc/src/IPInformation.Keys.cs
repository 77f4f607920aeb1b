namespace Vpn.Common.Rpc;

public sealed partial record IPInformation
{
    // Names of the entries written by GetObjectData and read by the deserialization constructor.
    private const string AddressKey = "Address";
    private const string IsConnectedKey = "IsConnected";
    private const string InternetServiceProviderKey = "InternetServiceProvider";
    private const string CountryCodeKey = "CountryCode";
    private const string CountryNameKey = "CountryName";
    private const string CityKey = "City";
}
