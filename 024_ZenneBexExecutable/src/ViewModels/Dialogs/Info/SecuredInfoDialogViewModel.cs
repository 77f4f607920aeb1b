/*
 * Backs the secured info dialog, adding only a "Secured_info" view-tracking event after the base
 * navigation handling runs.
 */
using Vpn.Client.Interface.ViewModels.Dialogs;
using Prism.Regions;

namespace ZenneBex.Executable.ViewModels.Dialogs.Info
{
    internal sealed class SecuredInfoDialogViewModel : DialogViewModel
    {
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent("Secured_info");
        }
    }
}
