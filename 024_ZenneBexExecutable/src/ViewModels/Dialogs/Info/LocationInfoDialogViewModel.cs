/*
 * Backs the locations info dialog, adding only a "Locations_info" view-tracking event after the
 * base navigation handling runs.
 */
using Vpn.Client.Interface.ViewModels.Dialogs;
using Prism.Regions;

namespace ZenneBex.Executable.ViewModels.Dialogs.Info
{
    internal sealed class LocationInfoDialogViewModel : DialogViewModel
    {
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent("Locations_info");
        }
    }
}
