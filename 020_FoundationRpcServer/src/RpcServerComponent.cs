/*
 * Registers the RPC server's core services. These include a transient channel, one broadcaster
 * behind four service types, the host factory, the shared handler catalog, the role service and
 * the component registry. It also adds GeneralTransportComponent, plus a placeholder and a
 * well-known handler in the handler collections.
 */
using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Composition;
using Foundation.Rpc.Communication;
using Foundation.Rpc.Server.Internal;
using Foundation.Rpc.Server.Internal.Handlers;

namespace Foundation.Rpc.Server
{
    public sealed class RpcServerComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            registrar.RegisterTransient<ICommandQueryChannel, CommandQueryChannel>();
            // One CallbackChannelBroadcaster singleton is registered under four service types.
            registrar.RegisterSingleton(
                new[]
                    {typeof(ICallbackChannel), typeof(ICallbackTargetChannel), typeof(CallbackChannelBroadcaster), typeof(IServiceClientCommunicationInfo)},
                typeof(CallbackChannelBroadcaster));
            registrar.RegisterSingleton<IServiceHostFactory, ServiceHostFactory>();

            // The same placeholder type is added to both handler collections. Its CanHandle always
            // returns false, so it is never selected for a command or a query by a caller that
            // checks CanHandle first.
            registrar.AppendToSingletonCollection<IQueryHandler, PlaceholderHandler>();
            registrar.AppendToSingletonCollection<ICommandHandler, PlaceholderHandler>();

            // Well-known handlers
            registrar.AppendToSingletonCollection<IQueryHandler, RegisteredCommandQueryComponentsQueryHandler>();

            registrar.AddComponent<GeneralTransportComponent>();
            // One HandlerCatalog serves both interfaces, so StartupHook's command and query
            // registrations go to the same object.
            registrar.RegisterSingleton<ICommandHandlerCatalog, IQueryHandlerCatalog, HandlerCatalog>();
            registrar.AppendToSingletonCollection<ICallerIdentityRoleService, CallerIdentityRoleService>();
            // Registered under its concrete type, because StartupHook depends on that type
            // directly.
            registrar.RegisterSingleton<CommandQueryComponentRegistry>();
        }

        private sealed class PlaceholderHandler : IQueryHandler, ICommandHandler
        {
            #region IQueryHandler Members

            public bool CanHandle(Query query)
            {
                return false;
            }

            public Task<Response> HandleAsync(Query query, ICallerIdentity identity)
            {
                // Throws synchronously instead of returning a faulted task.
                throw new NotSupportedException();
            }

            #endregion

            #region ICommandHandler Members

            public bool CanHandle(Command command)
            {
                return false;
            }

            public Task HandleAsync(Command command, ICallerIdentity identity)
            {
                throw new NotSupportedException();
            }

            #endregion
        }
    }
}
