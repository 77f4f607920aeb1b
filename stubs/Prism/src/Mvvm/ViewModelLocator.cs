// Stands in for Prism (Prism.Mvvm.ViewModelLocator), which the package registry does not serve.
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// prism:ViewModelLocator.AutoWireViewModel="True" sets the view's DataContext to the view
    /// model that <see cref="ViewModelLocationProvider"/> finds for it.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool?)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
            {
                return;
            }

            if (e.NewValue is bool value && value)
            {
                ViewModelLocationProvider.AutoWireViewModelChanged(d, (view, viewModel) =>
                {
                    if (view is FrameworkElement element)
                    {
                        element.DataContext = viewModel;
                    }
                });
            }
        }

        /// <summary>
        /// Wires a view that the framework creates itself (shell, navigation target, dialog
        /// content) unless it already has a DataContext or sets AutoWireViewModel on its own.
        /// </summary>
        internal static void AutowireIfUnset(object view)
        {
            if (view is FrameworkElement element && element.DataContext == null && GetAutoWireViewModel(element) == null)
            {
                SetAutoWireViewModel(element, true);
            }
        }
    }
}
