using System.Windows;
using System.Windows.Controls;
using Foundation.Annotations;

namespace Vpn.Client.Interface.Behavior
{
    /// <summary>
    /// This class exposes attached properties that can be used with the <see cref="T:System.Windows.Controls.PasswordBox"/>.
    /// </summary>
    public static class PasswordBoxBehavior
    {
        /// <summary>
        /// The password to be shown in the control.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxBehavior),
                new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        /// <summary>
        /// The boolean value to determine if a password change required.
        /// </summary>
        public static readonly DependencyProperty IsEnabled = 
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(PasswordBoxBehavior),
            new PropertyMetadata(false, OnIsEnabledPropertyChanged));

        /// <summary>
        /// Private flag marking that a change comes from the box itself, so the property callback
        /// does not write the same text back into the box.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxBehavior));

        /// <summary>
        /// Sets the IsEnabled property for the provided element.
        /// </summary>
        /// <param name="dp">The element to set the IsEnabled property of.</param>
        /// <param name="value">The value for the IsEnabled property.</param>
        public static void SetIsEnabled([NotNull] DependencyObject dp, bool value)
        {
            Check.NotNull(dp, nameof(dp));
            dp.SetValue(IsEnabled, value);
        }

        /// <summary>
        /// Gets the IsEnabled property for the provided dependency element.
        /// </summary>
        /// <param name="dp">The element to get the property value.</param>
        /// <returns>The value of the IsEnabled property for the provided object.</returns>
        public static bool GetIsEnabled([NotNull] DependencyObject dp)
        {
            Check.NotNull(dp, nameof(dp));
            return (bool) dp.GetValue(IsEnabled);
        }

        /// <summary>
        /// Gets the Password property for the provided dependency element.
        /// </summary>
        /// <param name="dp">The element to get the property value.</param>
        /// <returns>The value of the Password property for the provided object.</returns>
        [CanBeNull]
        public static string GetPassword([NotNull] DependencyObject dp)
        {
            Check.NotNull(dp, nameof(dp));
            return (string) dp.GetValue(PasswordProperty);
        }


        /// <summary>
        /// Sets the Password property for the associated element.
        /// </summary>
        /// <param name="dp">The element to set the Password property of.</param>
        /// <param name="value">The value for the Password property.</param>
        public static void SetPassword([NotNull] DependencyObject dp, [CanBeNull] string value)
        {
            Check.NotNull(dp, nameof(dp));
            dp.SetValue(PasswordProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether the password box is updating.
        /// </summary>
        /// <param name="d">The dependency object to get the value of.</param>
        /// <returns>True if updating, False if not.</returns>
        private static bool GetIsUpdating([NotNull] DependencyObject d)
        {
            return (bool) d.GetValue(IsUpdatingProperty);
        }

        /// <summary>
        /// Sets a value indicating whether the password box is currently being updated.
        /// </summary>
        /// <param name="d">The instance to set the property on.</param>
        /// <param name="e">The value to set.</param>
        private static void SetIsUpdating([NotNull] DependencyObject d, bool e)
        {
            d.SetValue(IsUpdatingProperty, e);
        }

        /// <summary>
        /// Called whenever the password property has been changed. If the box not being updated,
        /// the password is change based on the new value.
        /// </summary>
        /// <param name="d">The dependency object that is changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnPasswordPropertyChanged([NotNull] DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PasswordBox passwordBox)
            {
                // The handler is removed and then added again, which also attaches it on the first
                // Password change, even if IsEnabled was never set; unsubscribing first keeps it
                // from being added twice.
                passwordBox.PasswordChanged -= PasswordChanged;
                if (!GetIsUpdating(passwordBox))
                {
                    // Setting Password raises PasswordChanged, which is why the handler is
                    // detached around this assignment.
                    passwordBox.Password = (string) e.NewValue;
                }
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        /// <summary>
        /// Handles the password box property changed.
        /// </summary>
        /// <param name="d">The dependency object that is changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnIsEnabledPropertyChanged([NotNull] DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is PasswordBox passwordBox))
            {
                return;
            }

            var oldEnabled = (bool) e.OldValue;
            var newEnabled = (bool) e.NewValue;
            // Old and new values are handled separately, so toggling IsEnabled never leaves two
            // subscriptions on the box.
            if (oldEnabled)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }

            if (newEnabled)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        /// <summary>
        /// Updates the password box password when changed.
        /// </summary>
        /// <param name="d">The dependency object that is changed.</param>
        /// <param name="e">The event arguments.</param>
        private static void PasswordChanged(object d, RoutedEventArgs e)
        {
            if (d is PasswordBox passwordBox)
            {
                // The flag wraps the property write so OnPasswordPropertyChanged skips writing the
                // text back; this would otherwise reset the caret as the user types.
                SetIsUpdating(passwordBox, true);
                SetPassword(passwordBox, passwordBox.Password);
                SetIsUpdating(passwordBox, false);
            }
        }
    }
}
