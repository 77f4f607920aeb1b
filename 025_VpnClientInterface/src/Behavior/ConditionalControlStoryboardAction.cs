using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Expression.Interactivity.Media;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// Defines a storyboard action installed on a
    /// <see cref="T:System.Windows.Media.Animation.BeginStoryboard"/> element or one its templates that invokes
    /// the same semantics as the extended <see cref="T:System.Windows.Media.Animation.BeginStoryboard"/> behavior,
    /// with the allowance of a data-bound condition.
    /// </summary>
    [CLSCompliant(false)]
    public sealed class ConditionalControlStoryboardAction : ControlStoryboardAction
    {
        /// <summary>
        /// The <see cref="P:Binding"/> dependency property's name.
        /// </summary>
        public static readonly DependencyProperty BindingProperty =
            DependencyProperty.Register(
                nameof(Binding),
                typeof(object),
                typeof(ConditionalControlStoryboardAction));

        /// <summary>
        /// The <see cref="P:Value"/> dependency property's name.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                nameof(Value),
                typeof(object),
                typeof(ConditionalControlStoryboardAction));

        /// <summary>
        /// The <see cref="P:Comparison"/> dependency property's name.
        /// </summary>
        public static readonly DependencyProperty ComparisonProperty =
            DependencyProperty.Register(
                nameof(Comparison),
                typeof(ComparisonConditionType),
                typeof(ConditionalControlStoryboardAction));

        /// <summary>
        /// Gets or sets a binding for a condition.
        /// </summary>
        public object Binding
        {
            get => GetValue(BindingProperty);
            set => SetValue(BindingProperty, value);
        }

        /// <summary>
        /// Gets or sets a value to compare the value of <see cref="P:Binding"/> with.
        /// </summary>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Gets or sets the type of the comparison to be made with <see cref="P:Binding"/> and <see cref="P:Value"/>.
        /// </summary>
        public ComparisonConditionType Comparison
        {
            get => (ComparisonConditionType) GetValue(ComparisonProperty);
            set => SetValue(ComparisonProperty, value);
        }

        /// <summary>
        /// This method handles the invoking of the action.
        /// </summary>
        /// <param name="parameter">The parameter to the action. If the action does not require a parameter, the
        /// parameter may be set to null.</param>
        protected override void Invoke(object parameter)
        {
            if (ShouldBegin())
            {
                base.Invoke(parameter);
            }
        }

        /// <summary>
        /// Determines if the action should invoke the storyboard.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the binding and value evaluate with a truthful condition; otherwise, <c>false</c>.
        /// </returns>
        private bool ShouldBegin()
        {
            // Without an attached element the storyboard never begins, whatever the condition.
            if (AssociatedObject == null)
            {
                return false;
            }

            // When Binding is null no conversion happens, so Equal holds only if Value is null as
            // well.
            if (Binding != null)
            {
                Type type = Binding.GetType();
                if (Value != null)
                {
                    // Value is converted to the runtime type of Binding so Equals compares like
                    // types; for example a bound int 3 and a XAML string "3" only compare equal
                    // after this step. The converted result is written back into Value, so later
                    // calls find it already converted.
                    Value = ToCorrectType(GetTypeConverter(type), Value);
                }
            }

            switch (Comparison)
            {
                case ComparisonConditionType.Equal:
                    return Equals(Binding, Value);
                case ComparisonConditionType.NotEqual:
                    return !Equals(Binding, Value);
                default:
                    // Comparison values other than Equal and NotEqual throw here when the action
                    // fires.
                    throw new NotImplementedException("Comparison Type not implemented.");
            }
        }

        /// <summary>
        /// Converts the value with the passed in converter.
        /// </summary>
        /// <param name="converter">The converter to use.</param>
        /// <param name="value">The value to use the converter on.</param>
        /// <returns>The converted value.</returns>
        private static object ToCorrectType(TypeConverter converter, object value)
        {
            object convertedValue = value;

            // A value the converter cannot read from its type is left as it is, so the comparison
            // then uses the unconverted object.
            if (converter != null && value != null && converter.CanConvertFrom(value.GetType()))
            {
                // The invariant culture keeps parsing of markup strings such as "1.5" independent
                // of the user's locale.
                convertedValue = converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            return convertedValue;
        }
        
        /// <summary>
        /// Gets a type converter from a type.
        /// </summary>
        /// <param name="type">The type to get a converter for.</param>
        /// <returns>The converter for the type.</returns>
        private static TypeConverter GetTypeConverter(Type type)
        {
            return TypeDescriptor.GetConverter(type);
        }
    }
}
