/*
 * Handles a command asynchronously on behalf of a caller, returning no response value.
 */
using System.Threading.Tasks;

namespace Foundation.Rpc.Server
{
    public interface ICommandHandler : ICanHandle<Command>
    {
        Task HandleAsync(Command command, ICallerIdentity callerIdentity);
    }
}
