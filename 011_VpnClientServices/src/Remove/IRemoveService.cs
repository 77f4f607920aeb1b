/*
 * Removes a named file asynchronously and returns a Task without a result.
 */
using System.Threading.Tasks;

namespace Vpn.Client.Services.Remove
{
    public interface IRemoveService
    {
        Task RemoveFileAsync(string fileName);
    }
}
