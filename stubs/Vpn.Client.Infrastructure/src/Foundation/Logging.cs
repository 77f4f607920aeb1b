// Stands in for the logging setup of Foundation.Common.Diagnostics in the maker's SDK, which is
// not available: the protected layout that keeps log files unreadable to other users, and the
// switches that turn it on or turn every rule's level down to a given one.
using System.Linq;
using Foundation.Annotations;
using Foundation.Common.Security;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace Foundation.Common.Diagnostics
{
    public static class Logging
    {
        /// <summary>Makes the protected layout known to NLog under the name "protected".</summary>
        public static void RegisterCustomWrappers()
        {
            LogManager.Setup().SetupExtensions(s => s.RegisterLayout<ProtectedLayout>("protected"));
        }

        /// <summary>Every rule logs from <paramref name="level"/> up.</summary>
        public static void EnableLevelForAllRules([NotNull] LogLevel level)
        {
            Check.NotNull(level, nameof(level));
            var configuration = LogManager.Configuration;
            if (configuration == null)
            {
                return;
            }

            foreach (var rule in configuration.LoggingRules)
            {
                rule.EnableLoggingForLevels(level, LogLevel.Fatal);
            }

            LogManager.ReconfigExistingLoggers();
        }

        /// <summary>Every file target writes its lines protected for the current user.</summary>
        public static void EnableEncryption()
        {
            var configuration = LogManager.Configuration;
            if (configuration == null)
            {
                return;
            }

            foreach (var target in configuration.AllTargets.OfType<FileTarget>())
            {
                if (!(target.Layout is ProtectedLayout))
                {
                    target.Layout = new ProtectedLayout { Inner = target.Layout };
                }
            }

            LogManager.ReconfigExistingLoggers();
        }
    }

    /// <summary>Renders its inner layout protected for the current user (base64).</summary>
    [Layout("protected")]
    public sealed class ProtectedLayout : Layout
    {
        public Layout Inner { get; set; } = "${longdate}|${level}|${logger}|${message}";

        protected override string GetFormattedMessage(LogEventInfo logEvent)
        {
            return ObjectProtector.ProtectString(Inner.Render(logEvent));
        }
    }
}
