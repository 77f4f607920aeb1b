/*
 * Exposes one Install method that has no parameters and no return value.
 */
namespace Vpn.Client.Services.RunOnWindowsLaunch
{
    public interface IRunOnWindowsLaunchSettingObserver
    {
        void Install();
    }
}
