/*
 * Support screen view model. The contact and FAQ commands track the click and then open links from
 * the external link catalog in the browser. On each arrival the screen records a view event and
 * decides whether the account button shows. The support service is set by the Unity container
 * through property injection instead of the constructor.
 */
using System.Windows.Input;
using Foundation.Annotations;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.Views;
using Vpn.Client.Infrastructure.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Support;
using Vpn.Client.Services.UpdateWall;
using Unity;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class SupportViewModel : SelnerexViewModelBase
    {
        private readonly IExternalLinkCatalog _linkCatalog;

        private readonly IUpdateWallService _updateWallService;

        private bool _accountButtonVisible;

        private ISupportService _SupportService;

        public SupportViewModel(IExternalLinkCatalog linkCatalog, IUpdateWallService updateWallService)
        {
            _linkCatalog = Check.NotNull(linkCatalog, "linkCatalog");
            _updateWallService = Check.NotNull(updateWallService, "updateWallService");
        }

        public ICommand ContactCommand => new DelegateCommand<UIEventDescription>(d =>
        {
            TrackUIClickEvent(d);

            BrowserService.OpenUrl(_linkCatalog.ContactSupportUri);
        });

        public ICommand FaqCommand => new DelegateCommand<UIEventDescription>(d =>
        {
            TrackUIClickEvent(d);

            BrowserService.OpenUrl(_linkCatalog.FaqUri);
        });

        public bool AccountButtonVisible
        {
            get => _accountButtonVisible;
            set => SetProperty(ref _accountButtonVisible, value, "AccountButtonVisible");
        }

        /// <summary>
        /// With [Dependency], Unity fills this property after construction, so it is still unset
        /// inside the constructor.
        /// </summary>
        [Dependency]
        internal ISupportService SupportService
        {
            get => _SupportService;
            set => _SupportService = value;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            TrackUIViewEvent("UI Support");

            // The button shows only for a signed-in user, and not while a blocking update wall is
            // requested. Example: signed in with a non-blocking wall gives true; signed in with a
            // blocking wall gives false.
            AccountButtonVisible = SubscriptionService.SubscriptionInfo.IsSignedIn &&
                                   (!_updateWallService.IsUpdateWallRequested || !_updateWallService.UpdateWall.IsBlocker);
        }
    }
}
