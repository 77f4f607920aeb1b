/*
 * Shows an alert message passed in through navigation parameters, and records a view event only
 * when the caller supplies a placement.
 */
using Foundation.Annotations;
using Prism.Regions;

namespace Vpn.Client.Interface.ViewModels.Dialogs
{
    public class AlertViewModel : ClientViewModelBase
    {
        private string _message;

        public string Message
        {
            get => _message;
            private set => SetProperty(ref _message, value);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, nameof(navigationContext));

            base.OnNavigatedTo(navigationContext);

            // The `as` cast turns a missing or non-string value into null instead of throwing.
            Message = navigationContext.Parameters[@"_message"] as string;
            var placement = navigationContext.Parameters[@"_placement"] as string;
            if (placement != null)
            {
                TrackUIViewEvent(placement);
            }
        }

    }
}
