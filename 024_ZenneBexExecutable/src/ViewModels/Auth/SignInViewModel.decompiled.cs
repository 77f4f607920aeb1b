/*
 * Drives the email step of sign-in. Navigation prefills the email from saved settings, and
 * Continue records the click, then validates the address; if EmailValidator accepts it, the
 * address is saved back to settings and the password view is opened. As in the password step, the
 * Email error appears only after a Continue attempt and is cleared by the next edit.
 */
using System.ComponentModel;
using System.Windows.Input;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.ViewModels.Dialogs;
using ZenneBex.Executable.Views.Auth;
using Vpn.Client.Interface;
using Vpn.Client.Interface.Tracking;

namespace ZenneBex.Executable.ViewModels.Auth;

internal sealed class SignInViewModel : SelnerexViewModelBase, IDataErrorInfo
{
    private readonly IExternalLinkCatalog _linkCatalog;

    private string _email;

    private bool _isBusy;

    private bool _isValidationEnabled;

    public ICommand CreateAccountCommand => new DelegateCommand<UIEventDescription>(OpenCreateAccount);

    public ICommand ContinueCommand => new DelegateCommand<UIEventDescription>(Continue);

    public string Email
    {
        get
        {
            return _email;
        }
        set
        {
            // Any edit turns validation off, so the error clears as soon as the user types.
            _isValidationEnabled = false;
            SetProperty(ref _email, value, "Email");
        }
    }

    public bool IsBusy
    {
        get
        {
            return _isBusy;
        }
        set
        {
            SetProperty(ref _isBusy, value, "IsBusy");
        }
    }

    public string Error => null;

    public string this[string name]
    {
        get
        {
            string result = null;
            if (name == "Email" && _isValidationEnabled && !EmailValidator.IsValidEmail(Email))
            {
                // When the validator rejects the address, a blank value gets Login_EmailEmpty and
                // anything else gets Login_EmailInvalid.
                result = (string.IsNullOrWhiteSpace(Email) ? Resources.Login_EmailEmpty : Resources.Login_EmailInvalid);
            }
            return result;
        }
    }

    public SignInViewModel(IExternalLinkCatalog linkCatalog)
    {
        Foundation.Annotations.Check.NotNull(linkCatalog, "linkCatalog");
        _linkCatalog = linkCatalog;
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        base.OnNavigatedTo(navigationContext);
        TrackUIViewEvent(UITrackerView.SignIn);
        Email = base.SettingsService.UserEmailAddress.Value;
        IsBusy = false;
    }

    private void Continue(UIEventDescription description)
    {
        TrackUIClickEvent(description);
        SignIn();
    }

    private void SignIn()
    {
        _isValidationEnabled = true;
        // Makes the binding re-query the indexer now that validation is on, so a rejected address
        // shows its message.
        RaisePropertyChanged("Email");
        if (EmailValidator.IsValidEmail(Email))
        {
            // Saved before navigating because SignInPasswordViewModel reads UserEmailAddress in
            // its OnNavigatedTo.
            base.SettingsService.UserEmailAddress.Value = Email;
            NavigateTo<SignInPasswordView>("");
        }
    }

    private void OpenCreateAccount(UIEventDescription d)
    {
        TrackUIClickEvent(d);
        BrowserService.OpenUrl(_linkCatalog.CreateAccountUri);
    }
}
