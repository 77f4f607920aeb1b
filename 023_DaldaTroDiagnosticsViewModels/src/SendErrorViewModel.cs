/*
 * Backs the screen shown after a failed report upload. TryAgainCommand puts UCSendReport back into
 * MainContentRegion so the user can send again. The constructor stores the event aggregator and
 * the region manager and calls Initialize, which creates the command, so it is ready once
 * construction finishes. The navigation callbacks and Validate are empty, and IsNavigationTarget
 * accepts every context.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System.Windows.Input;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class SendErrorViewModel : ValidatableBindableBaseVM<SendErrorViewModel>, IUCSendErrorViewModel
    {
        #region Private variables

        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;

        #endregion
        #region Commands
        public ICommand TryAgainCommand
        {
            get;
            private set;
        }
        #endregion
        #region Region events
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion

        #region Constructor
        public SendErrorViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            Initialize();
        }
        #endregion

        #region Public methods
        public void Initialize()
        {
            TryAgainCommand = new DelegateCommand(ontryagain);
        }

        public override void Validate(string propertyName = "")
        {
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Navigates by view name alone and passes no navigation parameters.
        /// </summary>
        private void ontryagain()
        {
            _regionManager.RequestNavigate("MainContentRegion", "UCSendReport");
        }
        #endregion
    }
}
