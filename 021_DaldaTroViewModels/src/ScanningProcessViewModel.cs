/*
 * Holds a scan progress percentage for binding, and updates it through a handler with the
 * signature of a ProgressChanged event callback. The constructor stores the backend and event
 * services and calls Initialize. The navigation callbacks change no state, and IsNavigationTarget
 * lets Prism reuse the instance. CurrentProgress can be changed only from inside the class, by
 * ProgressChanged.
 */
using Prism.Events;
using Prism.Regions;
using System.ComponentModel;
using System.Windows.Input;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class ScanningProcessViewModel : ValidatableBindableBaseVM<ScanningProcessViewModel>, IScanningProcessViewModel, INavigationAware
    {
        #region Constructor

        public ScanningProcessViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            Initialize();
        }
        #endregion

        #region Properties
        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        #endregion

        #region Methods
        public override void Validate(string propertyName = "")
        {

        }

        private void Initialize()
        {
           
        }


        #region INavigationAware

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

        #endregion

        #region Other Properties
        public ICommand instigateWorkCommand { get; private set; }
        /// <summary>
        /// A read-only alias that returns whatever instigateWorkCommand holds, so both names give
        /// the same command.
        /// </summary>
        public ICommand InstigateWorkCommand => instigateWorkCommand;

        private int currentProgress;
        public int CurrentProgress
        {
            get => currentProgress;
            private set
            {
                // Only a real change raises PropertyChanged; for example, two reports of 40 in a
                // row notify once. The value is stored as given, with no range check.
                if (currentProgress != value)
                {
                    currentProgress = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentProgress)));
                }
            }
        }

      
        #endregion

        #region Methods


        private void DoWork(object sender, DoWorkEventArgs e)
        {
            
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage is copied unchanged through the private setter, so the change
            // test above decides whether bindings are notified.
            CurrentProgress = e.ProgressPercentage;
        }
        #endregion
    }
}
