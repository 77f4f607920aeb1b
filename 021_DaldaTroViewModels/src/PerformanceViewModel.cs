using DaldaTro.Interfaces.ViewModels;
using DaldaTro.ViewModels.Base;
using Prism.Regions;
using System.Linq;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// The PerformanceViewModel class for ViewModel for the Performance Tab
    /// </summary>
    public class PerformanceViewModel : ValidatableBindableBaseVM<PerformanceViewModel>, IPerformanceViewModel, INavigationAware
    {
        #region Private Variables

        private int _selectedTabIndex;
        #endregion

        #region Public Properties

        /// <summary>
        /// Constructor of the PerformanceViewModel class
        /// </summary>
        public PerformanceViewModel()
        {

        }

        /// <summary>
        /// Sets _selectedTabIndex variable
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }

            set
            {
                SetProperty(ref _selectedTabIndex, value);
            }
        }

        #endregion

        #region Overridden functions

        /// <summary>
        /// Validate property value of the current ViewModel
        /// </summary>
        public override void Validate(string propertyName = "")
        {
            //This method is implemented from ValidatableBindableBase
        }

        #endregion

        #region INavigationAware

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            NavigationParameters parameters = navigationContext.Parameters;
            if (parameters.Any())
            {
                // Only the first navigation parameter is examined, and only when its value is a
                // string.
                var getPar = parameters.FirstOrDefault().Value as string;

                if (getPar != null && getPar == "ScanHistory")
                {
                    // The "ScanHistory" parameter opens the scan history tab at index 1; any other
                    // parameter, or none, leaves the current tab selected.
                    SelectedTabIndex = 1;

                }
            }
        }
        #endregion
    }
}
