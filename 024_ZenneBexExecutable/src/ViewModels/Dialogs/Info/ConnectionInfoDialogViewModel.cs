/*
 * Records a UI view event named ConnectionInfoDialog each time this dialog is navigated to, after
 * the base dialog setup has run.
 */
namespace ZenneBex.Executable.ViewModels.Dialogs.Info
{
    using Prism.Regions;

    internal sealed class ConnectionInfoDialogViewModel : DialogViewModel
    {
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            this.TrackUIViewEvent("ConnectionInfoDialog");
        }
    }
}
