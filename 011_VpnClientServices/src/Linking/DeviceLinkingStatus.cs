/*
 * Three linking states; the default zero value is NotLinked.
 */
namespace Vpn.Client.Services.Linking
{
    public enum DeviceLinkingStatus
    {
        NotLinked,
        WaitingForConfirmation,
        Confirmed
    }
}
