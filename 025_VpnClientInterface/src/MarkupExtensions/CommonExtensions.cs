/*
 * Extension helpers that search the WPF visual tree from a given element: one goes down to the
 * first descendant of a type, the other goes up to the nearest ancestor of a type. Neither one
 * tests the starting element itself, and both return null when nothing matches.
 */
using System.Windows;
using System.Windows.Media;
using Foundation.Annotations;

namespace Vpn.Client.Interface.MarkupExtensions
{
    public static class CommonExtensions
    {
        public static T FindDescendant<T>(this DependencyObject d) where T : DependencyObject
        {
            Check.NotNull(d, nameof(d));

            var count = VisualTreeHelper.GetChildrenCount(d);
            for (var i = 0; i < count; ++i)
            {
                var child = VisualTreeHelper.GetChild(d, i);
                // The search is depth-first. A child is tested first, then its whole subtree is
                // searched before the next sibling, so the first match in that order wins.
                var result = child as T ?? child.FindDescendant<T>();
                if (result != null)
                {
                    return result;
                }
            }

            return default;
        }
        
        public static T FindParent<T>(this DependencyObject d) where T : DependencyObject
        {
            Check.NotNull(d, nameof(d));

            var walker = VisualTreeHelper.GetParent(d);
            if (walker == null)
            {
                return default;
            }

            do
            {
                if (walker as FrameworkElement is T)
                {
                    return (T)walker;
                }

                walker = VisualTreeHelper.GetParent(walker);
            }
            while (walker != null);

            return default;
        }
    }
}
