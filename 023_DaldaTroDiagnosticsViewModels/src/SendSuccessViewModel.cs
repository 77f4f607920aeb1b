/*
 * Backs the screen shown after a report upload succeeds. The constructor stores the event
 * aggregator and the region manager and calls Initialize, which does nothing. There are no
 * commands or bindable properties, Validate and the navigation callbacks are empty, and
 * IsNavigationTarget accepts every context.
 */
using Prism.Events;
using Prism.Regions;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class SendSuccessViewModel : ValidatableBindableBaseVM<SendSuccessViewModel>, IUCSendSuccessViewModel
    {
        #region Private variables
        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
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
        #region Public methods
        public override void Validate(string propertyName = "")
        {
        }
        #endregion
        #region Constructor
        public SendSuccessViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            Initialize();
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Empty, so after construction the object holds only the two stored services.
        /// </summary>
        public void Initialize()
        {
           

           
        }
        #endregion

    }
}
