/*
 * Initializes the interface module after registration: it sets up the tray, launches the app,
 * creates the update wall presenter and installs the run-on-Windows-launch observer, in that
 * order.
 */
using Prism.Ioc;
using Prism.Modularity;
using ZenneBex.Executable.Launcher;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.ViewModels;
using Vpn.Client.Services.RunOnWindowsLaunch;

namespace ZenneBex.Executable
{
    public sealed partial class InterfaceModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<NotifyIconViewModel>().InitializeTray();
            containerProvider.Resolve<IAppLauncher>().Launch();
            // The resolved object is discarded; the call only makes the container construct it.
            containerProvider.Resolve<UpdateWallPresenter>();
            containerProvider.Resolve<IRunOnWindowsLaunchSettingObserver>().Install();
        }
    }
}
