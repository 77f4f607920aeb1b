/*
 * Links the application's exception handling to event tracking while the container scope is alive.
 * Initialize installs the exception policy and hooks into the exception manager, and Dispose
 * removes them in reverse order. Every handled exception becomes a tracked app error. Fatal
 * exceptions also block until the event tracker has flushed.
 */
using Foundation.Annotations;
using Foundation.Common.Diagnostics;
using Foundation.Composition;
using Foundation.Tracking;
using NLog;
using System.Threading;
using System.Threading.Tasks;
using Vpn.Common.Sdk.Tracking;

namespace Vpn.Common.Sdk.Diagnostics
{
    internal sealed class AppErrorReportingService : IContainerScopeService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IExceptionPreviewer _exceptionPreviewer;
        private readonly IMetaEventTracker _metaEventTracker;
        private readonly IFlushableEventTracker _eventTracker;

        public AppErrorReportingService([NotNull] IExceptionPreviewer exceptionPreviewer,
                [NotNull] IMetaEventTracker metaEventTracker, [NotNull] IFlushableEventTracker eventTracker)
        {
            _exceptionPreviewer = Check.NotNull(exceptionPreviewer, nameof(exceptionPreviewer));
            _metaEventTracker = Check.NotNull(metaEventTracker, nameof(metaEventTracker));
            _eventTracker = Check.NotNull(eventTracker, nameof(eventTracker));
        }

        /// <summary>
        /// Policy setup must come before the handlers are added, mirroring Dispose, which removes
        /// the handlers before tearing the policy down.
        /// </summary>
        public void Initialize()
        {
            ExceptionPolicy.Setup();

            ExceptionManager.AddExceptionHandler(CoreHandleException);
            ExceptionManager.PreviewException += HandlePreviewException;
        }

        public void Dispose()
        {
            ExceptionManager.RemoveExceptionHandler(CoreHandleException);
            ExceptionManager.PreviewException -= HandlePreviewException;

            ExceptionPolicy.Teardown();
        }

        /// <summary>
        /// Turns the exception info into an app error and tracks it. On the fatal path it waits
        /// synchronously so queued events are sent before the process ends.
        /// </summary>
        private void CoreHandleException(ExceptionInfo e)
        {
            Check.NotNull(e, nameof(e));
            try
            {
                var error = e.CreateAppError();
                _metaEventTracker.Track(error);

                if (e.Path == ExceptionPath.Fatal)
                {
                    // the "Unwrap" call doesn't really do anything, especially if we immediately process
                    // the tracking queue from the returned task, but we may wish to make this async in
                    // the future

                    // use a dedicated TaskScheduler as this could happen during shutdown or restart
                    Task.Factory.StartNew(_eventTracker.Flush, CancellationToken.None,
                            TaskCreationOptions.LongRunning, TaskScheduler.Default)
                        .Unwrap()
                        .GetAwaiter().GetResult();
                }
            }
            catch (System.Exception exception)
            {
                // Any failure while tracking is logged with the original exception's message and
                // stack, so the handler itself never throws back into the exception manager.
                Logger.Error(exception, LogMessages.TrackingError, e.Message, e.StackTrace);
            }
        }

        private void HandlePreviewException(object sender, PreviewExceptionEventArgs e)
        {
            _exceptionPreviewer?.PreviewException(e);
        }
    }
}
