/*
 * Serves as the view model of the loading view shown while a report is being saved: it has no
 * state or commands, its navigation callbacks and Validate are empty, and IsNavigationTarget
 * answers true for every context.
 */
using Prism.Regions;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class DownloadingLoaderViewModel : ValidatableBindableBaseVM<DownloadingLoaderViewModel>, IUCDownloadingLoader
    {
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

        public override void Validate(string propertyName = "")
        {
           
        }
    }
}
