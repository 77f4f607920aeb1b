/*
 * Bundles the diagnostics setup by yielding a custom registration step followed by the foundation
 * diagnostics component. The custom step adds the error reporting service as a scope service and
 * registers a placeholder launcher.
 */
using System.Collections.Generic;
using Foundation.Composition;
using Foundation.Diagnostics.Launcher;

namespace Vpn.Common.Sdk.Diagnostics
{
    public sealed class DiagnosticsComponent : AggregatedComponent
    {
        protected override IEnumerable<ICompositionComponent> EnumerateComponents()
        {
            yield return CompositionComponent.Create(RegisterCustom);

            yield return new Foundation.Diagnostics.DiagnosticsComponent();
        }

        private void RegisterCustom(ICompositionRegistrar registrar)
        {
            // Added to the scope service collection so AppErrorReportingService's Initialize and
            // Dispose run with the container scope.
            registrar.AppendToSingletonCollection<IContainerScopeService>(typeof(AppErrorReportingService));
            registrar.RegisterSingleton<IDiagnosticsLauncher, DiagnosticsLauncherDummy>();
        }
    }
}
