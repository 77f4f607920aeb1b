/*
 * Drives the sign-in, account creation, password recovery and activation flows as chains of Prism
 * dialogs, awaiting each one before choosing the next. Each private Show...Dialog helper opens a
 * named view and turns its close callback into a Task<ButtonResult>. The public methods chain
 * these helpers and reduce the outcome to a bool. The email entered in the login or
 * forgot-password dialog is kept in _email and reused by the verification dialog that follows and
 * by GetLoggedInUser, so one of those dialogs must close first. ActivateUser reads the backend's
 * JWTs, stores the registration token and publishes a login-status event.
 */
using Prism.Events;
using Prism.Ioc;
using Prism.Services.Dialogs;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Popup;

namespace DaldaTro.ViewModels.Service
{
    public class UserLoginService : IUserLoginService
    {
        private readonly IDialogService _dialogService;
        private readonly IContainerProvider _containerProvider;
        private readonly IBackendCommunicator _backendCommunicator;
        private readonly IDialogManagerService _dialogManagerService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IEliteBackend  _eliteBackend;
        /// <summary>
        /// Holds the email returned by the last login or forgot-password dialog. It is null until
        /// one of them closes, and it is overwritten whenever either closes, whatever button was
        /// pressed.
        /// </summary>
        private string _email;

        public UserLoginService(IDialogService dialogService, IContainerProvider containerProvider, IBackendCommunicator backendCommunicator, IDialogManagerService dialogManagerService, IEventAggregator eventAggregator, IEliteBackend eliteBackend)
        {
            _dialogService = dialogService;
            _containerProvider = containerProvider;
            _backendCommunicator = backendCommunicator;
            _dialogManagerService = dialogManagerService;
            _eventAggregator = eventAggregator;
            _eliteBackend = eliteBackend;
        }

        public bool HandleVerificationCode(string code)
        {
            return _dialogManagerService.HandleVerificationcode(code);
        }

        /// <summary>
        /// Succeeds only when both the login dialog and the verification dialog close with OK. The
        /// welcome and activation dialogs are then awaited but their results are ignored, so the
        /// method returns true whatever the user presses there.
        /// </summary>
        public async Task<bool> EmailLogin()
        {
            var result = await ShowEmailLogInDialog();
            if (result == ButtonResult.OK)
            {
                // _email was set by the login dialog's callback, which runs before the awaited
                // task completes.
                var result2 = await ShowEmailVerificationDialog(_email);
                if (result2 == ButtonResult.OK)
                {
                    await ShowEmailWelcomeDialog();
                    await ShowUserActivationDialog();
                    return true;
                }
            }
            return false;
        }

