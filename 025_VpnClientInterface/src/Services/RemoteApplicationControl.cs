/*
 * Lets another process ask this application to exit through a named IPC event. Initialize starts a
 * background task that waits for that event and publishes an application-exit event when the wait
 * reports that it arrived. Dispose cancels the wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common.Ipc;
using Prism.Events;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Interface.Events;

namespace Vpn.Client.Interface.Services
{
    internal sealed class RemoteApplicationControl : IInitializable, IDisposable
    {
        private readonly IEventAggregator myEventAggregator;
        private readonly CancellationTokenSource myCancellation;
        /// <summary>
        /// Set by the background task once it has disposed the cancellation source, so Dispose does
        /// not call Cancel on a disposed source.
        /// </summary>
        private bool myIsDisposed;

        public RemoteApplicationControl(IEventAggregator eventAggregator)
        {
            Check.NotNull(eventAggregator, nameof(eventAggregator));
            myEventAggregator = eventAggregator;
            myCancellation = new CancellationTokenSource();
        }

        public void Initialize()
        {
            Task.Run(async () =>
            {
                using (var eventReceiver = IpcEventReceiver.ForCurrentProcess("Application.Exit.Event"))
                {
                    try
                    {
                        if (await eventReceiver.WaitForEventAsync(myCancellation.Token).ConfigureAwait(false))
                        {
                            // This is published from the thread-pool task, not from the UI thread.
                            myEventAggregator.GetEvent<ApplicationExitEvent>().Publish();
                        }
                    }
                    finally
                    {
                        myCancellation.Dispose();
                        myIsDisposed = true;
                    }
                }
            });
        }

        public void Dispose()
        {
            if (!myIsDisposed)
            {
                myCancellation.Cancel();
            }
        }
    }
}
