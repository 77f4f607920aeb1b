using System;
using ZenneBex.Executable.Views.Dialogs.Notifications;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Interface.Dialogs;

namespace ZenneBex.Executable.Services
{
    /// <summary>
    /// SelnerexAlertService - Selnerex-branded alert service that overrides base notification types with Selnerex views
    /// </summary>
    internal sealed class SelnerexAlertService : AlertService
    {
        /// <summary>
        /// Only the auto-hide delay and the notification view types differ from the base
        /// AlertService.
        /// </summary>
        public SelnerexAlertService(IRegionService regionService) : base(regionService) { }

        /// <summary>
        /// Branded notifications hide five seconds after they appear.
        /// </summary>
        protected override TimeSpan AutoHideDelay => TimeSpan.FromSeconds(5);

        // Override notification types to use Selnerex views
        protected override Type ErrorViewType => typeof(ErrorNotification);
        protected override Type ErrorWithActionViewType => typeof(ErrorNotificationWithAction);
        protected override Type SuccessViewType => typeof(SuccessNotification);
    }
}
