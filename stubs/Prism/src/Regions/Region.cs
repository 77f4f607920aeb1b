// Stands in for Prism (Prism.Regions.IRegion, the content-control region and its journal), which the package registry does not serve.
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

        IEnumerable<object> Views { get; }

        IEnumerable<object> ActiveViews { get; }

        IRegionNavigationService NavigationService { get; }

        void Remove(object view);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    /// <summary>
    /// A region hosted by a ContentControl: it keeps the views navigated to, and the active one is
    /// the control's content.
    /// </summary>
    internal sealed class Region : IRegion, IRegionNavigationService
    {
        /// <summary>
        /// Prism also adapts ItemsControl and Selector hosts, where several views can be active;
        /// this stub only takes a ContentControl, so ActiveViews holds at most one view.
        /// </summary>
        private readonly ContentControl _host;
        private readonly IContainerProvider _container;
        private readonly List<object> _views = new List<object>();
        private readonly Journal _journal;

        public Region(string name, ContentControl host, IContainerProvider container)
        {
            Name = name;
            _host = host;
            _container = container;
            _journal = new Journal(this);
        }

        public string Name { get; }

        public ContentControl Host => _host;

        public IEnumerable<object> Views => _views.ToList();

        public IEnumerable<object> ActiveViews => _host.Content == null ? Enumerable.Empty<object>() : new[] { _host.Content };

        public IRegionNavigationService NavigationService => this;

        IRegion IRegionNavigationService.Region => this;

        IRegionNavigationJournal IRegionNavigationService.Journal => _journal;

        public void Remove(object view)
        {
            // Prism's Remove throws ArgumentException for a view the region does not hold; here
            // List.Remove just returns false and the call goes on.
            _views.Remove(view);
            if (ReferenceEquals(_host.Content, view))
            {
                _host.Content = null;
            }
        }

        /// <summary>
        /// Asks the active view (and its view model) whether it may be left, tells it it is left,
        /// reuses a view of the target's name that accepts the navigation or resolves a new one
        /// registered under that name, shows it and tells it it is navigated to. The callback
        /// gets the outcome; a navigation that is not from the journal is recorded in it.
        /// </summary>
        public void Navigate(Uri uri, NavigationParameters parameters, Action<NavigationResult> callback, bool fromJournal)
        {
            var context = new NavigationContext(this, uri, parameters);
            try
            {
                var confirmers = ActiveViews.SelectMany(ViewAndViewModel).OfType<IConfirmNavigationRequest>().ToList();
                Confirm(confirmers, 0, context, proceed =>
                {
                    if (proceed)
                    {
                        Execute(context, callback, fromJournal);
                    }
                    else
                    {
                        callback(new NavigationResult(false));
                    }
                });
            }
            catch (Exception e)
            {
                callback(new NavigationResult(e));
            }
        }

        private static void Confirm(IList<IConfirmNavigationRequest> confirmers, int index, NavigationContext context, Action<bool> done)
        {
            if (index == confirmers.Count)
            {
                done(true);
                return;
            }

            confirmers[index].ConfirmNavigationRequest(context, proceed =>
            {
                if (proceed)
                {
                    Confirm(confirmers, index + 1, context, done);
                }
                else
                {
                    done(false);
                }
            });
        }

        private void Execute(NavigationContext context, Action<NavigationResult> callback, bool fromJournal)
        {
            try
            {
                foreach (var active in ActiveViews.ToList())
                {
                    ForEachAware(active, aware => aware.OnNavigatedFrom(context));
                }

                var target = TargetName(context.Uri);
                var view = _views.FirstOrDefault(v => IsMatch(v, target) && AcceptsNavigation(v, context));
                if (view == null)
                {
                    view = _container.Resolve(typeof(object), target);
                    ViewModelLocator.AutowireIfUnset(view);
                    _views.Add(view);
                }

                // Prism later removes a deactivated view whose IRegionMemberLifetime.KeepAlive is
                // false; this stub has no such check, so each view stays in _views until Remove.
                _host.Content = view;
                if (!fromJournal)
                {
                    _journal.Record(context);
                }

                ForEachAware(view, aware => aware.OnNavigatedTo(context));
                callback(new NavigationResult(true));
            }
            catch (Exception e)
            {
                callback(new NavigationResult(e));
            }
        }

        private static string TargetName(Uri uri)
        {
            var source = uri.OriginalString;
            var query = source.IndexOf('?');
            // The query is only cut off to get the view name; Prism also parses it into
            // NavigationContext.Parameters, which this stub never does.
            return query < 0 ? source : source.Substring(0, query);
        }

        private static bool IsMatch(object view, string target)
        {
            var type = view.GetType();
            return type.Name == target || type.FullName == target;
        }

        private static bool AcceptsNavigation(object view, NavigationContext context)
        {
            return ViewAndViewModel(view).OfType<INavigationAware>().All(aware => aware.IsNavigationTarget(context));
        }

        private static void ForEachAware(object view, Action<INavigationAware> action)
        {
            foreach (var aware in ViewAndViewModel(view).OfType<INavigationAware>().ToList())
            {
                action(aware);
            }
        }

        private static IEnumerable<object> ViewAndViewModel(object view)
        {
            yield return view;
            if (view is FrameworkElement element && element.DataContext != null && !ReferenceEquals(element.DataContext, view))
            {
                yield return element.DataContext;
            }
        }

        /// <summary>
        /// The back stack of the region: GoBack navigates to the previous entry again and, once
        /// that navigation has succeeded, drops it from the stack.
        /// </summary>
        private sealed class Journal : IRegionNavigationJournal
        {
            private readonly Region _region;
            /// <summary>
            /// Prism's journal also keeps a forward stack with GoForward and CanGoForward; this
            /// stub has only the back stack.
            /// </summary>
            private readonly Stack<NavigationContext> _back = new Stack<NavigationContext>();
            private NavigationContext _current;

            public Journal(Region region)
            {
                _region = region;
            }

            public bool CanGoBack => _back.Count > 0;

            public void GoBack()
            {
                if (!CanGoBack)
                {
                    return;
                }

                var previous = _back.Peek();
                _region.Navigate(previous.Uri, previous.Parameters, result =>
                {
                    if (result.Result == true)
                    {
                        _back.Pop();
                        _current = previous;
                    }
                }, true);
            }

            public void Record(NavigationContext context)
            {
                if (_current != null)
                {
                    _back.Push(_current);
                }

                _current = context;
            }
        }
    }
}
