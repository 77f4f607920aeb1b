// Stands in for Prism (Prism.Regions navigation types), which the package registry does not serve.
using System;
using Prism.Common;

namespace Prism.Regions
{
    public class NavigationParameters : ParametersBase
    {
    }

    /// <summary>
    /// Implemented by a view or its view model to take part in region navigation.
    /// </summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    /// <summary>
    /// Implemented by a view or its view model that may keep the region on it: navigation away
    /// goes on only when it calls the continuation with true.
    /// </summary>
    public interface IConfirmNavigationRequest : INavigationAware
    {
        void ConfirmNavigationRequest(NavigationContext navigationContext, Action<bool> continuationCallback);
    }

    public interface IRegionNavigationService
    {
        IRegion Region { get; }

        IRegionNavigationJournal Journal { get; }
    }

    /// <summary>
    /// The navigations of one region, so that it can go back to the previous view.
    /// </summary>
    public interface IRegionNavigationJournal
    {
        bool CanGoBack { get; }

        void GoBack();
    }

    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri, NavigationParameters parameters)
        {
            NavigationService = navigationService;
            Uri = uri;
            Parameters = parameters ?? new NavigationParameters();
        }

        public IRegionNavigationService NavigationService { get; }

        public Uri Uri { get; }

        public NavigationParameters Parameters { get; }
    }

    /// <summary>
    /// Handed to the navigation callback: Result is true when the view was shown, false with
    /// Error set when navigation failed.
    /// </summary>
    public class NavigationResult
    {
        public NavigationResult(bool? result)
        {
            Result = result;
        }

        public NavigationResult(Exception error)
        {
            Error = error;
            Result = false;
        }

        public bool? Result { get; }

        public Exception Error { get; }
    }
}
