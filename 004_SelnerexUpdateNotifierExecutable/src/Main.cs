/*
 * Main opens or creates a named manual-reset event, and whether the event already existed tells a
 * first instance from a later one. A first instance run with no arguments shows the progress
 * window and registers a thread-pool wait on that event. A later instance run with --quit sets the
 * event, and the first instance's callback then shuts its Application down on the dispatcher
 * thread. Any other argument pattern shows a usage message box.
 */
using Selnerex.UpdateNotifier.Executable.Properties;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;


namespace Selnerex.UpdateNotifier.Executable
{
    internal static class Program
    {
        private const string QuitAction = "--quit";
        private const string QuitEventName = "Selnerex.UpdateNotifier.Executable.Quit";

        /// <summary>
        /// Shared between both roles: the first instance waits on it and a later instance signals
        /// it.
        /// </summary>
        private static EventWaitHandle _quitEventWaitHandle;

        [SuppressMessage("Microsoft.Security", "CA2109", Justification = "Win32 callback can only be an entry point here in this executable.")]
        [STAThread]
        public static void Main(string[] args)
        {
            // Exceptions from any branch are caught and discarded, so the process exits without a
            // report.
            try
            {
                bool isNotExists;
                // isNotExists is true only when this call created the event; it starts unsignaled,
                // and once set it stays set because it is manual-reset.
                _quitEventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, QuitEventName, out isNotExists);

                switch (args.Length)
                {
                    case 0:
                        // A second plain launch while a window is already open gets the usage box
                        // instead of a second window.
                        if (isNotExists)
                        {
                            ShowProgress();
                        }
                        else
                        {
                            ShowUsage();
                        }
                        break;
                    case 1:
                        if (String.Equals(args[0], QuitAction, StringComparison.OrdinalIgnoreCase))
                        {
                            // If this call created the event, no window is listening, so nothing
                            // is signalled.
                            if (!isNotExists)
                            {
                                DismissProgress();
                            }
                        }
                        else
                        {
                            ShowUsage();
                        }
                        break;
                    default:
                        ShowUsage();
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "User friendly reporting.")]
        private static void ShowProgress()
        {
            void HandleStartup(object sender, StartupEventArgs e)
            {
                var state = new UpdateNotifierState() { Application = (Application)sender };
                // The wait fires once with no timeout; Handle is assigned after registration, so
                // HandleQuitEvent null-checks it in case the signal arrives first.
                state.Handle = ThreadPool.RegisterWaitForSingleObject(_quitEventWaitHandle,
                    HandleQuitEvent, state, Timeout.InfiniteTimeSpan, true);
            }
            var application = new Application();
            application.Startup += HandleStartup;
            application.Run(new UpdateProgressView());
        }

        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "User friendly reporting.")]
        private static void HandleQuitEvent(object state, bool timedOut)
        {
            if (state is UpdateNotifierState notifierState)
            {
                notifierState.Handle?.Unregister(null);
                var application = notifierState.Application;
                // The callback runs on a thread-pool thread, so Shutdown is marshalled to the
                // dispatcher unless access is already granted.
                if (application.Dispatcher.CheckAccess())
                {
                    application.Shutdown();
                }
                else
                {
                    application.Dispatcher.Invoke(() =>
                    {
                        application.Shutdown();
                    });
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "User friendly reporting.")]
        private static void DismissProgress()
        {
            _quitEventWaitHandle.Set();
        }

        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "User friendly reporting.")]
        private static void ShowUsage()
        {
            MessageBox.Show(String.Format(CultureInfo.InvariantCulture, "USAGE:{0}" +
                                                                "Show update progress dialog: Selnerex.UpdateNotifier.Executable{0}" +
                                                                "Dismiss update progress dialog: Velbelor.UpdateNotifier.Executable " + QuitAction, Environment.NewLine),
                "USAGE", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }

    /// <summary>
    /// Carries the running Application and its wait registration from HandleStartup into
    /// HandleQuitEvent.
    /// </summary>
    internal sealed class UpdateNotifierState
    {
        public Application Application { get; set; }

        public RegisteredWaitHandle Handle { get; set; }
    }
}
