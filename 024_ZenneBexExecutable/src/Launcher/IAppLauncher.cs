/*
 * Declares one parameterless Launch method that returns nothing.
 */
namespace ZenneBex.Executable.Launcher
{
	internal interface IAppLauncher
	{
		void Launch();
	}
}
