/*
 * Two flags distinguish a first run from a first run after an update.
 */
namespace Vpn.Client.Services.FirstRun
{
    public interface IFirstRunService
    {
        bool FirstRun { get; }

        bool FirstRunAfterUpdate { get; }
    }
}
