// Stands in for Prism (Prism.Regions.RegionManager), which the package registry does not serve.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Ioc;

namespace Prism.Regions
{
    /// <summary>
    /// Only Regions and three RequestNavigate overloads that take a string source are declared
    /// here, whereas Prism's IRegionManager also offers Uri overloads, AddToRegion,
    /// RegisterViewWithRegion and CreateRegionManager.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        void RequestNavigate(string regionName, string source);

        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);

        void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters);
    }

    /// <summary>
    /// Holds the regions of a window and navigates them. prism:RegionManager.RegionName on a
    /// ContentControl makes it a region of the region manager attached to it or to one of its
    /// ancestors; the region is created once that manager can be found (UpdateRegions, or the
    /// control's Loaded event).
    /// </summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager), new PropertyMetadata(null));

        private static readonly List<WeakReference> PendingHosts = new List<WeakReference>();

        private readonly IContainerProvider _container;
        private readonly RegionCollection _regions = new RegionCollection();

        public RegionManager(IContainerProvider container)
        {
            _container = container;
        }

        public IRegionCollection Regions => _regions;

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return (string)regionTarget.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            regionTarget.SetValue(RegionNameProperty, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        /// <summary>
        /// Creates the regions whose host can now find its region manager.
        /// </summary>
        public static void UpdateRegions()
        {
            List<DependencyObject> hosts;
            lock (PendingHosts)
            {
                PendingHosts.RemoveAll(w => !w.IsAlive);
                hosts = PendingHosts.Select(w => w.Target as DependencyObject).Where(h => h != null).ToList();
            }

            foreach (var host in hosts)
            {
                TryCreateRegion(host);
            }
        }

        public void RequestNavigate(string regionName, string source)
        {
            RequestNavigate(regionName, source, _ => { }, null);
        }

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            RequestNavigate(regionName, source, _ => { }, navigationParameters);
        }

        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            if (navigationCallback == null)
            {
                throw new ArgumentNullException(nameof(navigationCallback));
            }

            var uri = new Uri(source, UriKind.RelativeOrAbsolute);
            if (!_regions.ContainsRegionWithName(regionName))
            {
                UpdateRegions();
            }

            if (!_regions.ContainsRegionWithName(regionName))
            {
                navigationCallback(new NavigationResult(new KeyNotFoundException("The region manager does not contain the " + regionName + " region.")));
                return;
            }

            ((Region)_regions[regionName]).Navigate(uri, navigationParameters, navigationCallback, false);
        }

        private static void OnRegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || e.NewValue == null)
            {
                return;
            }

            lock (PendingHosts)
            {
                PendingHosts.Add(new WeakReference(d));
            }

            if (d is FrameworkElement element)
            {
                element.Loaded += (_, _) => TryCreateRegion(element);
            }

            TryCreateRegion(d);
        }

        private static void TryCreateRegion(DependencyObject host)
        {
            if (!(FindRegionManager(host) is RegionManager regionManager))
            {
                return;
            }

            lock (PendingHosts)
            {
                PendingHosts.RemoveAll(w => !w.IsAlive || ReferenceEquals(w.Target, host));
            }

            var name = GetRegionName(host);
            // In this stub only a ContentControl can host a region, whereas Prism also hosts
            // regions in an ItemsControl or a Selector through its region adapters.
            if (!(host is ContentControl contentControl))
            {
                throw new InvalidOperationException("The region " + name + " must be hosted by a ContentControl.");
            }

            if (regionManager._regions.ContainsRegionWithName(name) && ReferenceEquals(((Region)regionManager._regions[name]).Host, contentControl))
            {
                return;
            }

            regionManager._regions.Set(new Region(name, contentControl, regionManager._container));
        }

        private static IRegionManager FindRegionManager(DependencyObject element)
        {
            for (var current = element; current != null; current = Parent(current))
            {
                var regionManager = GetRegionManager(current);
                if (regionManager != null)
                {
                    return regionManager;
                }
            }

            return null;
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            var parent = LogicalTreeHelper.GetParent(element);
            if (parent == null && element is Visual)
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            return parent;
        }

        /// <summary>
        /// This collection offers only an indexer, a name check and Set, whereas Prism's region
        /// collection can also add, remove and enumerate regions.
        /// </summary>
        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    lock (_regions)
                    {
                        if (!_regions.TryGetValue(regionName, out var region))
                        {
                            throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");
                        }

                        return region;
                    }
                }
            }

            public bool ContainsRegionWithName(string regionName)
            {
                lock (_regions)
                {
                    return _regions.ContainsKey(regionName);
                }
            }

            /// <summary>
            /// Here a region with the same name replaces the old one, whereas Prism's
            /// RegionCollection.Add throws when that name is already registered.
            /// </summary>
            public void Set(IRegion region)
            {
                lock (_regions)
                {
                    _regions[region.Name] = region;
                }
            }
        }
    }
}
