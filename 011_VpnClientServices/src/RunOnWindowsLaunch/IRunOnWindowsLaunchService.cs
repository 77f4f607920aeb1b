/*
 * Checks, registers and unregisters an application for auto-run, keyed by application name; only
 * registration takes the executable path.
 */
namespace Vpn.Client.Services.RunOnWindowsLaunch
{
    public interface IRunOnWindowsLaunchService
    {
        bool IsRegisteredForAutoRun(string applicationName);

        void RegisterForAutoRun(string applicationName, string executablePath);

        void UnregisterForAutoRun(string applicationName);
    }
}
