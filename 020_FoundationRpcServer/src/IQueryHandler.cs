/*
 * Answers a query asynchronously on behalf of a caller; unlike a command, it returns a Response.
 */
using System.Threading.Tasks;

namespace Foundation.Rpc.Server
{
    public interface IQueryHandler : ICanHandle<Query>
    {
        Task<Response> HandleAsync(Query query, ICallerIdentity callerIdentity);
    }
}
