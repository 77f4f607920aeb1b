/*
 * A WPF Freezable that carries tracking details for a UI interaction: action, notes, placement,
 * product SKU and a free-form parameter. Its dependency properties let XAML set or bind these
 * values. A view can pass an instance as a command parameter, as the confirmation dialog commands
 * expect. Code can also build one directly, as PromotionViewModelBase does before it calls
 * TrackUIClickEvent. CreateUIClickEvent copies the fields into an IUIClickEvent data contract.
 */
using Foundation.Common.Data;
using System.Windows;

namespace Vpn.Client.Interface.Tracking
{
    public sealed class UIEventDescription : Freezable
    {
        public static readonly DependencyProperty ActionProperty;
        public static readonly DependencyProperty NotesProperty;
        public static readonly DependencyProperty PlacementProperty;
        public static readonly DependencyProperty ProductSkuProperty;
        public static readonly DependencyProperty ParameterProperty;

        public string? Action
        {
            get => (string?)GetValue(ActionProperty);
            set => SetValue(ActionProperty, value);
        }

        public string? Notes
        {
            get => (string?)GetValue(NotesProperty);
            set => SetValue(NotesProperty, value);
        }

        public string? Placement
        {
            get => (string?)GetValue(PlacementProperty);
            set => SetValue(PlacementProperty, value);
        }

        public string? ProductSku
        {
            get => (string?)GetValue(ProductSkuProperty);
            set => SetValue(ProductSkuProperty, value);
        }

        public object? Parameter
        {
            get => (object?)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        /// <summary>
        /// The properties are registered without metadata, so each one defaults to null until it is
        /// set.
        /// </summary>
        static UIEventDescription()
        {
            ActionProperty = DependencyProperty.Register(nameof(Action), typeof(string), typeof(UIEventDescription));
            NotesProperty = DependencyProperty.Register(nameof(Notes), typeof(string), typeof(UIEventDescription));
            PlacementProperty = DependencyProperty.Register(nameof(Placement), typeof(string), typeof(UIEventDescription));
            ProductSkuProperty = DependencyProperty.Register(nameof(ProductSku), typeof(string), typeof(UIEventDescription));
            ParameterProperty = DependencyProperty.Register(nameof(Parameter), typeof(object), typeof(UIEventDescription));
        }

        /// <summary>
        /// Only the four string fields are copied into the new contract. Parameter stays on the
        /// description and is not part of the click event.
        /// </summary>
        public IUIClickEvent CreateUIClickEvent()
        {
            var interactionEvent = DataContract.Create<IUIClickEvent>();
            interactionEvent.Action = Action;
            interactionEvent.Notes = Notes;
            interactionEvent.Placement = Placement;
            interactionEvent.ProductSku = ProductSku;
            return interactionEvent;
        }

        /// <summary>
        /// Freezable requires this factory for cloning. It returns an empty instance, and the
        /// Freezable clone machinery then copies the property values onto it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new UIEventDescription();
        }
    }
}
