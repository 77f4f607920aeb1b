// Stands in for Foundation.Diagnostics of the maker's SDK (the diagnostics tool launcher and the
// shared diagnostics registrations), which is not available.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Foundation.Annotations;
using Foundation.Composition;

namespace Foundation.Diagnostics.Launcher
{
    public interface IDiagnosticsLauncher
    {
        /// <summary>Starts the diagnostics tool; false when there is none or it failed to start.</summary>
        bool Launch();
    }

    /// <summary>Starts the diagnostics tool that lies beside the application, unless it is running.</summary>
    public abstract class DiagnosticsLauncherBase : IDiagnosticsLauncher
    {
        protected abstract string DiagnosticsToolProcessName { get; }

        public bool Launch()
        {
            var name = DiagnosticsToolProcessName;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            if (Process.GetProcessesByName(name).Any())
            {
                return true;
            }

            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".exe");
            return File.Exists(path) && Process.Start(path) != null;
        }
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
