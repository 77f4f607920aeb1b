/*
 * When the activate command runs, opens an external deep link built from the device hash and the
 * stored refresh token. The link is the _baseURL prefix followed by the two values, separated by
 * slashes, and a hidden PowerShell process starts it. IsOpeningSelnerexVpn stays true from the
 * click until five seconds after the attempt ends, and any exception along the way is shown as a
 * toast.
 */
using Prism.Commands;
using Prism.Regions;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class PrivacyViewModel:
        ValidatableBindableBaseVM<PrivacyViewModel>,
        IPrivacyViewModel
    {
        private static string _baseURL = "ultravpn://ks-vpn";
        private IBackendCommunicator _backendCommunicator;
        private readonly ICommonPopupDialogFactory _commonPopupDialogFactory;
        private readonly IDaldaTroResourceManager _resourceManager;
        private readonly IEliteBackend _eliteBackend;

        private bool isOpeningSelnerexVpn;

        public PrivacyViewModel(IBackendCommunicator backendCommunicator, 
            ICommonPopupDialogFactory commonPopupDialogFactory,
            IDaldaTroResourceManager resourceManager,
            IEliteBackend eliteBackend)
        {
            // Initialize only creates the command and touches none of the fields, so it may run
            // before they are assigned.
            this.Initialize();
            this._backendCommunicator = backendCommunicator;
            this._commonPopupDialogFactory = commonPopupDialogFactory;
            this._resourceManager = resourceManager;
            this._eliteBackend = eliteBackend;
        }
        private void Initialize()
        {
            this.ActivateCommand = new DelegateCommand(new Action(this.OnActivate));
        }

        /// <summary>
        /// Async void so it can serve as the command's Action; everything before the delay runs on
        /// the calling thread.
        /// </summary>
        private async void OnActivate()
        {
            this.IsOpeningSelnerexVpn = true;
            try
            {
                AuthRefreshToken authRefreshToken = this._backendCommunicator.GetRefreshToken();
                // A missing or blank token returns without a toast, but the finally still waits
                // five seconds before clearing the flag.
                if (authRefreshToken == null || string.IsNullOrWhiteSpace(authRefreshToken.RefreshToken))
                    return;
                object deeplinkURI = this.GetURI(this._eliteBackend.DeviceHash(), authRefreshToken.RefreshToken);
                this.ActivateDeeplink(deeplinkURI);
            }
            catch
            {
                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), this._resourceManager.GetResourceValue("Generic_Error_DeeplinkActivationFailure"), DaldaTro.Models.Common.NotificationIcon.Warning);
            }
            finally
            {
                // The flag is cleared only after this delay, whether activation succeeded, failed
                // or returned early.
                await Task.Delay(5000);
                this.IsOpeningSelnerexVpn = false;
            }
        }

        private void ActivateDeeplink(object deeplinkURI)
        {
            // Doubling each single quote keeps the URI inside PowerShell's single-quoted literal,
            // where '' stands for one quote.
            Process process = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    FileName = "powershell.exe",
                    Arguments = string.Format("& start '{0}'", Convert.ToString(deeplinkURI).Replace("'", "''")),
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };
            process.Start();
            // Reading standard error to the end blocks until the process closes it. Any non-blank
            // output becomes an exception, which OnActivate turns into a toast.
            string standardError = process.StandardError.ReadToEnd();
            if (!string.IsNullOrWhiteSpace(standardError))
                throw new Exception("Error in executing script");
        }

        private object GetURI(string deviceHash, string refreshToken)
        {
            // No encoding is applied: device hash "abc" and token "xyz" give _baseURL +
            // "/abc/xyz".
            return _baseURL + "/" + deviceHash + "/" + refreshToken;
        }

        public ICommand ActivateCommand { get; private set; }

        public bool IsOpeningSelnerexVpn
        {
            get
            {
                return this.isOpeningSelnerexVpn;
            }
            set
            {
                this.SetProperty<bool>(ref this.isOpeningSelnerexVpn, value, "IsOpeningSelnerexVpn", false);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Returning to the view clears the flag at once, even if an earlier click is still
            // within its five-second delay.
            this.IsOpeningSelnerexVpn = false;
        }

        public override void Validate(string propertyName = "")
        {

        }
    }
}
