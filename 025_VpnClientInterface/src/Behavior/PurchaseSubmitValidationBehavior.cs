using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using Vpn.Client.Interface.Extensions;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// This behavior is used on "submit" buttons to determine if there are any errors (such as text-boxes)
    /// within the bound UserControl.
    /// If there are errors, update the <see cref="HasErrorFieldsProperty"/> and do not invoke;
    /// otherwise update <see cref="HasErrorFieldsProperty"/> and invoke the bound command.
    /// </summary>
    public class PurchaseSubmitValidationBehavior : System.Windows.Interactivity.Behavior<Button>
    {
        /// <summary>
        /// Register memento <see cref="HasErrorFieldsProperty"/>
        /// </summary>
        public static readonly DependencyProperty HasErrorFieldsProperty = DependencyProperty.Register("HasErrorFields",
            typeof(bool), typeof(PurchaseSubmitValidationBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Register memento <see cref="SubmitCommandProperty"/>
        /// </summary>
        public static readonly DependencyProperty SubmitCommandProperty = DependencyProperty.Register("SubmitCommand",
            typeof(ICommand), typeof(PurchaseSubmitValidationBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Gets and sets if there are any error fields withing the associated user control.
        /// </summary>
        public bool HasErrorFields
        {
            get => (bool) GetValue(HasErrorFieldsProperty);
            set => SetValue(HasErrorFieldsProperty, value);
        }

        /// <summary>
        /// The command to be invoked when the associated button is clicked
        /// and no errors fields exist in the associated user control.
        /// </summary>
        public ICommand SubmitCommand
        {
            get => (ICommand) GetValue(SubmitCommandProperty);
            set => SetValue(SubmitCommandProperty, value);
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Click += OnAssociatedObjectClick;
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Click -= OnAssociatedObjectClick;
        }

        /// <summary>
        /// Determines if there are errors to be corrected before invoking <see cref="SubmitCommandProperty"/>.
        /// </summary>
        /// <returns>Returns true if no errors exist in associated user control; otherwise, false.</returns>
        private bool CheckErrorFields()
        {
            // The flag is cleared first, so a check that ends early never leaves an earlier error
            // showing.
            HasErrorFields = false;
            // The nearest UserControl above the button sets the scope that is checked; if none
            // exists, ancestor is null and the searches below get a null start.
            DependencyObject ancestor = AssociatedObject
                .GetSelfAndAncestors()
                .FirstOrDefault(a => a is UserControl);

            // Only visible text and combo boxes are validated, so hidden fields never block a
            // purchase.
            var textFields = ancestor.GetLogicalChildCollection<TextBox>()
                .Where(box => box.Visibility == Visibility.Visible)
                .Cast<FrameworkElement>();
            var comboFields = ancestor.GetLogicalChildCollection<ComboBox>()
                .Where(box => box.Visibility == Visibility.Visible)
                .Cast<FrameworkElement>();
            var controlsToCheck = textFields.Union(comboFields).ToList();

            foreach (FrameworkElement fieldToCheck in controlsToCheck)
            {
                if (fieldToCheck is TextBox)
                {
                    // Pushing the current text to the source runs binding validation even for
                    // fields the user never edited.
                    fieldToCheck.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                }
                else if (fieldToCheck is ComboBox)
                {
                    fieldToCheck.GetBindingExpression(Selector.SelectedItemProperty)?.UpdateSource();
                }
                if (System.Windows.Controls.Validation.GetHasError(fieldToCheck))
                {
                    // Validation stops at the first field in error, so later fields keep their
                    // earlier validation state.
                    break;
                }
            }

            // The error flag is taken from the whole list, so a field already marked in error from
            // before also counts.
            FrameworkElement firstError = controlsToCheck.FirstOrDefault(System.Windows.Controls.Validation.GetHasError);
            HasErrorFields = firstError != null;

            return !HasErrorFields;
        }

        /// <summary>
        /// Handles the <see cref="ButtonBase.Click"/> event from the associated button object.
        /// </summary>
        /// <param name="d">The control that sent the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> being passed.</param>
        private void OnAssociatedObjectClick(object d, RoutedEventArgs e)
        {
            if (CheckErrorFields())
            {
                // The command runs with a null parameter and only when no checked field has an
                // error; CanExecute is not consulted here.
                SubmitCommand?.Execute(null);
            }
        }
    }
}
