// Stands in for the navigation of Vpn.Client.Infrastructure in the maker's client layers, which
// is not available: navigation between views by name in the shell's regions, with a journal per
// region, and the regions that show one piece of content at a time.
using System.Linq;
using Foundation.Annotations;
using NLog;
using Prism.Regions;
using Vpn.Client.Core.Domain.Navigation;

namespace Vpn.Client.Infrastructure.Navigation
{
    /// <summary>The names of the shell's regions.</summary>
    public static class Regions
    {
        public const string Main = "ContentRegion";

        public const string Dialogs = "DialogRegion";

        public const string Notifications = "NotificationRegion";

        public static string NameOf(Region region)
        {
            switch (region)
            {
                case Region.Dialog:
                    return Dialogs;
                case Region.Notifications:
                    return Notifications;
                default:
                    return Main;
            }
        }
    }

    /// <summary>The navigation parameter keys that the alert view models (AlertViewModel, ActionAlertViewModel) read.</summary>
    public static class KnownNavigationParameters
    {
        public const string Message = "_message";

        public const string Placement = "_placement";

        public const string NotificationActionTitle = "_actionTitle";

        public const string NotificationActionCommand = "_action";
    }

    public interface INavigationService
    {
        /// <summary>Shows the view registered under <paramref name="viewName"/>; a null region is the main one.</summary>
        void Navigate(string regionName, string viewName, NavigationParameters parameters = null);

        /// <summary>Goes back in the region's journal; a null region is the main one.</summary>
        void GoBack(string regionName = null);
    }

    public interface IRegionService
    {
        /// <summary>Shows the view registered under <paramref name="viewName"/> as the region's only content.</summary>
        void PresentContent(Region region, string viewName, NavigationParameters parameters = null);

        /// <summary>Removes every view from the region.</summary>
        void Clear(Region region);
    }

    internal sealed class NavigationService : INavigationService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IRegionManager _regionManager;

        public NavigationService(IRegionManager regionManager)
        {
            _regionManager = Check.NotNull(regionManager, nameof(regionManager));
        }

        public void Navigate(string regionName, string viewName, NavigationParameters parameters = null)
        {
            Check.NotNull(viewName, nameof(viewName));
            regionName = regionName ?? Regions.Main;
            _regionManager.RequestNavigate(
                regionName,
                viewName,
                result =>
                {
                    if (result.Result == false)
                    {
                        Logger.Warn(result.Error, "Navigation to {0} in {1} did not complete", viewName, regionName);
                    }
                },
                parameters ?? new NavigationParameters());
        }

        public void GoBack(string regionName = null)
        {
            regionName = regionName ?? Regions.Main;
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
            {
                Logger.Warn("No region {0} to go back in", regionName);
                return;
            }

            var journal = _regionManager.Regions[regionName].NavigationService.Journal;
            if (journal.CanGoBack)
            {
                journal.GoBack();
            }
        }
    }
}

namespace Vpn.Client.Infrastructure.Regions
{
    using Vpn.Client.Infrastructure.Navigation;

    internal sealed class RegionService : IRegionService
    {
        private readonly IRegionManager _regionManager;

        public RegionService(IRegionManager regionManager)
        {
            _regionManager = Check.NotNull(regionManager, nameof(regionManager));
        }

        public void PresentContent(Region region, string viewName, NavigationParameters parameters = null)
        {
            Check.NotNull(viewName, nameof(viewName));
            Clear(region);
            _regionManager.RequestNavigate(Navigation.Regions.NameOf(region), viewName, parameters ?? new NavigationParameters());
        }

        public void Clear(Region region)
        {
            var name = Navigation.Regions.NameOf(region);
            if (!_regionManager.Regions.ContainsRegionWithName(name))
            {
                return;
            }

            var target = _regionManager.Regions[name];
            foreach (var view in target.Views.ToList())
            {
                target.Remove(view);
            }
        }
    }
}