        public async Task<bool> VerifyUser(string email)
        {
            var result = await ShowEmailVerificationDialog(email);
            if (result == ButtonResult.OK)
            {
                // Not awaited: ShowWelcomeThenActivation is async void, so VerifyUser does not
                // wait for the activation dialog, and exceptions from it do not reach this caller.
                ShowWelcomeThenActivation();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the welcome dialog and then the activation dialog, each awaited in turn; both
        /// results are discarded.
        /// </summary>
        private async void ShowWelcomeThenActivation()
        {
            await ShowEmailWelcomeDialog();
            await ShowUserActivationDialog();
        }

        public async Task ShowUserActivationMessage()
        {
            await ShowUserActivationDialog();
        }

        public void CloseDialog()
        {
            _dialogManagerService.CloseAllDialogs();
        }

        /// <summary>
        /// OK means the account was created. Retry is the create dialog's forgot-password request;
        /// it hands over to ShowForgotPassword, whose result becomes this method's result. Any
        /// other result returns false.
        /// </summary>
        public async Task<bool> CreateAccount()
        {
            var result = await ShowAccountCreateDialog();
            if (result == ButtonResult.OK)
            {
                return true;
            }
            else if (result == ButtonResult.Retry)//Forgot password
            {
                return await ShowForgotPassword();
            }
            return false;
        }

        /// <summary>
        /// Unlike EmailLogin, a successful recovery shows only the welcome dialog, not the
        /// activation dialog, before returning true.
        /// </summary>
        public async Task<bool> ShowForgotPassword()
        {

            var result = await ShowForgotPasswordDialog();
            if (result == ButtonResult.OK)
            {
                // _email here comes from the forgot-password dialog's callback and replaces any
                // address from an earlier login.
                var result2 = await ShowEmailVerificationDialog(_email);
                if (result2 == ButtonResult.OK)
                {
                    await ShowEmailWelcomeDialog();
                    return true;
                }
            }
            return false;
        }

        public async Task<bool> ShowResetPassword(string Email)
        {
            var result2 = await ShowResetPasswordDialog(Email);
            if (result2 == ButtonResult.OK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the entitlements claim from the access JWT and passes the refresh token, that
        /// claim and the refresh token's string form to the backend. It then publishes the login
        /// update before checking the backend's result. The event is published whatever the backend
        /// returns. A token that cannot be parsed makes ReadJwtToken throw before anything is
        /// stored.
        /// </summary>
        public bool ActivateUser(EliteStatus status)
        {

            string jwt = status.Tokens.JWT;
            string refreshToken = status.Tokens.JWTRefresh;

            // Claims are matched by their string form, which for a System.Security.Claims.Claim is
            // "type: value". The prefix test therefore selects a claim by its type and keeps the
            // type and value together.
            var claimslist = new JwtSecurityTokenHandler().ReadJwtToken(jwt).Claims.ToList();
            // If no claim's string starts with the prefix, this stays empty and is passed on
            // unchanged.
            string entitlementClaim = "";

            foreach (var item in claimslist)
            {
                var item2 = item.ToString();
                if(item2.StartsWith("aurasvc:entitlements"))
                {
                    entitlementClaim = item2;
                    // Only the first matching claim is kept.
                    break;
                }
            }

            // The refresh token is parsed as a JWT, and the whole token's string form is sent, not
            // a single claim.
            var refreshTokenClaim = new JwtSecurityTokenHandler().ReadJwtToken(refreshToken).ToString();

            var result = _backendCommunicator.StoreRegistrationToken(refreshToken, entitlementClaim, refreshTokenClaim);

            // Runs before the result check, so listeners receive a login update whatever the
            // backend returned.
            UpdateLoginStatus();

            // True only when the backend result equals STATUS_REGISTERED_COPY (1).
            return System.Convert.ToInt32((int)REGISTRATION_STATUS.STATUS_REGISTERED_COPY) == result;
        }

        /// <summary>
        /// Unlike the other flows, Retry rather than OK gives true, which tells the caller to try
        /// again.
        /// </summary>
        public async Task<bool> ShowErrorRetry()
        {
            var result = await ShowErrorRetryDialog();
            if (result == ButtonResult.Retry)
            {
               return true;
            }
            return false;
        }


        /// <summary>
        /// Returns the email captured by the last login or forgot-password dialog, or null if
        /// neither has closed yet.
        /// </summary>
        public string GetLoggedInUser()
        {
            return _email;
        }

        Task<ButtonResult> ShowErrorRetryDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("ErrorDialogView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowUserActivationDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("LoginMessage", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowEmailVerificationDialog(string Email)
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            // The address reaches the verification view under the key Email.
            DialogParameters parameters = new DialogParameters { { "Email", Email } };
            _dialogService.ShowDialog("EmailVerificationView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowEmailLogInDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("EmailLoginView", parameters, (r) =>
            {
                // Read before the task completes, so the awaiting EmailLogin already sees the new
                // address.
                _email = r.Parameters.GetValue<string>("Email");
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowEmailWelcomeDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("EmailWelcomeView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowAccountCreateDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("AccountCreateView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowForgotPasswordDialog()
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters();
            _dialogService.ShowDialog("ForgotPasswordView", parameters, (r) =>
            {
                _email = r.Parameters.GetValue<string>("Email");
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }


        Task<ButtonResult> ShowCheckEmailDialog(string Email)
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters { { "Email", Email } };
            _dialogService.ShowDialog("CheckEmailView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        Task<ButtonResult> ShowResetPasswordDialog(string Email)
        {
            TaskCompletionSource<ButtonResult> taskCompletionSource = new TaskCompletionSource<ButtonResult>();
            DialogParameters parameters = new DialogParameters { { "Email", Email } };
            _dialogService.ShowDialog("ResetPasswordView", parameters, (r) =>
            {
                taskCompletionSource.TrySetResult(r.Result);
            });
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// Always publishes true; the value does not depend on the registration result.
        /// </summary>
        private void UpdateLoginStatus()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "LoginStatusUpdate",
                EventValue = true
            });
        }
    }
}
