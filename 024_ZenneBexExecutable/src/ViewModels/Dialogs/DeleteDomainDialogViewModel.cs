/*
 * Backs a confirmation dialog for removing a domain. Navigation supplies the domain to show and
 * the callback to run, and the delete command hands that domain to the callback and closes the
 * dialog.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;

namespace ZenneBex.Executable.ViewModels.Dialogs
{
	internal sealed class DeleteDomainDialogViewModel : DialogViewModel
	{
		public ICommand DeleteCommand => new DelegateCommand<UIEventDescription>(Delete);

        private string domain;
        private Action<UIEventDescription> onApplyDomain;
        public string Domain
        {
            get => domain;
            set => SetProperty(ref domain, value);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent(nameof(DeleteDomainDialogViewModel));

            // Yields null when the parameter is missing or is not a string.
            Domain = navigationContext.Parameters[Constants.DomainKey] as string;
            onApplyDomain = navigationContext.Parameters[Constants.OnApplyDomainKey] as Action<UIEventDescription>;
        }

        private void Delete(UIEventDescription description)
        {
            // Sends whatever Domain held when navigation finished, as the tracked parameter and to
            // the callback.
            description.Parameter = domain;
            TrackUIClickEvent(description);
            onApplyDomain(description);
            DismissDialog(description);
        }
    }
}
