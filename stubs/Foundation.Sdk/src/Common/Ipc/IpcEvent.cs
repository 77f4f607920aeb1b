// Stands in for the named events of Foundation.Common.Ipc in the maker's SDK (signals between
// processes), which are not available: named wait handles in the global namespace.
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Foundation.Common.Ipc
{
    public static class IpcEvent
    {
        /// <summary>Signals the named event; false when no process has created it.</summary>
        public static bool Set(string name)
        {
            Check.NotEmpty(name, nameof(name));
            try
            {
                using var handle = EventWaitHandle.OpenExisting(@"Global\" + name);
                return handle.Set();
            }
            catch (Exception e) when (e is WaitHandleCannotBeOpenedException || e is UnauthorizedAccessException || e is PlatformNotSupportedException || e is NotSupportedException)
            {
                return false;
            }
        }
    }

    /// <summary>Waits for another process to signal a named event.</summary>
    public sealed class IpcEventReceiver : IDisposable
    {
        private readonly EventWaitHandle _handle;

        private IpcEventReceiver(EventWaitHandle handle)
        {
            _handle = handle;
        }

        public static IpcEventReceiver CreateGlobal(string name)
        {
            Check.NotEmpty(name, nameof(name));
            return new IpcEventReceiver(new EventWaitHandle(false, EventResetMode.AutoReset, @"Global\" + name));
        }

        /// <summary>True when the event is signalled; cancelled by the token.</summary>
        public Task<bool> WaitForEventAsync(CancellationToken cancellationToken)
        {
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var registration = ThreadPool.RegisterWaitForSingleObject(_handle, (_, timedOut) => completion.TrySetResult(!timedOut), null, Timeout.Infinite, true);
            var cancellation = cancellationToken.Register(() => completion.TrySetCanceled());
            completion.Task.ContinueWith(_ =>
            {
                registration.Unregister(null);
                cancellation.Dispose();
            }, TaskScheduler.Default);
            return completion.Task;
        }

        public void Dispose()
        {
            _handle.Dispose();
        }
    }
}
