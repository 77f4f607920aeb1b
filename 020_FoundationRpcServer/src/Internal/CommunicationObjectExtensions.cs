/*
 * Wraps the Begin/End open and close operations of a communication object in awaitable tasks using
 * Task.Factory.FromAsync.
 */
namespace Foundation.Rpc.Server.Internal
{
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using Foundation.Annotations;

    internal static class CommunicationObjectExtensions
    {
        public static Task OpenAsync(this ICommunicationObject communicationObject)
        {
            Check.NotNull(communicationObject, nameof(communicationObject));
            // No timeout is passed, so BeginOpen runs with the object's default open timeout.
            return Task.Factory.FromAsync(communicationObject.BeginOpen, communicationObject.EndOpen, null);
        }

        public static Task CloseAsync(this ICommunicationObject communicationObject, TimeSpan timeout)
        {
            Check.NotNull(communicationObject, nameof(communicationObject));
            // The timeout given here limits how long the close may take before EndClose reports a
            // failure.
            return Task.Factory.FromAsync(communicationObject.BeginClose, communicationObject.EndClose, timeout, null);
        }
    }
}
