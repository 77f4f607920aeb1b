/*
 * Internal static helper holding an initialization flag and an Initialize entry point.
 */
namespace Vpn.Client.Interface.Internal
{
	internal class RuntimeHelper
	{
		private static bool initialized;

		internal static void Initialize()
		{
		}
	}
}
