/*
 * Backs a reconnect dialog: each navigation records a view event, clears the waiting flag and
 * reads two parameters, the kill-switch flag and the reconnect callback. The command sets the
 * waiting flag, awaits that callback with the click description and dismisses the dialog only
 * after the callback finishes.
 */
using Prism.Commands;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Tracking;

namespace ZenneBex.Executable.ViewModels.Dialogs
{
    internal sealed class ReconnectDialogViewModel : DialogViewModel
    {
        public const string IsDisablingKillSwitchKey = "IsDisablingKillSwitch";

        private bool isWaiting;
        private bool isDisablingKillSwitch;
        private Func<UIEventDescription, Task> reconnect;

        public ICommand ReconnectCommand => new DelegateCommand<UIEventDescription>(this.Reconnect);

        public bool IsWaiting
        {
            get => this.isWaiting;
            set => this.SetProperty(ref this.isWaiting, value);
        }

        public bool IsDisablingKillSwitch
        {
            get => this.isDisablingKillSwitch;
            set => this.SetProperty(ref this.isDisablingKillSwitch, value);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            this.TrackUIViewEvent("ReconnectDialog");

            this.IsWaiting = false;

            this.IsDisablingKillSwitch = navigationContext.Parameters.GetOrDefault<bool>(IsDisablingKillSwitchKey);

            // The key is the field's own name, "reconnect", and a missing value or one of another
            // type leaves the field null.
            this.reconnect = navigationContext.Parameters[nameof(this.reconnect)] as Func<UIEventDescription, Task>;
        }

        private async void Reconnect(UIEventDescription description)
        {
            this.IsWaiting = true;
            await this.reconnect(description);
            this.DismissDialog(description);
        }
    }
}
