// Stands in for the view-model base of Vpn.Client.Infrastructure in the maker's client layers,
// which is not available: property change notification, the event aggregator, initialization
// when the container creates it, and the navigation callbacks of the region it is shown in.
using System;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Unity;
using Vpn.Client.Infrastructure.Initialization;

namespace Vpn.Client.Infrastructure
{
    public abstract class ViewModelBase : BindableBase, IInitializable, IConfirmNavigationRequest
    {
        /// <summary>Set by the container when it creates the view model.</summary>
        [Dependency]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>The region the view model was last navigated to: navigation from it stays there.</summary>
        public string NavigationScope { get; protected set; }

        /// <summary>Called once by the container after the dependencies are set.</summary>
        public virtual void Initialize()
        {
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            NavigationScope = navigationContext?.NavigationService?.Region?.Name ?? NavigationScope;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>The view is kept and reused when the region navigates to it again.</summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>False keeps the view on screen and cancels the navigation away from it.</summary>
        public virtual bool ShouldContinueNavigation(NavigationContext navigationContext)
        {
            return true;
        }

        void IConfirmNavigationRequest.ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback)
        {
            continuationCallback(ShouldContinueNavigation(navigationContext));
        }
    }
}
