/*
 * Shuts down the opened WCF host when it is disposed asynchronously. It tries a graceful close
 * within CloseTimeout and, for most kinds of failure, falls back to Abort. It then disposes the
 * communication object whatever the outcome. Only unexpected exception types are rethrown after
 * logging. Communication, timeout and already-disposed errors are logged and swallowed, so
 * disposal normally completes.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.Threading.Tasks;
using Foundation.Common;
using NLog;

namespace Foundation.Rpc.Server.Internal
{
    internal sealed class WcfServiceHost : IWcfServiceHost
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This limit is passed to CloseAsync and repeated in the timeout warning.
        /// </summary>
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromMilliseconds(5);
        private readonly ICommunicationObject _communicationObject;

        public WcfServiceHost(ICommunicationObject communicationObject)
        {
            _communicationObject = communicationObject;
        }

        public void Dispose()
        {
        }

        public async ValueTask DisposeAsync()
        {
            Logger.Trace("Closing WCF Host");
            try
            {
                // ConfigureAwait(false) lets the rest of the method continue off the caller's
                // synchronization context.
                await _communicationObject.CloseAsync(CloseTimeout).ConfigureAwait(false);
            }
            catch (ObjectDisposedException e)
            {
                // An already disposed object cannot be aborted, so this case is only logged.
                Logger.Error(e, CultureInfo.InvariantCulture, "Closing WCF Host");
            }
            catch (CommunicationException e)
            {
                Logger.Error(e, CultureInfo.InvariantCulture, "Closing WCF Host");
                // After a failed close the object may be left faulted, so Abort forces it down.
                _communicationObject.Abort();
            }
            catch (TimeoutException e)
            {
                Logger.Warn(e, CultureInfo.InvariantCulture, "Closing WCF Host. Timeout after {0}.", CloseTimeout);
                _communicationObject.Abort();
            }
            catch (Exception e)
            {
                Logger.Error(e, CultureInfo.InvariantCulture, "Closing WCF Host");
                _communicationObject.Abort();
                // Unexpected failures are aborted and then rethrown. The finally block still
                // disposes the object before the exception leaves.
                throw;
            }
            finally
            {
                // This runs on success and on every catch path, including the rethrow.
                Disposable.TryDispose(_communicationObject);
            }

            Logger.Trace("WCF Host closed");
        }
    }
}
