/*
 * Starts the application by running the launch strategy passed to the constructor. The launcher
 * has no logic of its own, so that strategy, which may hand off to further strategies, decides
 * what happens at launch.
 */
using Foundation.Annotations;

using ZenneBex.Executable.Launcher.Strategies;

namespace ZenneBex.Executable.Launcher
{
    internal sealed class AppLauncher : IAppLauncher
    {
        private readonly IAppLaunchStrategy _launchStrategy;

        public AppLauncher(IAppLaunchStrategy launchStrategy)
        {
            _launchStrategy = Check.NotNull(launchStrategy, nameof(launchStrategy));
        }

        private IAppLaunchStrategy LaunchStrategy => _launchStrategy;

        public void Launch()
        {
            LaunchStrategy.Execute();
        }
    }
}
