/*
 * Adds a chainable Register overload that takes the priority before the action and forwards both
 * to the registrar.
 */
using Foundation.Annotations;

namespace Vpn.Client.Sdk.Synchronization
{
    public static class ServiceSynchronizationActionRegistrarExtensions
    {
        public static IServiceSynchronizationActionRegistrar Register(this IServiceSynchronizationActionRegistrar registrar, int priority, IServiceSynchronizationAction action)
        {
            Check.NotNull(registrar, nameof(registrar));

            registrar.Register(action, priority);
            return registrar;
        }
    }
}
