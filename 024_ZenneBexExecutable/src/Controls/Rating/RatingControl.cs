/*
 * Shows a row of RatingItem buttons whose count follows Maximum and whose filled prefix follows
 * Rating. Changing Maximum adds or removes items at the end and hooks or unhooks their handlers.
 * Hovering previews a prefix, and a click plays a staggered animation before it writes Rating.
 * IsReadonly blocks hover, click and mouse-leave handling, but not the repaints that follow Rating
 * changes or Loaded. The _isAnimating flag, shared by the click path and ShowRating, keeps
 * repaints from cutting into a running animation.
 */
using zXirxr2EBHsb2QfSMm;
using oQXNbdnJsfaWsEUWE6;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZenneBex.Executable.Controls.Rating
{
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(RatingItem))]
    public class RatingControl : ItemsControl
    {
        static RatingControl()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
            // Rating defaults to 0, which ShowRating turns into index -1, so no item starts
            // selected.
            RatingProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x1B6E),
                typeof(int),
                typeof(RatingControl),
                new PropertyMetadata(0, OnRatingChanged)
            );
            // Maximum defaults to 0, so the control has no items until Maximum is set to a
            // different value and OnMaximumChanged resizes Items.
            MaximumProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5FD8),
                typeof(int),
                typeof(RatingControl),
                new PropertyMetadata(0, OnMaximumChanged)
            );
            IsReadonlyProperty = DependencyProperty.Register(
                vL4iSbXrnKa9u9iMKX.WvlHoVup1d(0x5FEA),
                typeof(bool),
                typeof(RatingControl),
                new PropertyMetadata(false)
            );
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RatingControl), new FrameworkPropertyMetadata(typeof(RatingControl)));
        }

        public RatingControl()
        {
            M79oLcBwcEvupe3TNS.NLLLPPLJMMAIJOFGICAIPOEPLAGIECJIOIHJ();
        }

        public static readonly DependencyProperty RatingProperty;

        public static readonly DependencyProperty MaximumProperty;

        public static readonly DependencyProperty IsReadonlyProperty;

        public int Maximum
        {
            get
            {
                return (int)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        public int Rating
        {
            get
            {
                return (int)GetValue(RatingProperty);
            }
            set
            {
                SetValue(RatingProperty, value);
            }
        }

        public bool IsReadonly
        {
            get
            {
                return (bool)GetValue(IsReadonlyProperty);
            }
            set
            {
                SetValue(IsReadonlyProperty, value);
            }
        }

        private static void OnRatingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RatingControl)d).ShowRating();
        }

        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RatingControl)d).UpdateItemCount();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Loaded += HandleLoaded;
            MouseLeave += HandleMouseLeave;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RatingItem();
        }

        /// <summary>
        /// RatingItem instances added by AddItem act as their own containers, so Items holds the
        /// RatingItem objects directly. The casts in ShowHovered, ShowSelected and RemoveItemAt
        /// rely on this.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RatingItem;
        }

        private void HandleLoaded(object d, RoutedEventArgs e)
        {
            ShowRating();
        }

        private void HandleMouseLeave(object d, MouseEventArgs e)
        {
            if (!IsReadonly)
            {
                ShowRating();
            }
        }

        private void UpdateItemCount()
        {
            // n is computed once, before the loop changes Items.Count, and its sign chooses add or
            // remove for all |n| passes. Example: with Count 2 and Maximum 5, n = 3, giving three
            // adds. Changing Maximum from 5 to 1 gives n = -4, which removes the last item four
            // times.
            for (int n = Maximum - Items.Count, i = 1; i <= Math.Abs(n); i++)
            {
                if (n > 0)
                {
                    AddItem();
                }
                else
                {
                    RemoveItemAt(Items.Count - 1);
                }
            }
        }

        private void AddItem()
        {
            RatingItem ratingItem = new RatingItem();
            // Handlers are hooked before the item enters Items. RemoveItemAt unhooks them, so a
            // removed item stops calling back into this control.
            AttachItem(ratingItem);
            Items.Add(ratingItem);
        }

        private void RemoveItemAt(int index)
        {
            RatingItem ratingItem = (RatingItem)Items.GetItemAt(index);
            DetachItem(ratingItem);
            Items.Remove(ratingItem);
        }

        private void AttachItem(RatingItem item)
        {
            item.Click += HandleItemClick;
            item.MouseEnter += HandleItemMouseEnter;
        }

        private void DetachItem(RatingItem item)
        {
            item.Click -= HandleItemClick;
            item.MouseEnter -= HandleItemMouseEnter;
        }

        /// <summary>
        /// The selection is painted at once, then animated, and Rating is written only after the
        /// animation finishes. So when OnRatingChanged fires, ShowRating sees _isAnimating as false
        /// and settles the items. Example: clicking the third of five items gives index 2 and sets
        /// Rating to 3 after about 335 ms.
        /// </summary>
        private async void HandleItemClick(object sender, RoutedEventArgs e)
        {
            if (!IsReadonly)
            {
                RatingItem item = (RatingItem)sender;
                int index = Items.IndexOf(item);
                ShowSelected(index);
                await AnimateSelectionAsync(index);
                int rating = index + 1;
                Rating = rating;
            }
        }

        private void HandleItemMouseEnter(object sender, MouseEventArgs e)
        {
            if (!IsReadonly)
            {
                RatingItem item = (RatingItem)sender;
                int index = Items.IndexOf(item);
                ShowHovered(index);
            }
        }

        /// <summary>
        /// Maps the one-based Rating to a zero-based index. During an animation it returns early,
        /// so Loaded or a mouse leave cannot overwrite the animated states.
        /// </summary>
        private void ShowRating()
        {
            if (_isAnimating)
            {
                return;
            }
            ShowSelected(Rating - 1);
        }

        /// <summary>
        /// Items past index go to the same state that SetSelected uses for unselected. A hover
        /// preview therefore hides the current rating until HandleMouseLeave calls ShowRating.
        /// </summary>
        private void ShowHovered(int index)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ((RatingItem)Items[i]).SetHovered(i <= index);
            }
        }

        private void ShowSelected(int index)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ((RatingItem)Items[i]).SetSelected(i <= index, false);
            }
        }

        /// <summary>
        /// Each item is set and then followed by a 67 ms pause, the last one included, so N items
        /// take about N × 67 ms. Awaiting lets the dispatcher render each step.
        /// </summary>
        private async Task AnimateSelectionAsync(int index)
        {
            _isAnimating = true;
            for (int i = 0; i < Items.Count; i++)
            {
                ((RatingItem)Items[i]).SetSelected(i <= index, true);
                await Task.Delay(67);
            }
            _isAnimating = false;
        }

        private bool _isAnimating;
    }
}
