/*
 * Starts the service executable as a hidden child process from the folder holding the executing
 * assembly, and stops it by setting a named IPC event. The event name is created once per launcher
 * and appended to the child's command line, so the child and StopCore share it. Before starting,
 * running processes with the service's name are checked, and a match on the same full path reports
 * AlreadyLaunched. Any exception while looking up or starting processes is logged and turned into
 * Failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation.Annotations;
using Foundation.Common.Ipc;
using NLog;
using Process = System.Diagnostics.Process;

namespace Vpn.Client.Sdk.Management
{
    internal sealed class ConsoleServiceLauncher : ServiceLauncher
    {
        private readonly IServiceNameInfo _serviceNameInfo;
        /// <summary>
        /// Fixed for the lifetime of this instance, so every launch hands the same event name to
        /// the child and StopCore sets that same event.
        /// </summary>
        private readonly string _terminationEventName;

        public ConsoleServiceLauncher(IServiceNameInfo serviceNameInfo)
        {
            Check.NotNull(serviceNameInfo, nameof(serviceNameInfo));

            _serviceNameInfo = serviceNameInfo;
            _terminationEventName = CreateRandomEventName();
        }

        protected override LaunchResult LaunchCore(IEnumerable<string> parameters)
        {
            var currentLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var serviceExecutableName = _serviceNameInfo.ServiceExecutableName + ".exe";
            // When the assembly location has no directory, the bare file name is used and
            // Process.Start resolves it.
            var serviceExecutablePath = currentLocation is not null ? Path.Combine(currentLocation, serviceExecutableName) : serviceExecutableName;

            // Caller parameters come first, then the hosting switches, with the event name always
            // last; for example parameters {"-a"} give "-a -console -tui <event name>".
            var processParameters = string.Join(
                " ",
                parameters.Concat(EnumerateHostinParameters())
            );

            try
            {
                var existingProcesses = Process.GetProcessesByName(_serviceNameInfo.ServiceExecutableName);

                // Full paths are compared ignoring case, so a same-named executable from another
                // folder does not count as already launched.
                if (existingProcesses.Any(x => string.Equals(TryGetMainModuleFileName(x), serviceExecutablePath, StringComparison.OrdinalIgnoreCase)))
                {
                    return LaunchResult.AlreadyLaunched;
                }

                // Disposing the Process object only releases this handle; the child keeps running.
                using var serviceProcess = Process.Start(new ProcessStartInfo(serviceExecutablePath, processParameters)
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                });

                if (serviceProcess is null)
                {
                    Logger.Error(CultureInfo.InvariantCulture, "{0} launch failed.", serviceExecutableName);
                    return LaunchResult.Failed;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, CultureInfo.InvariantCulture, "Process creation for '{0}' failed.", serviceExecutableName);
                return LaunchResult.Failed;
            }

            return LaunchResult.Success;
        }

        protected override bool StopCore()
        {
            // No wait for the child to exit follows, so true means only that the event was set.
            if (!IpcEvent.Set(_terminationEventName))
            {
                Logger.Error(CultureInfo.InvariantCulture, "Setting the process termination event failed.");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reading MainModule throws for processes that have exited or cannot be inspected.
        /// Returning null makes such processes never match in the path check.
        /// </summary>
        private static string? TryGetMainModuleFileName(Process process)
        {
            try
            {
                return process.MainModule?.FileName;
            }
            catch (Win32Exception)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private IEnumerable<string> EnumerateHostinParameters()
        {
            yield return "-console";
            yield return "-tui";
            yield return _terminationEventName;
        }
    }
}
