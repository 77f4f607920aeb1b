/*
 * Starts a service through the subclass's LaunchCore and, after a fresh start, waits for the
 * service to signal back over a named global IPC event. The event name is made once per instance
 * and passed to LaunchCore as the argument pair "-event" <name>, so the service learns which event
 * to signal. Launch returns false on Failed and true at once on AlreadyLaunched. On Success it
 * returns whether the event arrives within ten seconds. Stop hands off to StopCore.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Common.Ipc;
using NLog;

namespace Vpn.Client.Sdk.Management
{
    internal abstract class ServiceLauncher : IServiceLauncher
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Set once in the constructor and reused by every Launch on this instance, both as the
        /// launch argument and as the name the receiver listens on.
        /// </summary>
        private readonly string _eventName;

        protected abstract LaunchResult LaunchCore(IEnumerable<string> parameters);

        protected abstract bool StopCore();

        protected ServiceLauncher()
        {
            _logger = LogManager.GetLogger(GetType().ToString());
            _eventName = CreateRandomEventName();
        }

        /// <summary>
        /// Outcome reported by LaunchCore; only Success makes Launch wait for the service's signal.
        /// </summary>
        protected enum LaunchResult
        {
            Success,
            AlreadyLaunched,
            Failed
        }

        protected ILogger Logger => _logger;

        public async Task<bool> Launch()
        {
            _logger.Trace("> ");

            var args = CreateLaunchArgs();

            var result = LaunchCore(args);

            return result switch
            {
                LaunchResult.Failed => false,
                LaunchResult.AlreadyLaunched => true,
                _ => await WaitForMessageFromServerAsync(TimeSpan.FromSeconds(10)).ConfigureAwait(false),
            };
        }

        public bool Stop()
        {
            _logger.Trace("<");
            return StopCore();
        }

        /// <summary>
        /// Overwrites an 8-byte buffer, first filled from the current ticks, with random bytes and
        /// returns it as 16 uppercase hex characters. If the random provider throws, it returns a
        /// GUID's 32 uppercase hex digits instead.
        /// </summary>
        protected static string CreateRandomEventName()
        {
            var bytes = BitConverter.GetBytes(DateTime.Now.Ticks);
            try
            {
                using var randomNumberGenerator = new RNGCryptoServiceProvider();
                randomNumberGenerator.GetBytes(bytes);
            }
            catch
            {
                var guid = Guid.NewGuid();
                return guid.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant();
            }

            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToUpperInvariant();
        }

        /// <summary>
        /// Awaits the event under a token that cancels after the timeout. A false result is logged
        /// as a failed wait; any exception from creating or awaiting the receiver is logged as a
        /// timeout. Both cases return false.
        /// </summary>
        private async Task<bool> WaitForMessageFromServerAsync(TimeSpan timeout)
        {
            try
            {
                using var receiver = IpcEventReceiver.CreateGlobal(_eventName);

                using var cts = new CancellationTokenSource(timeout);

                if (!await receiver.WaitForEventAsync(cts.Token).ConfigureAwait(false))
                {
                    _logger.Error(
                        CultureInfo.InvariantCulture,
                        "{0}: Receiver.WaitForEventAsync failed.",
                        "> ");

                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(
                    exception,
                    CultureInfo.InvariantCulture,
                    "{0}: OnStart request timed out without response from service.",
                    "> ");

                return false;
            }
        }

        /// <summary>
        /// Lazy iterator: each enumeration yields the two arguments again.
        /// </summary>
        private IEnumerable<string> CreateLaunchArgs()
        {
            yield return "-event";
            yield return _eventName;
        }
    }
}
