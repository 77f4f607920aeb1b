/*
 * Chooses a card brand icon from the text box's text and publishes it as the attached CardIcon
 * property on that text box for bindings to read. On each text change the text is tested against
 * the brand patterns in list order. The first match's resource key is looked up in application
 * resources; no match sets the icon to null.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interactivity;
using Foundation.Annotations;

namespace Vpn.Client.Interface.Behavior
{
    public class CardNumberIconBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty CardIconProperty =
            DependencyProperty.RegisterAttached("CardIcon", typeof(ImageSource), typeof(CardNumberIconBehavior), new PropertyMetadata(default(ImageSource)));

        public static void SetCardIcon([NotNull] DependencyObject element, ImageSource value)
        {
            Check.NotNull(element, nameof(element));

            element.SetValue(CardIconProperty, value);
        }

        public static ImageSource GetCardIcon([NotNull] DependencyObject element)
        {
            Check.NotNull(element, nameof(element));

            return (ImageSource) element.GetValue(CardIconProperty);
        }

        /// <summary>
        /// Each pattern requires the whole text to be digits, with at least seven in every case.
        /// For example, "4111111" matches Visa but "411111" matches nothing, and any space prevents
        /// a match.
        /// </summary>
        private static readonly List<(string regex, string resourceKey)> Regexes = new List<(string regex, string resourceKey)>
        {
            (@"^(3[47][0-9]{5,})$", @"AmexIconGeometry"),
            (@"^(4[0-9]{6,})$", @"VisaIconGeometry"),
            (@"^(5[1-5][0-9]{5,})$", @"MasterCardIconGeometry"),
            (@"^(6(011|5[0-9]{2})[0-9]{3,})$", @"DiscoverIconGeometry"),
        };

        private static ImageSource GetIconFromType(string s)
        {
            foreach (var (regex, resourceKey) in Regexes)
            {
                var match = Regex.IsMatch(s, regex);

                if (match)
                {
                    // TryFindResource gives null for a missing key, and the cast gives null for a
                    // non-ImageSource resource, so the icon clears in both cases.
                    return Application.Current.TryFindResource(resourceKey) as ImageSource;
                }
            }

            return null;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.TextChanged += OnTextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.TextChanged -= OnTextChanged;
        }

        private void OnTextChanged(object d, TextChangedEventArgs e)
        {
            // The icon is recomputed from scratch on every change, so deleting digits below a
            // pattern's minimum removes it.
            SetCardIcon(AssociatedObject, GetIconFromType(AssociatedObject.Text));
        }
    }
}
