// Stands in for Foundation.Diagnostics of the maker's SDK (the diagnostics tool launcher and the
// shared diagnostics registrations), which is not available.
using Foundation.Annotations;
using Foundation.Composition;

namespace Foundation.Diagnostics.Launcher
{
    /// <summary>Starts the diagnostics tool (nothing here asks it to).</summary>
    public interface IDiagnosticsLauncher
    {
    }

    /// <summary>The launcher of the diagnostics tool named by the process name.</summary>
    public abstract class DiagnosticsLauncherBase : IDiagnosticsLauncher
    {
        protected abstract string DiagnosticsToolProcessName { get; }
    }
}

namespace Foundation.Diagnostics
{
    /// <summary>Registers the exception previewer that the error reporting asks first.</summary>
    public sealed class DiagnosticsComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));
            registrar.RegisterSingleton<Foundation.Common.Diagnostics.IExceptionPreviewer, LoggingExceptionPreviewer>();
        }

        private sealed class LoggingExceptionPreviewer : Foundation.Common.Diagnostics.IExceptionPreviewer
        {
            private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

            public void PreviewException(Foundation.Common.Diagnostics.PreviewExceptionEventArgs e)
            {
                Logger.Error(e.Info.Exception, "Exception ({0}).", e.Info.Path);
            }
        }
    }
}
