/*
 * Exposes the known command handlers and registers batches of them, returning an IDisposable for
 * each registration.
 */
using System;
using System.Collections.Generic;

namespace Foundation.Rpc.Server
{
    public interface ICommandHandlerCatalog
    {
        IReadOnlyCollection<ICommandHandler> CommandHandlers { get; }
        IDisposable Register(IReadOnlyCollection<ICommandHandler> handlers);
    }
}
