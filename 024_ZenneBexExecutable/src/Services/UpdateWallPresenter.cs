/*
 * Turns update wall requests raised by IUpdateWallService into navigation to the update wall view
 * in the dialogs region. Initialize attaches the handler and Dispose detaches it, so this
 * presenter shows nothing for requests raised before Initialize or after Dispose.
 */
using System;
using Foundation.Annotations;
using Foundation.Common.Rpc.Update;
using Prism.Regions;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.UpdateWall;
using ZenneBex.Executable.Navigation;

namespace ZenneBex.Executable.Services
{
    internal sealed class UpdateWallPresenter : IDisposable, IInitializable
    {
        private readonly IUpdateWallService UpdateWallService;
        private readonly INavigationService NavigationService;

        public UpdateWallPresenter(IUpdateWallService updateWallService, INavigationService navigationService)
        {
            UpdateWallService = Check.NotNull(updateWallService, nameof(updateWallService));
            NavigationService = Check.NotNull(navigationService, nameof(navigationService));
        }

        public void Initialize()
        {
            UpdateWallService.UpdateWallRequested += OnUpdateWallRequested;
        }

        public void Dispose()
        {
            UpdateWallService.UpdateWallRequested -= OnUpdateWallRequested;
        }

        private void OnUpdateWallRequested(object sender, Foundation.Common.ValueEventArgs<UpdateWall> e)
        {
            ShowUpdateWall(e.Value);
        }

        private void ShowUpdateWall(UpdateWall updateWall)
        {
            // The event's UpdateWall value is checked for null but not passed on. Navigation is
            // given null parameters, so the view receives no data from this call.
            Check.NotNull(updateWall, nameof(updateWall));
            NavigationService.Navigate(Regions.Dialogs, ViewNames.UpdateWall, (NavigationParameters)null);
        }
    }
}
