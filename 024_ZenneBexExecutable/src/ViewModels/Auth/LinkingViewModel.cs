/*
 * Backs the device-linking screen: on arrival it records a view event, fills Email from the stored
 * user email setting and clears IsBusy. The resend command checks the address, raises IsBusy while
 * LinkingService.LinkDevice runs, and reports any exception through the logger and an error alert.
 * It lowers IsBusy once that call ends, whether it succeeded or failed. Going back records the
 * click and returns to the sign-in view.
 */
using System;
using System.Windows.Input;
using NLog;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.ViewModels.Dialogs;
using ZenneBex.Executable.Views.Auth;
using Unity;
using Vpn.Client.Interface.Tracking;
namespace ZenneBex.Executable.ViewModels.Auth
{
    internal sealed class LinkingViewModel : SelnerexViewModelBase
    {
        private bool _isBusy;private string _email;public ICommand ResendCommand
        {
            get
            {
                // Every read of the property builds a new command object, and each one routes the
                // click description to Resend.
                return new DelegateCommand<UIEventDescription>(this.Resend);
            }
        }
        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                SetProperty<string>(ref this._email,value,nameof(Email));
            }
        }public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            set
            {
                SetProperty<bool>(ref this._isBusy,value,nameof(IsBusy));
            }
        }private static readonly ILogger Logger=LogManager.GetCurrentClassLogger();private Vpn.Client.Services.Linking.ILinkingService _linkingService;[Dependency]internal Vpn.Client.Services.Linking.ILinkingService LinkingService
        {
            // Because of the Dependency attribute, the Unity container fills this through property
            // injection after it builds the instance.
            get=>_linkingService;set=>_linkingService=value;
        }public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);TrackUIViewEvent(EncodedStrings.Get(13856));Email=SettingsService.UserEmailAddress.Value;IsBusy=false;
        }protected override void GoBack(UIEventDescription description)
        {
            TrackUIClickEvent(description);NavigateTo<SignInView>(string.Empty);
        }private async void Resend(UIEventDescription description)
        {
            // The click is recorded first. An invalid address then returns before IsBusy is
            // raised, so no link request is sent and the busy state is left unchanged.
            TrackUIClickEvent(description);if(!EmailValidator.IsValidEmail(Email)){return;}try
            {
                IsBusy=true;await LinkingService.LinkDevice(Email,message=>{
                    });
            }
            catch(Exception exception)
            {
                Logger.Error(exception,EncodedStrings.Get(26402));AlertService.ShowError(Properties.Resources.Linking_UnableToLink,EncodedStrings.Get(26448));
            }
            finally
            {
                IsBusy=false;
            }
        }
    }
}
