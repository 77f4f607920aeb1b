// Stands in for the control library FirstFloor.ModernUI, which the NuGet registry does not serve:
// its button, which is a plain WPF button with an optional icon geometry.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]
[assembly: XmlnsPrefix("http://firstfloorsoftware.com/ModernUI", "mui")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernButton : Button
    {
        public static readonly DependencyProperty IconDataProperty =
            DependencyProperty.Register(nameof(IconData), typeof(Geometry), typeof(ModernButton));

        public Geometry IconData
        {
            get => (Geometry)GetValue(IconDataProperty);
            set => SetValue(IconDataProperty, value);
        }
    }
}
