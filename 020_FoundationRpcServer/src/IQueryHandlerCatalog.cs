/*
 * Exposes the known query handlers and registers batches of them, returning an IDisposable for
 * each registration.
 */
using System;
using System.Collections.Generic;

namespace Foundation.Rpc.Server
{
    public interface IQueryHandlerCatalog
    {
        IReadOnlyCollection<IQueryHandler> QueryHandlers { get; }
        IDisposable Register(IReadOnlyCollection<IQueryHandler> handlers);
    }
}
