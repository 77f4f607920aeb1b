/*
 * A navigation-aware view model that stores a backend communicator and an event aggregator and
 * otherwise does no work: its Initialize, Validate and navigation callbacks are empty.
 */
using Prism.Events;
using Prism.Regions;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class OptionsViewModel : ValidatableBindableBaseVM<OptionsViewModel>, IOptionsViewModel, INavigationAware

    {
        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        public OptionsViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            // Initialize has an empty body, so construction only stores the two dependencies.
            Initialize();
        }

        public override void Validate(string propertyName = "")
        {

        }
        #region  private method 

        private void Initialize()
        {
        }



        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to its view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }


        #endregion




    }
}
