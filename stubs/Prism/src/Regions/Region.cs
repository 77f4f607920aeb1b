// Stands in for Prism (Prism.Regions.IRegion and the content-control region), which the package registry does not serve.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }

        IEnumerable<object> ActiveViews { get; }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    /// <summary>
    /// A region hosted by a ContentControl: it keeps the views navigated to, and the active one is
    /// the control's content.
    /// </summary>
    internal sealed class Region : IRegion
    {
        private readonly ContentControl _host;
        private readonly List<object> _views = new List<object>();

        public Region(string name, ContentControl host)
        {
            Name = name;
            _host = host;
        }

        public string Name { get; }

        public ContentControl Host => _host;

        public IEnumerable<object> ActiveViews => _host.Content == null ? Enumerable.Empty<object>() : new[] { _host.Content };

        /// <summary>
        /// Tells the active view it is left, reuses a view of the target's name that accepts the
        /// navigation or resolves a new one registered under that name, shows it and tells it it
        /// is navigated to. The callback gets the outcome.
        /// </summary>
        public void Navigate(IContainerProvider container, NavigationContext context, Action<NavigationResult> callback)
        {
            try
            {
                foreach (var active in ActiveViews.ToList())
                {
                    ForViewAndViewModel(active, aware => aware.OnNavigatedFrom(context));
                }

                var target = TargetName(context.Uri);
                var view = _views.FirstOrDefault(v => IsMatch(v, target) && AcceptsNavigation(v, context));
                if (view == null)
                {
                    view = container.Resolve(typeof(object), target);
                    ViewModelLocator.AutowireIfUnset(view);
                    _views.Add(view);
                }

                _host.Content = view;
                ForViewAndViewModel(view, aware => aware.OnNavigatedTo(context));
                callback(new NavigationResult(context, true));
            }
            catch (Exception e)
            {
                callback(new NavigationResult(context, e));
            }
        }

        private static string TargetName(Uri uri)
        {
            var source = uri.OriginalString;
            var query = source.IndexOf('?');
            return query < 0 ? source : source.Substring(0, query);
        }

        private static bool IsMatch(object view, string target)
        {
            var type = view.GetType();
            return type.Name == target || type.FullName == target;
        }

        private static bool AcceptsNavigation(object view, NavigationContext context)
        {
            var accepts = true;
            ForViewAndViewModel(view, aware => accepts = accepts && aware.IsNavigationTarget(context));
            return accepts;
        }

        private static void ForViewAndViewModel(object view, Action<INavigationAware> action)
        {
            if (view is INavigationAware viewAware)
            {
                action(viewAware);
            }

            if (view is FrameworkElement element && element.DataContext is INavigationAware viewModelAware && !ReferenceEquals(viewModelAware, view))
            {
                action(viewModelAware);
            }
        }
    }
}
