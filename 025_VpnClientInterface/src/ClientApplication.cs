/*
 * Bootstraps the Prism/Unity WPF client. Startup sets up logging and TLS, parses arguments, runs
 * the deep-link hooks and enforces a single running instance before Prism builds the container and
 * the modules, which derived classes choose through the abstract module types. After
 * initialization it installs exception handling, subscribes to the application exit event, reports
 * the start and sets up power-mode handling, then asks for the main window to be shown. Shutdown
 * goes through the exit event: power and IPC are torn down, a connected tunnel is dropped, the UI
 * is hidden and the container is disposed before Shutdown runs on the dispatcher. The Exit handler
 * repeats the IPC teardown, and a flag makes sure it happens only once.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Debugging;
using Foundation.Common.Diagnostics;
using Foundation.Common.Threading;
using Foundation.Composition;
using Foundation.Sdk;
using Foundation.Sdk.Presentation;
using Foundation.Sdk.Presentation.Diagnostics;
using Foundation.Vpn;
using NLog;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using Unity;
using Vpn.Client.Infrastructure;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Interface.CommandLine;
using Vpn.Client.Interface.Events;
using Vpn.Client.Interface.Events.MainWindow;
using Vpn.Client.Sdk;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Dialogs;
using Vpn.Client.Services.Power;
using Vpn.Client.Services.Tracking;
using ExceptionInfo = Foundation.Common.Diagnostics.ExceptionInfo;
using Logging = Foundation.Common.Diagnostics.Logging;
using ExceptionPath = Foundation.Common.Diagnostics.ExceptionPath;

namespace Vpn.Client.Interface
{
    public abstract class ClientApplication : PrismApplication
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Created in CheckSingleInstance and disposed by TeardownIpc. It stays null until
        /// OnStartup reaches the single-instance check.
        /// </summary>
        private LimitSingleInstance _limitSingleInstance;

        private CommandLineOptions _commandLineOptions;

        /// <summary>
        /// Set by the first TeardownIpc call, so the later Exit handler does not unsubscribe and
        /// dispose a second time.
        /// </summary>
        private bool _teardownIpcIsCalled;

        /// <summary>
        /// ConfigureModuleCatalog uses these types, and their Type.Name values, as Prism module
        /// names in the dependency lists.
        /// </summary>
        protected abstract Type SdkModuleType { get; }

        protected abstract Type ProductOverridesModuleType { get; }

        protected abstract Type InterfaceModuleType { get; }

        protected abstract Type ServicesModuleType { get; }

        /// <summary>
        /// Key passed to LimitSingleInstance; launches that use the same key count as one
        /// application.
        /// </summary>
        protected abstract string SingleInstanceId { get; }

        protected ClientApplication()
        {
            // Subscribed in the constructor so the cleanup runs on every Exit, including the early
            // Shutdown after a failed single-instance check.
            Exit += OnClientApplicationExit;
        }

        /// <summary>
        /// Reads the crash quirk; a missing value counts as false.
        /// </summary>
        private static bool ThrowExceptionOnStartup =>
            (bool)(Quirks.Instance.Get<Bool>(Quirks.CrashExceptionOnStartup).Value ?? (Bool)false);

        /// <summary>
        /// Opens and at once closes a throwaway ToolTip. OnStartup calls it before base.OnStartup,
        /// so this happens before Prism creates the shell window.
        /// </summary>
        private static void FixToolTipStartupIssue()
        {
            var toolTip = new ToolTip();
            toolTip.IsOpen = true;
            toolTip.IsOpen = false;
        }

        /// <summary>
        /// Custom wrappers are registered first. Then exactly one mode applies: with the
        /// performance-logging quirk every rule is raised to Trace, and otherwise log encryption is
        /// enabled.
        /// </summary>
        private static void InitLogging()
        {
            Logging.RegisterCustomWrappers();
            if (Quirks.Instance.Get<bool>(Quirks.PerformanceLogging).Value)
            {
                Logging.EnableLevelForAllRules(LogLevel.Trace);
            }
            else
            {
                Logging.EnableEncryption();
            }
        }

        protected override void OnStartup([NotNull] StartupEventArgs e)
        {
            Check.NotNull(e, nameof(e));
            // Logging is configured before anything else so that every later startup step is
            // captured.
            InitLogging();

            Logger.Info("Application starting..");

            // This is a process-wide ServicePointManager setting, applied before base.OnStartup
            // loads any module.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            _commandLineOptions = CommandLineParser.Parse(e.Args);
            OnProcessCustomCommand(_commandLineOptions);
            Logger.Info("Handle custom uri: {0}", _commandLineOptions.CustomUri);
            if (e.Args.Length > 0)
            {
                Logger.Info("Custom args: " + string.Join(", ", e.Args));
                // HandleDeepLink runs before the single-instance check, so a second launch that is
                // about to exit still handles its first argument.
                HandleDeepLink(e.Args[0]);
            }

            // A false result means Shutdown was already requested. Returning here skips
            // base.OnStartup, so Prism never builds the container or the shell for this process.
            if (!CheckSingleInstance())
            {
                Logger.Warn(CultureInfo.InvariantCulture, "Abort application start: single instance {0} already running.", nameof(SingleInstanceId));
                return;
            }

            FixToolTipStartupIssue();
            base.OnStartup(e);

            // Runs after Prism has built the modules; with no arguments the hook receives
            // string.Empty.
            if (e.Args.Length > 0)
            {
                Logger.Info("Custom args: " + string.Join(", ", e.Args));
                HandleDeepLinkServer(e.Args[0]);
            }
            else
            {
                HandleDeepLinkServer(string.Empty);
            }
        }

        protected virtual void HandleDeepLink(string link)
        {
        }

        protected virtual void HandleDeepLinkServer(string link)
        {

        }

        protected virtual void OnProcessCustomCommand(CommandLineOptions options)
        {
        }

        protected override void OnInitialized()
        {
            // The exception handler and dispatcher policy are attached first, so the steps that
            // follow are already covered. OnClientApplicationExit removes both again.
            ExceptionManager.AddExceptionHandler(ExceptionManagerOnOnException);
            DispatcherExceptionPolicy.Attach(Dispatcher);

            RegisterForExitEvent();
            ReportApplicationStart();
            RegisterSystemStateNotifications();

            // base.OnInitialized and the title are only touched when a main window exists.
            if (MainWindow != null)
            {
                base.OnInitialized();
                MainWindow.Title = Container.Resolve<IStaticProductInfo>().PrimaryCanonicalName;
            }

            // Published whether or not MainWindow exists.
            Container.Resolve<IEventAggregator>().GetEvent<ShowAndActivateMainWindowEvent>().Publish();
        }

        private void RegisterSystemStateNotifications()
        {
            var powerMonitor = Container.Resolve<IPowerModeService>();
            powerMonitor.Initialize();

            powerMonitor.ReconnectAfterResume = true;
        }

        private void ReportApplicationStart()
        {
            var tracking = Container.Resolve<IAppStartTrackingService>();
            // Reason comes from the options parsed in OnStartup, so this must run after it.
            tracking.TrackAppStart(_commandLineOptions.Reason);
        }

        /// <summary>
        /// Final cleanup on every exit path. LogManager.Shutdown comes last so the steps before it
        /// are still logged and NLog flushes its targets.
        /// </summary>
        private void OnClientApplicationExit(object sender, ExitEventArgs e)
        {
            Logger.Info("On client application exit");
            TeardownIpc();
            DispatcherExceptionPolicy.Detach(Dispatcher);
            ExceptionManager.RemoveExceptionHandler(ExceptionManagerOnOnException);
            LogManager.Shutdown();
        }

        private void TeardownIpc()
        {
            Logger.Trace("Teardown IPC before application exit");

            // The trace above is logged on every call, but only the first call unsubscribes and
            // disposes.
            if (_teardownIpcIsCalled) return;

            _teardownIpcIsCalled = true;
            _limitSingleInstance.SecondInstanceStart -= LimitSingleInstanceOnSecondInstanceStart;
            _limitSingleInstance.Dispose();
        }

        private bool CheckSingleInstance()
        {
            _limitSingleInstance = new LimitSingleInstance(SingleInstanceId);
            // Another instance holds the key, so request shutdown and tell OnStartup to stop.
            if (_limitSingleInstance.IsAnotherInstanceRunning())
            {
                Shutdown();
                return false;
            }

            // When a later launch uses the same key, this handler publishes
            // ShowAndActivateMainWindowEvent in this process.
            _limitSingleInstance.SecondInstanceStart += LimitSingleInstanceOnSecondInstanceStart;
            return true;
        }

        private void LimitSingleInstanceOnSecondInstanceStart(object sender, EventArgs e)
        {
            Container.Resolve<IEventAggregator>().GetEvent<ShowAndActivateMainWindowEvent>().Publish();
        }

        private void RegisterForExitEvent()
        {
            // ThreadOption.UIThread delivers the handler on the dispatcher, whatever thread
            // publishes the event.
            Container.Resolve<IEventAggregator>().GetEvent<ApplicationExitEvent>()
                .Subscribe(OnApplicationExitEvent, ThreadOption.UIThread);
        }

        /// <summary>
        /// async void because it is an event callback. After ConfigureAwait(false) the rest may
        /// continue off the UI thread, which is why OnShutdown marshals back to the dispatcher.
        /// </summary>
        private async void OnApplicationExitEvent()
        {
            Logger.Info("OnShutdownApplicationEvent");
            await ShutdownApplication().ConfigureAwait(false);
            OnShutdown(0);
        }

        private async Task ShutdownApplication()
        {
            Logger.Trace("Shutdown application");
            // Order matters. Power monitoring and IPC stop first, and a connected tunnel is
            // disconnected while its services still exist. Then the UI is hidden, the finalizer
            // runs, and the container is disposed last because every earlier step resolves from
            // it.
            Container.Resolve<IPowerModeService>().Teardown();
            TeardownIpc();
            var connectionService = Container.Resolve<IConnectionService>();
            // Only the Connected state leads to a disconnect; any other state is left as it is.
            if (Container.Resolve<IConnectionStateInfo>().State == ConnectionState.Connected)
            {
                await connectionService.DisconnectAsync(VpnConnectionReason.ApplicationRun)
                    .ConfigureAwait(false);
            }

            var eventAggregator = Container.Resolve<IEventAggregator>();
            // Hide UI
            eventAggregator.GetEvent<HideMainWindowEvent>().Publish();
            eventAggregator.GetEvent<HideNotifyIconEvent>().Publish();

            await Container.Resolve<IServiceRegistryFinalizer>().Execute().ConfigureAwait(false);
            Container.GetContainer().Dispose();
        }

        private void ExceptionManagerOnOnException(ExceptionInfo d)
        {
            // Only exceptions that arrive on the background path lead to CrashIfRequired.
            if (d.Path == ExceptionPath.Background)
            {
                CrashIfRequired();
            }
        }

        /// <summary>
        /// Conditional("RELEASE") removes every call to this method unless the RELEASE symbol is
        /// defined, so other builds never exit here.
        /// </summary>
        [Conditional("RELEASE")]
        private static void CrashIfRequired()
        {
            try
            {
                // When the crash quirk is off, this starts a hidden taskkill process with the
                // runas verb and a timeout of 5. Environment.Exit(1) runs either way, and an
                // exception from these calls is logged instead.
                if (!ThrowExceptionOnStartup)
                {
                    var psi = new ProcessStartInfo
                                  {
                                      Arguments = string.Format(
                                          CultureInfo.InvariantCulture,
                                          "-timeout {0} -pid \"{1}\"",
                                          5,
                                          Assembly.GetEntryAssembly().Location),
                                      WindowStyle = ProcessWindowStyle.Hidden,
                                      CreateNoWindow = true,
                                      FileName = "taskkill",
                                      Verb = "runas"
                                  };
                    Process.Start(psi);
                }

                Environment.Exit(1);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to kill parent process");
            }
        }

        private void OnShutdown(int exitcode)
        {
            void ShutdownDelegate()
            {
                Shutdown(exitcode);
            }

            // Shutdown must run on the dispatcher thread. Invoke blocks the caller until it has
            // run there.
            if (Dispatcher.CheckAccess())
            {
                ShutdownDelegate();
            }
            else
            {
                Dispatcher.Invoke(ShutdownDelegate);
            }
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            Check.NotNull(moduleCatalog, nameof(moduleCatalog));

            // Prism matches dependency lists by module name, which AddModule(Type) takes from
            // Type.Name; that is why the lists use Name and nameof values.
            base.ConfigureModuleCatalog(moduleCatalog);
            moduleCatalog.AddModule<InfrastructureModule>();
            // The interface module below depends on it by name.
            moduleCatalog.AddModule<CoreModule>();
            moduleCatalog.AddModule(SdkModuleType);
            moduleCatalog.AddModule(ProductOverridesModuleType);
            // The shared client services module, which the services below depend on by name.
            moduleCatalog.AddModule<Vpn.Client.Services.ClientServicesModule>();
            // The services module loads only after the SDK, product-overrides and shared client
            // services modules.
            moduleCatalog.AddModule(ServicesModuleType, new[] { SdkModuleType.Name, ProductOverridesModuleType.Name, nameof(Vpn.Client.Services.ClientServicesModule) });
            moduleCatalog.AddModule(InterfaceModuleType, new[] { SdkModuleType.Name, nameof(CoreModule), nameof(ClientInterfaceModule) });
        }

        protected override IContainerExtension CreateContainerExtension()
        {
            var extension = base.CreateContainerExtension();
            // The Unity extension is added as soon as the container is created, before any module
            // registers types.
            extension.GetContainer().AddNewExtension<InitializableContainerExtension>();
            return extension;
        }
    }
}
