/*
 * Randomizes the order of a panel's children once the panel has loaded. It copies them into a
 * shuffled list, clears the panel, and adds them back in the new order. The Loaded handler is
 * subscribed on attach and removed on detach.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Foundation.Common.Extensions;

namespace Vpn.Client.Interface.Behavior;

public class ShufflePanelBehavior : Behavior<Panel>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        this.AssociatedObject.Loaded += this.OnLoaded;
    }

    private void OnLoaded(object d, RoutedEventArgs e)
    {
        // The children are copied into a list first so they still exist after Clear empties the
        // collection.
        var children = this.AssociatedObject.Children.OfType<UIElement>().ToList().Shuffle();
        this.AssociatedObject.Children.Clear();
        foreach (var child in children)
        {
            this.AssociatedObject.Children.Add(child);
        }
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        this.AssociatedObject.Loaded -= this.OnLoaded;
    }
}
