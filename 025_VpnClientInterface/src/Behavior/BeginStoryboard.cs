/*
 * A storyboard action that starts its storyboard when invoked and reports through
 * IsAnimationInProgress whether it is running. Invoke sets the flag and begins the storyboard. A
 * completion handler, attached whenever the storyboard property changes, either restarts the
 * storyboard when IsRepeated is true or clears the flag. So while repetition is on, the flag stays
 * true.
 */
using System;
using System.Windows;
using Microsoft.Expression.Interactivity.Media;

namespace Vpn.Client.Interface.Behavior
{
    public class BeginStoryboard : StoryboardAction
    {
        public static readonly DependencyProperty IsRepeatedProperty = DependencyProperty.Register(nameof(IsRepeated), typeof(bool), typeof(BeginStoryboard), new PropertyMetadata(false));

        public bool IsRepeated
        {
            get { return (bool) GetValue(IsRepeatedProperty); }
            set { SetValue(IsRepeatedProperty, value); }
        }

        public static readonly DependencyProperty IsAnimationInProgressProperty = DependencyProperty.Register(nameof(IsAnimationInProgress), typeof(bool), typeof(BeginStoryboard), new PropertyMetadata(false));

        public bool IsAnimationInProgress
        {
            get { return (bool) GetValue(IsAnimationInProgressProperty); }
            set { SetValue(IsAnimationInProgressProperty, value); }
        }

        protected override void OnStoryboardChanged(DependencyPropertyChangedEventArgs args)
        {
            base.OnStoryboardChanged(args);

            // Subscribing here rather than in Invoke registers the handler once per assigned
            // storyboard, not once per run, so repeated invocations do not stack completion
            // handlers.
            Storyboard.Completed += OnStoryboardCompleted;
        }

        protected override void Invoke(object parameter)
        {
            IsAnimationInProgress = true;
            Storyboard.Begin();
        }

        private void OnStoryboardCompleted(object d, EventArgs e)
        {
            // Restarting from the completion callback loops the animation; turning IsRepeated off
            // lets the current run finish and then clear the flag.
            if (IsRepeated)
            {
                Storyboard.Begin();
                return;
            }

            IsAnimationInProgress = false;
        }
    }
}
