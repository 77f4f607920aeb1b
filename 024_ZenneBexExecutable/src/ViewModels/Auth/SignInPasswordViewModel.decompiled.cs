/*
 * Drives the password step of sign-in. On navigation it reads an optional success callback and
 * header from the navigation parameters, fills the email from saved settings and clears the
 * password. The sign-in command records the click, then checks the password and network
 * availability and calls the linking service, showing an error alert if that call throws.
 * IDataErrorInfo reports an empty-password message only after a sign-in attempt turns validation
 * on, and any later password edit turns it off again.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using NLog;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Services;
using Unity;
using Vpn.Client.Interface;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.NetworkAvailability;

namespace ZenneBex.Executable.ViewModels.Auth;

internal sealed class SignInPasswordViewModel : SelnerexViewModelBase, IDataErrorInfo
{
    public const string SuccessActionKey = "SuccessActionKey";

    public const string HeaderKey = "HeaderKey";

    private static readonly ILogger Logger;

    private readonly IExternalLinkCatalog _linkCatalog;

    private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;

    /// <summary>
    /// Stays null when navigation supplied no callback, so a successful sign-in then has no further
    /// effect here.
    /// </summary>
    private Action _successAction;

    private string _email;

    private string _password;

    private string _header;

    private bool _isBusy;

    /// <summary>
    /// Set true by SignIn and false by every Password assignment, including the reset in
    /// OnNavigatedTo.
    /// </summary>
    private bool _isValidationEnabled;

    private bool _isShowPassword;

    private ILinkingService _linkingService;

    public ICommand ForgotPasswordCommand => new DelegateCommand<UIEventDescription>(OpenForgotPassword);

    public ICommand SignInCommand => new DelegateCommand<UIEventDescription>(SignIn);

    public bool IsShowPassword
    {
        get
        {
            return _isShowPassword;
        }
        set
        {
            SetProperty(ref _isShowPassword, value, "IsShowPassword");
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
            SetProperty(ref _email, value, "Email");
        }
    }

    public string Password
    {
        get
        {
            return _password;
        }
        set
        {
            // Cleared before SetProperty, so the binding sees validation off when it re-reads the
            // indexer after the change notification; the error disappears as the user types.
            _isValidationEnabled = false;
            SetProperty(ref _password, value, "Password");
        }
    }

    public string Header
    {
        get
        {
            return _header;
        }
        set
        {
            SetProperty(ref _header, value, "Header");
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

    /// <summary>
    /// Filled by Unity property injection after construction, not through the constructor; SignIn
    /// depends on it being set.
    /// </summary>
    [Dependency]
    internal ILinkingService LinkingService
    {
        get
        {
            return _linkingService;
        }
        set
        {
            _linkingService = value;
        }
    }

    /// <summary>
    /// WPF queries this per bound property name; only Password can fail, e.g. "  " after a sign-in
    /// attempt returns Login_PasswordEmpty, while null means no error.
    /// </summary>
    public string this[string name]
    {
        get
        {
            string result = null;
            if (name == "Password" && _isValidationEnabled && string.IsNullOrWhiteSpace(Password))
            {
                result = Resources.Login_PasswordEmpty;
            }
            return result;
        }
    }

    public SignInPasswordViewModel(IExternalLinkCatalog linkCatalog, INetworkAvailabilityChecker networkAvailabilityChecker)
    {
        Foundation.Annotations.Check.NotNull(linkCatalog, "linkCatalog");
        _linkCatalog = linkCatalog;
        _networkAvailabilityChecker = networkAvailabilityChecker;
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        base.OnNavigatedTo(navigationContext);
        TrackUIViewEvent(UITrackerView.SignInPassword);
        // Callers must pass these values under the SuccessActionKey and HeaderKey constants
        // declared above.
        _successAction = navigationContext.Parameters.GetOrDefault<Action>("SuccessActionKey");
        Header = navigationContext.Parameters.GetOrDefault<string>("HeaderKey");
        Email = base.SettingsService.UserEmailAddress.Value;
        // Resetting the password also turns validation off, so a revisited page opens without an
        // error.
        Password = null;
        IsBusy = false;
    }

    /// <summary>
    /// Command handlers return void, so this awaits the Task-returning overload, which handles
    /// sign-in failures itself.
    /// </summary>
    private async void SignIn(UIEventDescription description)
    {
        TrackUIClickEvent(description);
        await SignIn();
    }

    private async Task SignIn()
    {
        _isValidationEnabled = true;
        // Raising the notification makes the binding re-read the indexer, so an empty field shows
        // its error before the early return.
        RaisePropertyChanged("Password");
        if (string.IsNullOrWhiteSpace(Password))
        {
            return;
        }
        // Checked before IsBusy is set, so an offline attempt shows its alert without entering the
        // busy state.
        if (!_networkAvailabilityChecker.IsNetworkAvailable)
        {
            AlertService.ShowError(new AlertMetadata(LocalizedResources.Connection_NoInternetConnection, ""));
            return;
        }
        try
        {
            // Stays true for the whole awaited call; the finally block resets it whether the call
            // succeeds or throws.
            IsBusy = true;
            await LinkingService.SignIn(Email, Password);
            // Runs only if SignIn did not throw; an exception from the callback itself is caught
            // below and reported like a failed sign-in.
            _successAction?.Invoke();
        }
        catch (Exception ex)
        {
            AlertMetadata metadata = ex.Message.StartsWith("", StringComparison.InvariantCulture) ? new AlertMetadata(Resources.Login_SignInMaxAttempts, "") : new AlertMetadata(Resources.Login_SignInFailed, "");
            AlertService.ShowError(metadata);
            Logger.Error(ex, "");
        }
        finally
        {
            IsBusy = false;
        }
    }

    private void OpenForgotPassword(UIEventDescription d)
    {
        BrowserService.OpenUrl(_linkCatalog.ForgotPasswordUri);
        TrackUIClickEvent(d);
    }

    static SignInPasswordViewModel()
    {
        // One logger is shared by all instances of this class.
        Logger = LogManager.GetCurrentClassLogger();
    }
}
