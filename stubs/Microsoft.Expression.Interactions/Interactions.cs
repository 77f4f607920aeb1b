// Stands in for the Blend SDK library Microsoft.Expression.Interactions, which the NuGet registry
// does not serve: a trigger that fires when a bound value meets a condition and the actions that
// begin or control a storyboard.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Media")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactions", "ei")]

namespace Microsoft.Expression.Interactivity.Core
{
    public enum ComparisonConditionType
    {
        Equal,
        NotEqual,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual
    }

    /// <summary>Invokes its actions whenever the bound value changes.</summary>
    public class PropertyChangedTrigger : TriggerBase<DependencyObject>
    {
        public static readonly DependencyProperty BindingProperty =
            DependencyProperty.Register(nameof(Binding), typeof(object), typeof(PropertyChangedTrigger),
                new PropertyMetadata(null, (d, e) => ((PropertyChangedTrigger)d).EvaluateBindingChange(e)));

        public object Binding
        {
            get => GetValue(BindingProperty);
            set => SetValue(BindingProperty, value);
        }

        protected virtual void EvaluateBindingChange(object args)
        {
            InvokeActions(args);
        }
    }

    /// <summary>Invokes its actions when the bound value meets the comparison with <see cref="Value"/>.</summary>
    public class DataTrigger : PropertyChangedTrigger
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(DataTrigger),
                new PropertyMetadata(null, (d, e) => ((DataTrigger)d).EvaluateBindingChange(e)));

        public static readonly DependencyProperty ComparisonProperty =
            DependencyProperty.Register(nameof(Comparison), typeof(ComparisonConditionType), typeof(DataTrigger),
                new PropertyMetadata(ComparisonConditionType.Equal, (d, e) => ((DataTrigger)d).EvaluateBindingChange(e)));

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public ComparisonConditionType Comparison
        {
            get => (ComparisonConditionType)GetValue(ComparisonProperty);
            set => SetValue(ComparisonProperty, value);
        }

        protected override void EvaluateBindingChange(object args)
        {
            if (AssociatedObject != null && Compare())
            {
                InvokeActions(args);
            }
        }

        private bool Compare()
        {
            var left = Binding;
            var right = Value;
            if (left != null && right != null && right.GetType() != left.GetType())
            {
                var converter = TypeDescriptor.GetConverter(left.GetType());
                if (converter.CanConvertFrom(right.GetType()))
                {
                    right = converter.ConvertFrom(null, CultureInfo.InvariantCulture, right);
                }
            }

            switch (Comparison)
            {
                case ComparisonConditionType.Equal:
                    return Equals(left, right);
                case ComparisonConditionType.NotEqual:
                    return !Equals(left, right);
            }

            if (!(left is IComparable comparable) || right == null)
            {
                return false;
            }

            var order = comparable.CompareTo(right);
            switch (Comparison)
            {
                case ComparisonConditionType.LessThan:
                    return order < 0;
                case ComparisonConditionType.LessThanOrEqual:
                    return order <= 0;
                case ComparisonConditionType.GreaterThan:
                    return order > 0;
                default:
                    return order >= 0;
            }
        }
    }
}

namespace Microsoft.Expression.Interactivity.Media
{
    public enum ControlStoryboardOption
    {
        Play,
        Stop,
        TogglePlayPause,
        Pause,
        Resume,
        SkipToFill
    }

    /// <summary>An action that works on a storyboard.</summary>
    public abstract class StoryboardAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty StoryboardProperty =
            DependencyProperty.Register(nameof(Storyboard), typeof(Storyboard), typeof(StoryboardAction),
                new FrameworkPropertyMetadata((d, e) => ((StoryboardAction)d).OnStoryboardChanged(e)));

        public Storyboard Storyboard
        {
            get => (Storyboard)GetValue(StoryboardProperty);
            set => SetValue(StoryboardProperty, value);
        }

        protected virtual void OnStoryboardChanged(DependencyPropertyChangedEventArgs args)
        {
        }
    }

    /// <summary>Plays, stops, pauses, resumes or skips its storyboard.</summary>
    [CLSCompliant(false)]
    public class ControlStoryboardAction : StoryboardAction
    {
        public static readonly DependencyProperty ControlStoryboardProperty =
            DependencyProperty.Register(nameof(ControlStoryboardOption), typeof(ControlStoryboardOption), typeof(ControlStoryboardAction));

        private bool _isPaused;

        public ControlStoryboardOption ControlStoryboardOption
        {
            get => (ControlStoryboardOption)GetValue(ControlStoryboardProperty);
            set => SetValue(ControlStoryboardProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            var storyboard = Storyboard;
            if (AssociatedObject == null || storyboard == null)
            {
                return;
            }

            switch (ControlStoryboardOption)
            {
                case ControlStoryboardOption.Play:
                    storyboard.Begin();
                    _isPaused = false;
                    break;
                case ControlStoryboardOption.Stop:
                    storyboard.Stop();
                    _isPaused = false;
                    break;
                case ControlStoryboardOption.TogglePlayPause:
                    // The paused state is a flag this action keeps from its own calls, whereas the
                    // library reads the storyboard's clock and begins a stopped storyboard. So
                    // here a toggle on a storyboard not yet begun, or paused by another action,
                    // calls Pause rather than Begin or Resume.
                    if (_isPaused)
                    {
                        storyboard.Resume();
                    }
                    else
                    {
                        storyboard.Pause();
                    }

                    _isPaused = !_isPaused;
                    break;
                case ControlStoryboardOption.Pause:
                    storyboard.Pause();
                    _isPaused = true;
                    break;
                case ControlStoryboardOption.Resume:
                    storyboard.Resume();
                    _isPaused = false;
                    break;
                case ControlStoryboardOption.SkipToFill:
                    storyboard.SkipToFill();
                    break;
            }
        }
    }
}
