/*
 * Supplies WPF tree-search helpers, Prism shortcuts for module registration, view navigation and
 * dialogs, a generic clamp, and the Prism events the client publishes for application and
 * main-window signals. The tree helpers generally try the logical tree before the visual tree. The
 * navigation helpers name the target view by the simple name of a type parameter and pass a
 * "Notes" parameter. The cached event types hold whatever is published while nobody is subscribed
 * and deliver it when Subscribe adds a subscriber, so a publish made before subscription is not
 * lost.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Modularity;
using Prism.Regions;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Foundation.Annotations;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.Dialogs;

namespace Vpn.Client.Interface.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Depth-first search of the visual tree below parent, returning the first T whose Name
        /// equals childName, or the first T at all when childName is null or empty; a null parent,
        /// or no match, gives null.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            T found = null;
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T typedChild = child as T;
                if (typedChild == null)
                {
                    // The search only descends into children that are not T, so a T whose name
                    // does not match is skipped along with its whole subtree.
                    found = child.FindChild<T>(childName);
                    if (found != null)
                    {
                        break;
                    }
                    continue;
                }
                if (!string.IsNullOrEmpty(childName))
                {
                    FrameworkElement element = child as FrameworkElement;
                    if (element == null || element.Name != childName)
                    {
                        continue;
                    }
                    found = typedChild;
                    break;
                }
                found = typedChild;
                break;
            }
            return found;
        }

        /// <summary>
        /// Collects every logical descendant of type T, excluding parent itself, parents listed
        /// before their children.
        /// </summary>
        public static ICollection<T> GetLogicalChildCollection<T>(this DependencyObject parent) where T : DependencyObject
        {
            List<T> list = new List<T>();
            parent.GetLogicalChildCollection(list);
            return list;
        }

        /// <summary>
        /// Testing starts at obj's visual parent, never obj itself, and null means the root was
        /// reached without a match.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            while (true)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(obj);
                if (parent == null)
                {
                    return null;
                }
                if (parent is T result)
                {
                    return result;
                }
                obj = parent;
            }
        }

        public static T FindLogicalParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            while (true)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(obj);
                if (parent == null)
                {
                    return null;
                }
                if (parent is T result)
                {
                    return result;
                }
                obj = parent;
            }
        }

        /// <summary>
        /// The visual fallback starts again from obj, not from where the logical walk ended.
        /// </summary>
        public static T FindParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            T parent = obj.FindLogicalParent<T>();
            if (parent == null)
            {
                parent = obj.FindVisualParent<T>();
            }
            return parent;
        }

        /// <summary>
        /// The element, then its parents up to the root: the logical parent where there is one,
        /// else the visual one.
        /// </summary>
        public static IEnumerable<DependencyObject> GetSelfAndAncestors(this DependencyObject obj)
        {
            // Each step prefers the logical parent, so the chain can switch trees at any element.
            // The Visual check keeps non-visual elements out of VisualTreeHelper.GetParent, so
            // such an element with no logical parent ends the sequence. The sequence is produced
            // lazily as it is enumerated.
            for (DependencyObject current = obj; current != null; current = LogicalTreeHelper.GetParent(current) ?? (current is Visual ? VisualTreeHelper.GetParent(current) : null))
            {
                yield return current;
            }
        }

        private static void GetLogicalChildCollection<T>(this DependencyObject d, ICollection<T> e) where T : DependencyObject
        {
            // Logical children need not be DependencyObjects (plain content such as strings can
            // appear), and those are skipped.
            foreach (object child in LogicalTreeHelper.GetChildren(d))
            {
                if (child is DependencyObject childObject)
                {
                    if (childObject is T item)
                    {
                        e.Add(item);
                    }
                    childObject.GetLogicalChildCollection(e);
                }
            }
        }
    }
    public static class ModuleCatalogExtensions
    {
        /// <summary>
        /// The module is registered under the type's simple name, which is also the name other
        /// modules put in their dependsOn lists; calling with no names passes an empty array.
        /// </summary>
        public static void AddModule<TModule>(this IModuleCatalog catalog, params string[] dependsOn)
        {
            Check.NotNull(catalog, "catalog");
            Type moduleType = typeof(TModule);
            ModuleInfo moduleInfo = new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName, dependsOn);
            catalog.AddModule(moduleInfo);
        }
    }
    public static class NavigationExtensions
    {
        /// <summary>
        /// The "Notes" key is always added, holding an empty string when the caller gives none.
        /// </summary>
        public static void NavigateTo<T>(this INavigationService navigationService, string notes = "")
        {
            Check.NotNull(navigationService, "navigationService");
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("Notes", notes);
            NavigateTo<T>(navigationService, navigationParameters);
        }

        public static void NavigateTo<T>(this INavigationService navigationService, NavigationParameters parameters)
        {
            Check.NotNull(navigationService, "navigationService");
            Check.NotNull(parameters, "parameters");
            // The view is looked up by the simple type name, so two view types with the same name
            // in different namespaces reach the same target in "ContentRegion".
            string name = typeof(T).Name;
            navigationService.Navigate("ContentRegion", name, parameters);
        }

        public static void Show<T>(this IDialogService dialogService, string notes = "") where T : UserControl
        {
            Check.NotNull(dialogService, "dialogService");
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("Notes", notes);
            dialogService.Show<T>(navigationParameters, null);
        }

        /// <summary>
        /// A null parameters object or a null stored value yields default(T); otherwise the value
        /// is cast, which throws InvalidCastException when the stored type differs, for example a
        /// boxed int read as long.
        /// </summary>
        public static T GetOrDefault<T>(this NavigationParameters parameters, string key)
        {
            object obj = parameters?[key];
            if (obj == null)
            {
                return default(T);
            }
            return (T)obj;
        }

        /// <summary>
        /// A stored null cannot be told apart from a missing value here: both return defaultValue.
        /// </summary>
        public static T GetOrDefault<T>(this NavigationParameters parameters, string key, T defaultValue)
        {
            object obj = parameters?[key];
            if (obj == null)
            {
                return defaultValue;
            }
            return (T)obj;
        }
    }
    public static class NumericExtensions
    {
        /// <summary>
        /// Example: 15.Clamp(0, 10) gives 10, -3 gives 0 and 5 gives 5. The lower bound is tested
        /// first, so with reversed bounds 5.Clamp(10, 0) returns 10.
        /// </summary>
        public static TValue Clamp<TValue>(this TValue value, TValue lowerBound, TValue upperBound) where TValue : struct, IComparable<TValue>
        {
            if (value.CompareTo(lowerBound) < 0)
            {
                return lowerBound;
            }
            if (value.CompareTo(upperBound) > 0)
            {
                return upperBound;
            }
            return value;
        }
    }
}

namespace Vpn.Client.Interface.Events
{
    public sealed class ApplicationExitEvent : PubSubEvent
    {
        public ApplicationExitEvent()
        {
        }
    }
    /// <summary>
    /// Counts publications made while there are no subscribers and replays them once a subscriber appears.
    /// </summary>
    public class CachedEvent : PubSubEvent
    {
        /// <summary>
        /// Only a count is kept, since this event has no payload to replay.
        /// </summary>
        private long m_CachedEvents;

        private bool HasSubscribers => base.Subscriptions.Count > 0;

        public override void Publish()
        {
            // The count is raised before the subscriber check, so with subscribers present a
            // single publish is delivered exactly once: the count goes to 1, the loop runs once
            // and the count resets.
            m_CachedEvents++;
            TryProceed();
        }

        private void TryProceed()
        {
            if (!HasSubscribers)
            {
                return;
            }
            // Example: three publishes with no subscribers leave the count at 3, and the first
            // Subscribe then raises the event three times.
            for (int i = 0; i < m_CachedEvents; i++)
            {
                base.Publish();
            }
            m_CachedEvents = 0L;
        }

        public override SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            // Subscribing before the flush is what lets the replay reach the new subscriber.
            SubscriptionToken result = base.Subscribe(action, threadOption, keepSubscriberReferenceAlive);
            TryProceed();
            return result;
        }

        public CachedEvent()
        {
        }
    }
    /// <summary>
    /// Keeps payloads published while there are no subscribers and replays each of them once a subscriber appears.
    /// </summary>
    public class CachedEvent<TValue> : PubSubEvent<TValue>
    {
        /// <summary>
        /// The list also serves as the lock object that both Publish and Subscribe take.
        /// </summary>
        private readonly List<TValue> m_CachedEvents;

        private bool HasSubscribers => base.Subscriptions.Count > 0;

        public override void Publish(TValue payload)
        {
            // Adding and flushing under one lock keeps the cache consistent with a Subscribe
            // running on another thread.
            lock (m_CachedEvents)
            {
                m_CachedEvents.Add(payload);
                TryProceed();
            }
        }

        public override SubscriptionToken Subscribe(Action<TValue> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TValue> filter)
        {
            lock (m_CachedEvents)
            {
                // Subscription and flush share the lock, so a concurrent Publish cannot slip a
                // payload in between them or flush it twice.
                SubscriptionToken result = base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
                TryProceed();
                return result;
            }
        }

        private void TryProceed()
        {
            if (!HasSubscribers)
            {
                return;
            }
            // Payloads go out in publish order, each to every current subscriber, with any
            // subscriber filter applied by the base class.
            foreach (TValue cachedEvent in m_CachedEvents)
            {
                base.Publish(cachedEvent);
            }
            // Clearing after the loop empties the cache once every held payload has been
            // delivered.
            m_CachedEvents.Clear();
        }

        public CachedEvent()
        {
            m_CachedEvents = new List<TValue>();
        }
    }
    /// <summary>
    /// Message text published before any subscriber exists is held and delivered later rather than
    /// dropped.
    /// </summary>
    public sealed class NotificationMessageEvent : CachedEvent<string>
    {
        public NotificationMessageEvent()
        {
        }
    }
    /// <summary>
    /// Unlike the cached events, a notification published with no subscriber is not kept.
    /// </summary>
    public sealed class SystemNotificationEvent : PubSubEvent<Notification>
    {
        public SystemNotificationEvent()
        {
        }
    }
}
namespace Vpn.Client.Interface.Events.MainWindow
{
    public sealed class HideMainWindowEvent : PubSubEvent
    {
        public HideMainWindowEvent()
        {
        }
    }
    public sealed class HideNotifyIconEvent : PubSubEvent
    {
        public HideNotifyIconEvent()
        {
        }
    }
    public sealed class MainWindowActivatedEvent : PubSubEvent
    {
        public MainWindowActivatedEvent()
        {
        }
    }
    public sealed class MainWindowClosedEvent : PubSubEvent
    {
        public MainWindowClosedEvent()
        {
        }
    }
    /// <summary>
    /// A publish made while nothing is subscribed is held until the first subscriber arrives.
    /// </summary>
    public sealed class MainWindowLoadedEvent : CachedEvent
    {
        public MainWindowLoadedEvent()
        {
        }
    }
    public sealed class MinimizeMainWindowEvent : PubSubEvent
    {
        public MinimizeMainWindowEvent()
        {
        }
    }
    /// <summary>
    /// Publishes made before any subscriber exists are counted and replayed to the first
    /// subscriber.
    /// </summary>
    public sealed class ShowAndActivateMainWindowEvent : CachedEvent
    {
        public ShowAndActivateMainWindowEvent()
        {
        }
    }
    public sealed class SwitchMainWindowVisibilityEvent : PubSubEvent
    {
        public SwitchMainWindowVisibilityEvent()
        {
        }
    }
}
