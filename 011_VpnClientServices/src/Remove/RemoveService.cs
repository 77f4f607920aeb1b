using System.Threading.Tasks;
using Foundation.Annotations;
using Vpn.Client.Rpc;
using Vpn.Common.Rpc.Commands;

namespace Vpn.Client.Services.Remove
{
    /// <summary>
    /// Removes files through the VPN service, which may delete what the client's user cannot (the
    /// first-run flags the installer leaves in the common data folder).
    /// </summary>
    internal sealed class RemoveService : IRemoveService
    {
        private readonly IServiceManagement _serviceManagement;

        public RemoveService(IServiceManagement serviceManagement)
        {
            _serviceManagement = Check.NotNull(serviceManagement, nameof(serviceManagement));
        }

        public Task RemoveFileAsync(string fileName)
        {
            Check.NotEmpty(fileName, nameof(fileName));

            return _serviceManagement.ExecuteAsync(new RemoveCommand { FileName = fileName });
        }
    }
}
