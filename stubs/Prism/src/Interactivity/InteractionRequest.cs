// Stands in for Prism (Prism.Interactivity.InteractionRequest), which the package registry does not serve.
using System;

namespace Prism.Interactivity.InteractionRequest
{
    public interface INotification
    {
        string Title { get; set; }

        object Content { get; set; }
    }

    public class Notification : INotification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }

    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }

    /// <summary>
    /// Lets a view model ask its view for an interaction: a trigger in the view listens to Raised
    /// and gets the context in the event arguments.
    /// </summary>
    public class InteractionRequest<T> : IInteractionRequest where T : INotification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            Raised?.Invoke(this, new InteractionRequestedEventArgs(context));
        }
    }

    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(INotification context)
        {
            Context = context;
        }

        public INotification Context { get; }
    }
}
