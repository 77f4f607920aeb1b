/*
 * Controls the service through the Windows Service Control Manager. LaunchCore reports
 * AlreadyLaunched when the service is Running. Otherwise it starts the service with the caller's
 * arguments followed by the current user's SID, then waits up to ten seconds for the Running
 * state. A timeout or any other exception is logged and counts as Failed. StopCore only sends a
 * stop request to a running service and does not wait for it to stop. IsServiceAvailable tells
 * whether a service with the configured name is installed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using Foundation.Annotations;
using NLog;

namespace Vpn.Client.Sdk.Management
{
    internal sealed class ScmServiceLauncher : ServiceLauncher
    {
        private readonly IServiceNameInfo _serviceNameInfo;
        /// <summary>
        /// Taken once from the process identity at construction. When it is null, no -user
        /// arguments are passed.
        /// </summary>
        private readonly string? _userSid;

        public ScmServiceLauncher(IServiceNameInfo serviceNameInfo)
        {
            Check.NotNull(serviceNameInfo, nameof(serviceNameInfo));

            _serviceNameInfo = serviceNameInfo;
            _userSid = WindowsIdentity.GetCurrent().User?.Value;
        }

        public bool IsServiceAvailable()
        {
            // Names are compared with ==, which is ordinal and case-sensitive.
            return ServiceController.GetServices().Any(IsServiceControllerAvailable);
        }

        protected override LaunchResult LaunchCore(IEnumerable<string> parameters)
        {
            var serviceStartTimeout = TimeSpan.FromSeconds(10);

            try
            {
                using var serviceController = new ServiceController(_serviceNameInfo.ServiceName);

                // Only Running short-circuits. Any other state, such as StartPending, goes on to
                // Start, and an exception raised there ends as Failed.
                if (serviceController.Status == ServiceControllerStatus.Running)
                {
                    return LaunchResult.AlreadyLaunched;
                }

                var processParameters = parameters.Concat(EnumerateHostingParameters()).ToArray();
                Logger.Trace(CultureInfo.InvariantCulture,"Starting service '{0}' with parameters '{1}'", _serviceNameInfo.ServiceName, string.Join(" ", processParameters));

                serviceController.Start(processParameters);
                // WaitForStatus throws once the ten seconds pass. That exception is caught below,
                // so the result is Failed even if the service reaches Running later.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, serviceStartTimeout);
            }
            catch (Exception e)
            {
                Logger.Error(e, CultureInfo.InvariantCulture, "{0} launch failed.", "service");
                return LaunchResult.Failed;
            }

            return LaunchResult.Success;
        }

        protected override bool StopCore()
        {
            try
            {
                using var serviceController = new ServiceController(_serviceNameInfo.ServiceName);

                // Any state other than Running, including StopPending, returns false without a
                // request.
                if (serviceController.Status != ServiceControllerStatus.Running)
                {
                    return false;
                }

                // Stop only sends the request; the method returns true before the service has
                // stopped.
                serviceController.Stop();
            }
            catch (Exception e)
            {
                Logger.Error(e, CultureInfo.InvariantCulture, "{0} stop failed.", "service");
                return false;
            }

            return true;
        }

        private bool IsServiceControllerAvailable(ServiceController serviceController)
        {
            return serviceController.ServiceName == _serviceNameInfo.ServiceName;
        }

        private IEnumerable<string> EnumerateHostingParameters()
        {
            if (_userSid is not null)
            {
                yield return "-user";
                yield return _userSid;
            }
        }
    }
}
