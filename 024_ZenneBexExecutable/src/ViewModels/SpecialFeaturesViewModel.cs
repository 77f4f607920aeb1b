/*
 * Special features screen whose only behaviour is recording a view event each time it is navigated
 * to.
 */
using Prism.Regions;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class SpecialFeaturesViewModel : SelnerexViewModelBase
    {
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            TrackUIViewEvent("special_features");
        }
    }
}
