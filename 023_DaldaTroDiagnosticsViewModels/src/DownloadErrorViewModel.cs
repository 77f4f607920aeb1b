/*
 * Backs the screen shown after a failed save of the report to disk. Its single command,
 * TryAgainCommand, asks the region manager to put UCDownloadReport back into MainContentRegion so
 * the user can retry. The constructor stores the event aggregator and the region manager and then
 * calls Initialize, which creates the command, so the command exists as soon as the object is
 * built. The navigation callbacks and Validate do nothing, and IsNavigationTarget accepts every
 * context.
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
    public class DownloadErrorViewModel : ValidatableBindableBaseVM<DownloadErrorViewModel> , IUCDownloadErrorViewModel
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
        public DownloadErrorViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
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
            _regionManager.RequestNavigate("MainContentRegion", "UCDownloadReport");
        }
        #endregion
    }
}
