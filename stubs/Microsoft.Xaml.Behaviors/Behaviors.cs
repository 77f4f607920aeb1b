// Stands in for the behaviour library Microsoft.Xaml.Behaviors, which the NuGet registry does not
// serve. The views declare its namespace; the attached behaviours and triggers are the ones of the
// System.Windows.Interactivity stand-in, held under this library's names.
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>The attached properties that hold an element's behaviours and triggers.</summary>
    public static class Interaction
    {
        public static BehaviorCollection GetBehaviors(DependencyObject obj) => System.Windows.Interactivity.Interaction.GetBehaviors(obj);

        public static System.Windows.Interactivity.TriggerCollection GetTriggers(DependencyObject obj) => System.Windows.Interactivity.Interaction.GetTriggers(obj);
    }

    /// <summary>A trigger that listens to the event named by EventName.</summary>
    public class EventTrigger : System.Windows.Interactivity.EventTrigger
    {
    }
}
