// Stands in for pieces of Foundation.Sdk.Presentation in the maker's SDK, which are not
// available: the single-instance guard of a desktop application, the route of the dispatcher's
// unhandled exceptions to the exception manager, and the contract of a hyperlink handler.
using System;
using System.Threading;
using System.Windows.Threading;
using Foundation.Annotations;
using Foundation.Common.Diagnostics;

namespace Foundation.Sdk.Presentation
{
    /// <summary>
    /// Holds a named mutex while the first instance runs. A later instance finds it taken, signals
    /// the first one (which raises <see cref="SecondInstanceStart"/>) and is expected to exit.
    /// </summary>
    public sealed class LimitSingleInstance : IDisposable
    {
        private readonly Mutex _mutex;
        private readonly EventWaitHandle _secondInstanceSignal;
        private readonly bool _isFirstInstance;
        private RegisteredWaitHandle _registeredWait;
        private bool _disposed;

        public LimitSingleInstance(string id)
        {
            Check.NotNull(id, nameof(id));
            _mutex = new Mutex(true, $"Local\\{id}.instance", out _isFirstInstance);
            _secondInstanceSignal = new EventWaitHandle(false, EventResetMode.AutoReset, $"Local\\{id}.second");
            if (_isFirstInstance)
            {
                _registeredWait = ThreadPool.RegisterWaitForSingleObject(
                    _secondInstanceSignal,
                    (state, timedOut) => SecondInstanceStart?.Invoke(this, EventArgs.Empty),
                    null,
                    Timeout.Infinite,
                    false);
            }
        }

        /// <summary>Raised in the first instance, on a pool thread, each time another instance starts.</summary>
        public event EventHandler SecondInstanceStart;

        /// <summary>True in a later instance, which has then told the first one that it started.</summary>
        public bool IsAnotherInstanceRunning()
        {
            if (_isFirstInstance)
            {
                return false;
            }

            _secondInstanceSignal.Set();
            return true;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _registeredWait?.Unregister(null);
            _registeredWait = null;
            if (_isFirstInstance)
            {
                _mutex.ReleaseMutex();
            }

            _mutex.Dispose();
            _secondInstanceSignal.Dispose();
        }
    }
}

namespace Foundation.Sdk.Presentation.Diagnostics
{
    /// <summary>Hands the exceptions that a dispatcher leaves unhandled to the exception manager.</summary>
    public static class DispatcherExceptionPolicy
    {
        public static void Attach(Dispatcher dispatcher)
        {
            Check.NotNull(dispatcher, nameof(dispatcher));
            dispatcher.UnhandledException += OnUnhandledException;
        }

        public static void Detach(Dispatcher dispatcher)
        {
            Check.NotNull(dispatcher, nameof(dispatcher));
            dispatcher.UnhandledException -= OnUnhandledException;
        }

        private static void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ExceptionManager.Handle(e.Exception, ExceptionPath.Fatal);
        }
    }
}

namespace Foundation.Sdk.Presentation.Markdown
{
    /// <summary>Opens a link that the user clicked.</summary>
    public interface IHyperlinkHandler
    {
        void Handle(Uri uri);
    }
}
