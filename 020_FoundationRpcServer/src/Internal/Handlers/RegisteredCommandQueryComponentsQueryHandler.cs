/*
 * Answers a query for the registered command/query components with an array copy of the registry's
 * current list. Through the callback channel it also pushes that list again each time the registry
 * raises its change event. Initialize subscribes to the event and Dispose unsubscribes, so change
 * callbacks flow only between those two calls. The query answer does not depend on Initialize.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Composition;
using Foundation.Rpc.Communication;

namespace Foundation.Rpc.Server.Internal.Handlers
{
    internal sealed class RegisteredCommandQueryComponentsQueryHandler : Handler<Query, RegisteredCommandQueryComponentsQuery>, IQueryHandler, IInitializable, IDisposable
    {
        private readonly CommandQueryComponentRegistry _commandQueryComponentRegistry;
        private readonly ICallbackChannel _callbackChannel;

        public RegisteredCommandQueryComponentsQueryHandler(CommandQueryComponentRegistry commandQueryComponentRegistry, ICallbackChannel callbackChannel)
        {
            Check.NotNull(commandQueryComponentRegistry, nameof(commandQueryComponentRegistry));
            Check.NotNull(callbackChannel, nameof(callbackChannel));

            _commandQueryComponentRegistry = commandQueryComponentRegistry;
            _callbackChannel = callbackChannel;
        }

        #region IQueryHandler Members

        public Task<Response> HandleAsync(Query query, ICallerIdentity callerIdentity)
        {
            // The work is synchronous, so an already completed task is returned. ToArray snapshots
            // the list at the moment of the query.
            return Task.FromResult<Response>(new RegisteredCommandQueryComponentsResponse
                                             {
                                                 RegisteredComponents = _commandQueryComponentRegistry.RegisteredComponents.ToArray()
                                             });
        }

        #endregion

        #region IInitializable Members

        public void Initialize()
        {
            _commandQueryComponentRegistry.RegisteredComponentsChanged += OnRegisteredComponentsChanged;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _commandQueryComponentRegistry.RegisteredComponentsChanged -= OnRegisteredComponentsChanged;
        }

        #endregion

        /// <summary>
        /// The list is read from the registry when the event fires rather than taken from the event
        /// arguments. The callback is sent on whichever thread raised the event.
        /// </summary>
        private void OnRegisteredComponentsChanged(object sender, EventArgs e)
        {
            _callbackChannel.SendCallback(new RegisteredCommandQueryComponentsChangedCallback
                                          {
                                              RegisteredComponents = _commandQueryComponentRegistry.RegisteredComponents.ToArray()
                                          });
        }
    }
}
