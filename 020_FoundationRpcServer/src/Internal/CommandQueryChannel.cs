/*
 * Exposes command and query handling to remote clients and keeps track of their event callback
 * subscriptions. Each incoming query or command goes to the first catalog handler that accepts it,
 * along with the caller's security identity. Handler failures other than faults are logged and
 * turned into faults for the client. Subscribing registers the calling session's callback channel
 * with the shared broadcaster. That channel is dropped again on explicit unsubscribe, when it
 * faults or closes, or when a broadcast to it fails because it was aborted or terminated.
 */
namespace Foundation.Rpc.Server.Internal
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using NLog;

    using Foundation.Annotations;
    using Foundation.Composition;

    /// <summary>
    /// One instance serves every client and calls are not serialized, so the broadcaster and both
    /// catalogs are reached from concurrent calls.
    /// </summary>
    [ServiceBehavior(
            InstanceContextMode = InstanceContextMode.Single,
            ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal sealed class CommandQueryChannel : ICommandQueryChannel
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly CallbackChannelBroadcaster callbackChannels;

        private readonly ICommandHandlerCatalog commandHandlerCatalog;

        private readonly IQueryHandlerCatalog queryHandlerCatalog;

        public CommandQueryChannel(
                CallbackChannelBroadcaster callbackBroadcaster,
                ICommandHandlerCatalog commandHandlerCatalog,
                IQueryHandlerCatalog queryHandlerCatalog)
        {
            Check.NotNull(callbackBroadcaster, nameof(callbackBroadcaster));
            Check.NotNull(commandHandlerCatalog, nameof(commandHandlerCatalog));
            Check.NotNull(queryHandlerCatalog, nameof(queryHandlerCatalog));

            this.callbackChannels = callbackBroadcaster;
            this.commandHandlerCatalog = commandHandlerCatalog;
            this.queryHandlerCatalog = queryHandlerCatalog;

            // Hooked once in the constructor because the single instance serves all sessions, so
            // every failed delivery from the broadcaster reaches HandleBroadcastException.
            this.callbackChannels.BroadcastException += this.HandleBroadcastException;
        }

        public void SubscribeToEvents()
        {
            // OperationContext.Current is only set while a service operation runs, so the channel
            // obtained belongs to the client making this call.
            var callbackChannel = OperationContext.Current.GetCallbackChannel<ICallbackChannel>();

            this.AddCallbackChannel(callbackChannel);
        }

        public void UnsubscribeFromEvents()
        {
            var callbackChannel = OperationContext.Current.GetCallbackChannel<ICallbackChannel>();

            this.RemoveCallbackChannel(callbackChannel);
        }

        public Response SendQuery(Query query)
        {
            // Blocks until the async path completes; GetAwaiter().GetResult rethrows the
            // FaultException itself rather than wrapping it in an AggregateException.
            return this.SendQueryAsync(query).GetAwaiter().GetResult();
        }

        public async Task<Response> SendQueryAsync(Query query)
        {
            if (query == null)
            {
                throw new FaultException(new FaultReason("Unexpected client query (null)."));
            }

            // The first handler whose CanHandle accepts the query wins, so catalog order decides
            // between handlers that overlap.
            var queryHandler = this.queryHandlerCatalog.QueryHandlers.FirstOrDefault(qh => qh.CanHandle(query));
            if (queryHandler == null)
            {
                throw new FaultException(new FaultReason($"Unexpected query '{query.GetType().Name}"));
            }

            try
            {
                var callerIdentity = new CallerIdentity(ServiceSecurityContext.Current);
                return await queryHandler.HandleAsync(query, callerIdentity).ConfigureAwait(false);
            }
            catch (FaultException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged on the server and replaced by a fault built from
                // the query's type name and the exception.
                Logger.Error(ex, CultureInfo.InvariantCulture, "Unhandled exception in {0}.", "QueryHandler");
                throw FaultFactory.CreateFaultException(query.GetType().Name, ex);
            }
        }

        public void Execute(Command command)
        {
            this.ExecuteAsync(command).GetAwaiter().GetResult();
        }

        public async Task ExecuteAsync(Command command)
        {
            if (command == null)
            {
                throw new FaultException(new FaultReason("Unexpected client command (null)."));
            }

            // Same first-match dispatch as for queries, with the same fault handling below.
            var commandHandler = this.commandHandlerCatalog.CommandHandlers.FirstOrDefault(ch => ch.CanHandle(command));
            if (commandHandler == null)
            {
                throw new FaultException(new FaultReason($"Unexpected command '{command.GetType().Name}"));
            }

            try
            {
                var callerIdentity = new CallerIdentity(ServiceSecurityContext.Current);
                await commandHandler.HandleAsync(command, callerIdentity).ConfigureAwait(false);
            }
            catch (FaultException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, CultureInfo.InvariantCulture, "Unhandled exception in {0}.", "CommandHandler");
                throw FaultFactory.CreateFaultException(command.GetType().Name, ex);
            }
        }

        /// <summary>
        /// A failure caused by a dead client connection removes that target so later broadcasts
        /// skip it. Any other broadcast failure is only logged and the target stays registered. An
        /// event with no exception is ignored.
        /// </summary>
        private void HandleBroadcastException(object sender, BroadcastExceptionEventArgs e)
        {
            var exception = e.Exception;
            if (exception == null)
            {
                return;
            }

            if (exception is CommunicationObjectAbortedException ||
                exception is ChannelTerminatedException)
            {
                this.callbackChannels.RemoveTarget(e.Source);
            }
            else
            {
                Logger.Error(e.Exception, ServerStatusCodes.EventBroadcastingError);
            }
        }

        private void AddCallbackChannel(ICallbackChannel callbackChannel)
        {
            var callerIdentity = new CallerIdentity(ServiceSecurityContext.Current);

            // Faulted and Closing handlers are attached only when AddTarget reports an addition,
            // so a call that adds nothing does not attach a second pair of handlers.
            var wasAdded = this.callbackChannels.AddTarget(callbackChannel, callerIdentity);
            if (wasAdded)
            {
                if (callbackChannel is ICommunicationObject obj)
                {
                    obj.Faulted += this.HandleFaulted;
                    obj.Closing += this.HandleClosing;
                }
            }
        }

        private void RemoveCallbackChannel(ICallbackChannel callbackChannel)
        {
            // Detaching is tied to a successful removal, mirroring AddCallbackChannel so that each
            // attach is matched by at most one detach.
            var wasRemoved = this.callbackChannels.RemoveTarget(callbackChannel);
            if (wasRemoved)
            {
                if (callbackChannel is ICommunicationObject obj)
                {
                    obj.Faulted -= this.HandleFaulted;
                    obj.Closing -= this.HandleClosing;
                }
            }
        }

        /// <summary>
        /// Raised by the channel itself, so sender is the callback channel registered in
        /// AddCallbackChannel; a closing or faulted client is unsubscribed without asking to be.
        /// </summary>
        private void HandleClosing(object sender, EventArgs args)
        {
            Logger.Trace(ServerStatusCodes.EventClosingCalled);
            this.RemoveCallbackChannel((ICallbackChannel)sender);
        }

        private void HandleFaulted(object sender, EventArgs args)
        {
            Logger.Trace(ServerStatusCodes.EventFaultedCalled);
            this.RemoveCallbackChannel((ICallbackChannel)sender);
        }
    }
}
