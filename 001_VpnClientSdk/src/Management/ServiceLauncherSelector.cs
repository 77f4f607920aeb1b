/*
 * Picks a launcher on each Launch call and keeps it, so Stop goes to the same one. If the
 * service-control launcher reports the service available, it is used; otherwise a fallback whose
 * launch always fails is chosen.
 */
using Foundation.Annotations;
using System.Threading.Tasks;

namespace Vpn.Client.Sdk.Management
{
    internal sealed class ServiceLauncherSelector : IServiceLauncher
    {
        private readonly ScmServiceLauncher _scmServiceLauncher;
        private readonly ConsoleServiceLauncher _consoleServiceLauncher;
        /// <summary>
        /// Null until the first Launch, so an earlier Stop returns false without stopping anything.
        /// </summary>
        private IServiceLauncher _selectedServiceLauncher;

        public ServiceLauncherSelector(ScmServiceLauncher scmServiceLauncher, ConsoleServiceLauncher consoleServiceLauncher)
        {
            Check.NotNull(scmServiceLauncher, nameof(scmServiceLauncher));
            Check.NotNull(consoleServiceLauncher, nameof(consoleServiceLauncher));
            _scmServiceLauncher = scmServiceLauncher;
            _consoleServiceLauncher = consoleServiceLauncher;
        }

        public async Task<bool> Launch()
        {
            _selectedServiceLauncher = SelectLauncher();

            return await _selectedServiceLauncher.Launch().ConfigureAwait(false);
        }

        private IServiceLauncher SelectLauncher()
        {
            if (_scmServiceLauncher.IsServiceAvailable())
            {
                return _scmServiceLauncher;
            }

            return new UnsupportedServiceLauncher();
        }

        public bool Stop()
        {
            return _selectedServiceLauncher?.Stop() ?? false;
        }

        /// <summary>
        /// Used when no service is available: Launch reports false, and Stop reports true because
        /// there is nothing to stop.
        /// </summary>
        private sealed class UnsupportedServiceLauncher : IServiceLauncher
        {
            public Task<bool> Launch()
            {
                return Task.FromResult(false);
            }

            public bool Stop()
            {
                return true;
            }
        }
    }
}
