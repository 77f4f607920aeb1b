/*
 * Records an analytics screen view, identified only by the screen's name string.
 */
namespace Vpn.Client.Services.Analytics
{
    public interface IAnalyticsService
    {
        void ScreenView(string screenName);
    }
}
