// Stands in for the link contracts of Foundation.Rpc.Client in the maker's SDK (the client's link
// to the service and the callbacks it receives), which are not available.
using System;

namespace Foundation.Rpc.Client
{
    /// <summary>The client's link to the service: raised when it comes up and when it drops.</summary>
    public interface IServiceCommunication
    {
        bool IsEstablished { get; }

        event EventHandler Establish;

        event EventHandler<DropEventArgs> Drop;
    }

    public sealed class DropEventArgs : EventArgs
    {
    }

    /// <summary>The callbacks that the service sends, by type.</summary>
    public interface ICallbackObservable
    {
        IObservable<T> GetObservable<T>();
    }

    /// <summary>The service could not be reached or failed to answer.</summary>
    public class ServiceCommunicationException : Exception
    {
        public ServiceCommunicationException(string message) : base(message)
        {
        }

        public ServiceCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
