/*
 * On each navigation to the view, asks the backend for a status pair on a worker thread and sets
 * the identity button to open an existing link or to start activation. The first item of the pair
 * picks the branch; when it is true, the second item is stored as the URL. The result is written
 * to the shared identity service's State, which the button command later reads to launch that URL
 * or to navigate the main region to the activation view. IsBusy is true while the status call
 * runs.
 */
using Prism.Commands;
using Prism.Regions;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.ViewModels.Base;
using DaldaTro.ViewModels.Service;
using System.Windows.Input;

namespace DaldaTro.ViewModels
{
    public class IdentityViewModel:
        ValidatableBindableBaseVM<IdentityViewModel>,
        IIdentityViewModel
    {
        private readonly IRegionManager _regionManager;
        private readonly IEliteBackend _eliteBackend;
        private readonly IIdentityService _identityService;
        private bool isBusy;
        private string _identityButtonText;
        public IdentityViewModel(IRegionManager regionManager, 
            IEliteBackend eliteBackend, 
            IIdentityService identityService)
        {
            this._regionManager = regionManager;
            this._eliteBackend = eliteBackend;
            this._identityService = identityService;

            // Only the label is set here; the service's State is left as it is until the first
            // navigation completes.
            this.IdentityButtonText = "Activate";
        }

        public string IdentityButtonText
        {
            get
            {
                return this._identityButtonText;
            }
            set
            {
                this.SetProperty<string>(ref this._identityButtonText, value, "IdentityButtonText", false);
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.SetProperty<bool>(ref this.isBusy, value, "IsBusy", false);
            }
        }

        public ICommand ActivateIdentityCommand
        {
            get
            {
                // Each read of this property builds a new DelegateCommand, and none is cached.
                return new DelegateCommand(new Action(OnActivateIdentityCommand));
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Async void because navigation callbacks return void; a status call that throws leaves
        /// the button and the state as they were.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Set before the try so that the finally clears it whether the status call succeeds or
            // throws.
            this.IsBusy = true;
            try
            {
                var status = await Task.Run(() => this._eliteBackend.IdentityStatus());

                if (status.Item1)
                {
                    this.IdentityButtonText = "Open";
                    this._identityService.SetIdentityUrl(status.Item2);
                    this._identityService.State = IdentityState.Open;
                }
                else
                {
                    this.IdentityButtonText = "Activate";
                    this._identityService.State = IdentityState.Activate;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        private void OnActivateIdentityCommand()
        {
            switch (this._identityService.State)
            {
                case IdentityState.Open:
                    // Uses the URL stored by the last status call that returned true.
                    Process.Start(this._identityService.IdentityUrl);
                    break;

                case IdentityState.Activate:
                    _regionManager.RequestNavigate("MainContentRegion", "UCIdentityActivate");
                    break;

                // Any other state makes the button do nothing.
                default:
                    break;
            }
        }

        public override void Validate(string propertyName = "")
        {

        }
    }
}
