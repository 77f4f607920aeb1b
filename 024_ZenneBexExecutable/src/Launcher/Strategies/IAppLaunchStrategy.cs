/*
 * Declares one parameterless Execute method that returns nothing.
 */
namespace ZenneBex.Executable.Launcher.Strategies
{
	internal interface IAppLaunchStrategy
	{
		void Execute();
	}
}
