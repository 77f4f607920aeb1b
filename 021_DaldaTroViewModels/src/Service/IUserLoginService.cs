/*
 * Declares the login flow: email login, user verification, account creation, password reset and
 * error-retry prompts as awaitable bools, plus synchronous activation from an EliteStatus, dialog
 * closing, logged-in user lookup and verification-code handling.
 */
using System.Threading.Tasks;

using System.Runtime.CompilerServices;
using DaldaTro.Interfaces.Services;

namespace DaldaTro.ViewModels.Service
{
    public interface IUserLoginService
    {

        Task<bool> EmailLogin();

        Task<bool> VerifyUser(string email);

        Task ShowUserActivationMessage();
        bool ActivateUser(EliteStatus status);
        void CloseDialog();
        Task<bool> CreateAccount();

        Task<bool> ShowForgotPassword();
        Task<bool> ShowResetPassword(string Email);

        Task<bool> ShowErrorRetry();

        string GetLoggedInUser();

        bool HandleVerificationCode(string code);
    }
}
