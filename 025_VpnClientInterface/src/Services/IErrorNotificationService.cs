/*
 * Contract for telling the user about each failure kind separately: missing internet, adapter and
 * hardware problems, IP collision, an unavailable location, bad protocol settings, a failed
 * connection and exceeded traffic.
 */
using Vpn.Client.Interface.Common;

namespace Vpn.Client.Interface.Services
{
    public interface IErrorNotificationService
    {
        void ShowNoInternetConnectionError();
        void ShowAdapterBusyError();
        void ShowAdapterDisabledError();
        void ShowAdapterRemovedError();
        void ShowHardwareDisabledError();
        void ShowAdapterError();
        void ShowIpCollisionError();
        void ShowLocationUnavailableError();
        void ShowProtocolSettingsError();
        void ShowCantConnect();
        void ShowTrafficExceeded();
    }
}
