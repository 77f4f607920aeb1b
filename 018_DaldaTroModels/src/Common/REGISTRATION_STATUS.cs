/*
 * States numbered 0 to 2; an unset value reads as STATUS_UNREGISTERED_COPY.
 */
namespace DaldaTro.Models.Common
{
    public enum REGISTRATION_STATUS : int
    {
        STATUS_UNREGISTERED_COPY = 0,
        STATUS_REGISTERED_COPY,
        STATUS_SUBSCRIPTION_EXPIRED
    }
}
