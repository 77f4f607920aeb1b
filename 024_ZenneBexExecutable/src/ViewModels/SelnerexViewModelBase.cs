/*
 * Base for view models that share account and support navigation. Each command records the click
 * description through tracking and then navigates to the matching view, and subclasses may
 * override either handler to change that.
 */
using System.Windows.Input;
using Prism.Commands;
using ZenneBex.Executable.Views;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;

namespace ZenneBex.Executable.ViewModels
{
    internal abstract class SelnerexViewModelBase : ClientViewModelBase
    {
        public ICommand AccountCommand => new DelegateCommand<UIEventDescription>(Account);

        public ICommand SupportCommand => new DelegateCommand<UIEventDescription>(Support);

        protected virtual void Account(UIEventDescription description)
        {
            TrackUIClickEvent(description);

            NavigateTo<AccountView>();
        }

        protected virtual void Support(UIEventDescription description)
        {
            TrackUIClickEvent(description);

            NavigateTo<SupportView>();
        }
    }
}
