// Stands in for the exception handling of Foundation.Common.Diagnostics in the maker's SDK (one
// place where unhandled and reported exceptions meet their handlers), which is not available.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Foundation.Common.Diagnostics
{
    public enum ExceptionPath
    {
        /// <summary>Reported by code that handled it.</summary>
        Reported,

        /// <summary>Unobserved in a background task.</summary>
        Background,

        /// <summary>Unhandled: the process ends.</summary>
        Fatal
    }

    public sealed class ExceptionInfo
    {
        public ExceptionInfo(Exception exception, ExceptionPath path)
        {
            Exception = Check.NotNull(exception, nameof(exception));
            Path = path;
        }

        public Exception Exception { get; }

        public ExceptionPath Path { get; }

        public string Message => Exception.Message;

        public string StackTrace => Exception.StackTrace;
    }

    public sealed class PreviewExceptionEventArgs : EventArgs
    {
        public PreviewExceptionEventArgs(ExceptionInfo info)
        {
            Info = Check.NotNull(info, nameof(info));
        }

        public ExceptionInfo Info { get; }
    }

    /// <summary>Sees an exception before the handlers do.</summary>
    public interface IExceptionPreviewer
    {
        void PreviewException(PreviewExceptionEventArgs e);
    }

    /// <summary>Hands each exception to the preview subscribers, then to every handler.</summary>
    public static class ExceptionManager
    {
        private static readonly List<Action<ExceptionInfo>> Handlers = new List<Action<ExceptionInfo>>();

        public static event EventHandler<PreviewExceptionEventArgs> PreviewException;

        public static void AddExceptionHandler(Action<ExceptionInfo> handler)
        {
            Check.NotNull(handler, nameof(handler));
            lock (Handlers)
            {
                Handlers.Add(handler);
            }
        }

        public static void RemoveExceptionHandler(Action<ExceptionInfo> handler)
        {
            lock (Handlers)
            {
                Handlers.Remove(handler);
            }
        }

        public static void Handle(Exception exception, ExceptionPath path)
        {
            var info = new ExceptionInfo(exception, path);
            PreviewException?.Invoke(null, new PreviewExceptionEventArgs(info));
            Action<ExceptionInfo>[] handlers;
            lock (Handlers)
            {
                handlers = Handlers.ToArray();
            }

            foreach (var handler in handlers)
            {
                handler(info);
            }
        }
    }

    /// <summary>Routes the process's unhandled exceptions and reported ones to the exception manager.</summary>
    public static class ExceptionPolicy
    {
        private static int _setups;

        public static void Setup()
        {
            if (System.Threading.Interlocked.Increment(ref _setups) == 1)
            {
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
            }
        }

        public static void Teardown()
        {
            if (System.Threading.Interlocked.Decrement(ref _setups) == 0)
            {
                AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
                TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
            }
        }

        public static void ReportException(Exception exception)
        {
            ExceptionManager.Handle(Check.NotNull(exception, nameof(exception)), ExceptionPath.Reported);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception exception)
            {
                ExceptionManager.Handle(exception, ExceptionPath.Fatal);
            }
        }

        private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            ExceptionManager.Handle(e.Exception, ExceptionPath.Background);
            e.SetObserved();
        }
    }
}
