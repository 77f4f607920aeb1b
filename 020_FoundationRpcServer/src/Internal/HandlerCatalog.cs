/*
 * Keeps the server's query and command handlers as a set of groups, with one group for each
 * registration and the constructor's handlers as the first group. Each Register call adds a group
 * under that kind's lock and returns a disposable that removes the same group object. The
 * properties flatten all current groups into a new array under the same lock. Queries and commands
 * use separate locks, so work on one kind never waits on the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Extensions;

namespace Foundation.Rpc.Server.Internal
{
    internal sealed class HandlerCatalog : ICommandHandlerCatalog, IQueryHandlerCatalog
    {
        /// <summary>
        /// Each entry is one group as passed in. Adding the same collection instance twice stores
        /// it once, so a single removal drops it.
        /// </summary>
        private readonly HashSet<IReadOnlyCollection<IQueryHandler>> _queryHandlers;
        private readonly HashSet<IReadOnlyCollection<ICommandHandler>> _commandHandlers;
        private readonly object _queryHandlerLock;
        private readonly object _commandHandlerLock;

        public HandlerCatalog(IEnumerable<IQueryHandler> queryHandlers, IEnumerable<ICommandHandler> commandHandlers)
        {
            Check.NotNull(queryHandlers, nameof(queryHandlers));
            Check.NotNull(commandHandlers, nameof(commandHandlers));

            // The constructor's groups are never returned as disposables, so they stay in the
            // catalog for its whole lifetime.
            _queryHandlers = new HashSet<IReadOnlyCollection<IQueryHandler>> { queryHandlers.ToReadOnlyCollection() };
            _commandHandlers = new HashSet<IReadOnlyCollection<ICommandHandler>> { commandHandlers.ToReadOnlyCollection() };
            _queryHandlerLock = new object();
            _commandHandlerLock = new object();
        }

        public IReadOnlyCollection<ICommandHandler> CommandHandlers
        {
            get
            {
                lock (_commandHandlerLock)
                {
                    // Copying inside the lock means a later Register or removal cannot change the
                    // array a caller holds. For example, two constructor handlers plus a
                    // registered group of three give a five-element array.
                    return _commandHandlers.SelectMany(handlers => handlers).ToArray();
                }
            }
        }

        public IReadOnlyCollection<IQueryHandler> QueryHandlers
        {
            get
            {
                lock (_queryHandlerLock)
                {
                    return _queryHandlers.SelectMany(handlers => handlers).ToArray();
                }
            }
        }

        public IDisposable Register(IReadOnlyCollection<IQueryHandler> handlers)
        {
            lock (_queryHandlerLock)
            {
                _queryHandlers.Add(handlers);
            }

            // The removal takes the same lock as Add. Removing a group that is already gone leaves
            // the set unchanged.
            return Disposable.Create(() =>
                                     {
                                         lock (_queryHandlerLock)
                                         {
                                             _queryHandlers.Remove(handlers);
                                         }
                                     });
        }

        public IDisposable Register(IReadOnlyCollection<ICommandHandler> handlers)
        {
            lock (_commandHandlerLock)
            {
                _commandHandlers.Add(handlers);
            }

            return Disposable.Create(() =>
                                     {
                                         lock (_commandHandlerLock)
                                         {
                                             _commandHandlers.Remove(handlers);
                                         }
                                     });
        }
    }
}
