/*
 * Base for dialog view models, giving them a dismiss command that records the click and then asks
 * the dialog service to close the dialog.
 */
using System.Windows.Input;
using Prism.Commands;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;

namespace ZenneBex.Executable.ViewModels.Dialogs
{
	internal class DialogViewModel : ClientViewModelBase
	{
		public ICommand DismissDialogCommand => new DelegateCommand<UIEventDescription>(DismissDialog);

		protected void DismissDialog(UIEventDescription description)
		{
			TrackUIClickEvent(description);
			DialogService.DismissDialog();
		}
	}
}
