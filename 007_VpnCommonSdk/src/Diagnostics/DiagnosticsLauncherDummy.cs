/*
 * Gives the base diagnostics launcher an empty tool process name.
 */
using Foundation.Diagnostics.Launcher;

namespace Vpn.Common.Sdk.Diagnostics
{
    internal class DiagnosticsLauncherDummy : DiagnosticsLauncherBase
    {
        protected override string DiagnosticsToolProcessName => string.Empty;
    }
}
