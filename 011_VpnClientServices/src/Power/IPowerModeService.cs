/*
 * Declares Initialize and Teardown methods plus a settable ReconnectAfterResume flag.
 */
namespace Vpn.Client.Services.Power
{
    public interface IPowerModeService
    {
        bool ReconnectAfterResume { get; set; }

        void Initialize();

        void Teardown();
    }
}
