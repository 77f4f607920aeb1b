using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Unity;
using DaldaTro.IPC;
using DaldaTro.Elite;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using System.Text;
using DaldaTro.Common;
using DaldaTro.Models;
using DaldaTro.Models.Common;
using DaldaTro.Services;
using DaldaTro.Interfaces;
using DaldaTro.ViewModels.Service;
using DaldaTro.ViewModels;
using DaldaTro.ViewModels.Popup;
using DaldaTro.Views.Popup;

namespace DaldaTro;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : PrismApplication
{
    /// <summary>
    /// Kept as a field so this instance owns the named mutex for its whole lifetime; while it is
    /// held, later launches get createdNew false and act as secondary instances.
    /// </summary>
    Mutex _myMutex;
    /// <summary>
    /// True only when PrismApplication_Startup created the mutex; the default false makes OnStartup
    /// skip its own deep link.
    /// </summary>
    bool _isMainInstance;

    /// <summary>
    /// Scheme that every deep link must start with; each route constant below is appended to it, so
    /// scheme plus kDeeplinkEmail forms the prefix HandleDeepLink tests first.
    /// </summary>
    const string kDeeplinkSchema = "daldatro://";
    const string kDeeplinkLicense = "ks-license/";
    const string kDeeplinkEmail = "ks-email/";
    const string kDeeplinkEmailConfirm = "ks-confirm-email/";
    /// <summary>
    /// A decoded license payload equal to this constant leads to the email login dialog instead of
    /// a backend license activation.
    /// </summary>
    const string kDeeplinkSharedLic = "SHARED_LICENSE_ID_PLACEHOLDER";

    /// <summary>
    /// Used by HandleIpcDeepLink to bring the main window to the front when another instance
    /// forwards a link.
    /// </summary>
    [DllImport("User32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
    private static extern int SetForegroundWindow(nint hWnd);

    /// <summary>
    /// Always returns the resolved MainWindow, even in the AuthorizeToken path, where it only
    /// requests shutdown after authenticating the token.
    /// </summary>
    protected override Window CreateShell()
    {
        // args[0] is the executable path, so Length == 2 means exactly one user argument, which
        // must contain "AuthorizeToken".
        var args = Environment.GetCommandLineArgs();
        var window = Container.Resolve<MainWindow>();

        // Launch DaldaTro application to authorize the token (registration) from daldatro-connect then close the application
        if (args != null && args.Length == 2 && args[1].Contains("AuthorizeToken"))
        {
            var viewModel = Container.Resolve<DaldaTroViewModel>();
            viewModel.AuthenticateToken();
            Application.Current.Shutdown();
            return window;
        }

        this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        return window;
    }

    private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        e.ToString();
    }

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        /*
        *  Process deeplink in the main/only instance
        */
        if (e.Args.Length > 0)
        {
            // A secondary instance has already forwarded this same argument over IPC in
            // PrismApplication_Startup, so only the main instance handles it here.
            if (_isMainInstance)
            {
                Console.WriteLine($">>> Local processing of a deeplink for a MAIN INSTANCE");
                HandleDeepLink(e.Args [0]);
            }
            else
            {
                Console.WriteLine($">>> SKIP local processing of a deeplink for a SECONDAY INSTANCE");
            }
        }
    }
    /// <summary>
    /// Called from the UriArrived handler, possibly off the UI thread. The window handle is read
    /// and activated on the dispatcher, and any failure there is swallowed so the link is still
    /// processed afterwards on a pool thread.
    /// </summary>
    private void HandleIpcDeepLink(string deeplinkUrl)
    {
        // Bring main window on top. Even for OS calls hide/show from tray
        try
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                SetForegroundWindow(new System.Windows.Interop.WindowInteropHelper(MainWindow).Handle);
            });
        }
        catch (Exception)
        {
        }

        // Process it
        Task.Run(() => { HandleDeepLink(deeplinkUrl); });

    }

    private async void HandleDeepLink(string deeplinkUrl)
    {
        try
        {
            // No valid protocol
            if (!deeplinkUrl.StartsWith(kDeeplinkSchema))
            {
                // Links with any other scheme are dropped without a message.
                return;
            }

            // Process email or license
            {
                const string aprefix = $"{kDeeplinkSchema}{kDeeplinkEmail}";
                if (deeplinkUrl.StartsWith(aprefix))
                {
                    // FromBase64String throws FormatException on invalid Base64; the catch below
                    // turns that into a retry prompt.
                    var bytes = System.Convert.FromBase64String(deeplinkUrl.Replace(aprefix, string.Empty));
                    var enrypMessage = Encoding.UTF8.GetString(bytes);
                    await HandleDeepLinkEmail(enrypMessage);
                    return;
                }
            }
            {
                const string aprefix = $"{kDeeplinkSchema}{kDeeplinkEmailConfirm}";
                if (deeplinkUrl.StartsWith(aprefix))
                {
                    var bytes = System.Convert.FromBase64String(deeplinkUrl.Replace(aprefix, string.Empty));
                    var enrypMessage = Encoding.UTF8.GetString(bytes);
                    await HandleDeepLinkEmailConfirm(enrypMessage);
                    return;
                }
            }
            {
                const string aprefix = $"{kDeeplinkSchema}{kDeeplinkLicense}";
                if (deeplinkUrl.StartsWith(aprefix))
                {
                    var bytes = System.Convert.FromBase64String(deeplinkUrl.Replace(aprefix, string.Empty));
                    var enrypMessage = Encoding.UTF8.GetString(bytes);

                    // Login as shared user
                    if (enrypMessage == kDeeplinkSharedLic)
                    {
                        HandleDeepLinkSharedLicense();
                        return;
                    }

                    await HandleDeepLinkLicense(enrypMessage);
                    return;
                }
            }
        }
        catch(Exception e)
        {
            // Any failure in decoding or in an awaited handler reaches here. The user is asked
            // whether to retry, and on yes the whole link is processed again from the start.
            _ = e;
            {
                var userLoginService = Container.Resolve<IUserLoginService>();
                var retry = false;
                // The Task returned by the async lambda is awaited as well, so retry is set
                // before it is checked below.
                await await Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    retry = await userLoginService.ShowErrorRetry();
                });

                if(retry)
                {
                    // The retry is not awaited: it runs on a pool thread and this call ends, so a
                    // failure that keeps recurring prompts again each time the user accepts.
                    Task.Run(() =>
                    {
                        HandleDeepLink(deeplinkUrl);
                    });
                }
            }
        }
    }

    /// <summary>
    /// The backend activation runs on a pool thread. Item1 is its success flag and Item2 is passed
    /// to ActivateUser. There are three outcomes: backend failure closes the dialog and prompts
    /// retry; backend success with ActivateUser false prompts retry without closing; both
    /// succeeding closes the dialog and shows the activation message.
    /// </summary>
    private async Task HandleDeepLinkLicense(string license)
    {
        var elite = Container.Resolve<IEliteBackend>();
        var userLoginService = Container.Resolve<IUserLoginService>();
        var retry = false;

        var result = await Task.Run(() => elite.ActivateByLicense(license));

        // With an async lambda, Dispatcher.Invoke returns the lambda's Task, and awaiting it makes
        // sure retry is set before it is checked below.
        await Application.Current.Dispatcher.Invoke(async () =>
        {
            if (result.Item1)
            {
                if (userLoginService.ActivateUser(result.Item2))
                {
                    userLoginService.CloseDialog();
                    userLoginService.ActivateUser(result.Item2);
                    await userLoginService.ShowUserActivationMessage();
                }
                else
                {
                    retry = await userLoginService.ShowErrorRetry();
                }
            }
            else
            {
                userLoginService.CloseDialog();
                retry = await userLoginService.ShowErrorRetry();
            }
        });

        if (retry)
        {
            userLoginService.CloseDialog();

            // Each accepted retry is awaited, so calls nest and the first call completes only
            // after the last attempt ends.
            await Task.Run(() => HandleDeepLinkLicense(license));
        }
    }

    /// <summary>
    /// Contains no await, so it runs synchronously: the code is handed to HandleVerificationCode on
    /// the UI thread, and the task is complete when Invoke returns.
    /// </summary>
    private async Task HandleDeepLinkEmailConfirm(string code)
    {
        var userLoginService = Container.Resolve<IUserLoginService>();
		
        Application.Current.Dispatcher.Invoke(() =>{
            userLoginService.HandleVerificationCode(code);
        });
    }

    /// <summary>
    /// On backend success the current dialog is closed and verification starts for the same email
    /// on the UI thread. On failure the user is prompted to retry.
    /// </summary>
    private async Task HandleDeepLinkEmail(string email)
    {
        var elite = Container.Resolve<IEliteBackend>();
        var userLoginService = Container.Resolve<IUserLoginService>();

        if (await Task.Run(() => elite.ActivateByEmail(email)))
        {
			Application.Current.Dispatcher.Invoke(() =>{
				userLoginService.CloseDialog();
				userLoginService.VerifyUser(email);
			});
        }
        else
        {
            var retry = false;
            await await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                retry = await userLoginService.ShowErrorRetry();
            });

            if(retry)
            {
                // Not awaited, so this task completes before the retried activation does.
                Task.Run(() => HandleDeepLinkEmail(email));
            }
        }
    }


    /// <summary>
    /// Does not call the backend; it only opens the email login flow on the UI thread.
    /// </summary>
    private void HandleDeepLinkSharedLicense()
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            var userLoginService = Container.Resolve<IUserLoginService>();
            userLoginService.EmailLogin();
        });
    }

    /// <summary>
    /// Invoke blocks the calling thread until the modal box is answered; only Yes yields true.
    /// </summary>
    private bool ShowYesNoMessageBox( string message, string title)
    {
        bool result = false;
        Application.Current.Dispatcher.Invoke(() =>
        {
            var w = System.Windows.MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            result = (w == System.Windows.MessageBoxResult.Yes);
        });
        return result;
    }


    /// <summary>
    /// Registers the engine bridge, the account service, the program's own services and the
    /// dialogs that IDialogService.ShowDialog opens by name.
    /// </summary>
    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Singletons share one instance across every resolve, so the IUserLoginService that
        // HandleDeepLink resolves on demand is the same one the rest of the app uses.
        containerRegistry.RegisterSingleton<IBackendCommunicator, Services.DLLCommunicator.BackendCommunicator>();
        containerRegistry.RegisterSingleton<IEliteBackend, EliteBackend>();
        containerRegistry.RegisterSingleton<IDaldaTroConfiguration, Factories.DaldaTroConfiguration>();
        containerRegistry.RegisterSingleton<IDaldaTroResourceManager, Factories.DaldaTroResourceManager>();
        containerRegistry.RegisterSingleton<ICommonPopupDialogFactory, Factories.CommonPopupDialogFactory>();
        containerRegistry.RegisterSingleton<IDialogManagerService, DialogManagerService>();
        containerRegistry.RegisterSingleton<IUserLoginService, UserLoginService>();
        containerRegistry.RegisterSingleton<IIdentityService, IdentityService>();
        containerRegistry.RegisterSingleton<IDownloadReportService, DownloadReportService>();
        containerRegistry.RegisterSingleton<DaldaTroViewModel>();

        // Plain registrations are transient, so each resolve creates a new view model.
        containerRegistry.Register<Interfaces.ViewModels.IScanningViewModel, ScanningViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IQuickScanViewModel, QuickScanViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IScanningProcessViewModel, ScanningProcessViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IScanReportViewModel, ScanReportViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IScanHistoryViewModel, ScanHistoryViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.ISettingsViewModel, SettingsViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IToolsViewModel, ToolsViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IThreatViewModel, ThreatViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.ILiveUpdateViewModel, LiveUpdateViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IProductInfoViewModel, ProductInfoViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IPrivacyViewModel, PrivacyViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IPerformanceViewModel, PerformanceViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IProfileViewModel, ProfileViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IIdentityViewModel, IdentityViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IIdentityActivateViewModel, IdentityActivateViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IOptionsViewModel, OptionsViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.ILoginViewModel, LoginViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IExtensionsViewModel, ExtensionsViewModel>();
        containerRegistry.Register<Interfaces.ViewModels.IUSBManagerPopupViewModel, USBManagerPopupViewModel>();

        // Dialog registrations let IDialogService open each view by name with its view model
        // attached.
        containerRegistry.RegisterDialog<LoginMessage, LoginMessageViewModel>();
        containerRegistry.RegisterDialog<EmailLoginView, EmailLoginViewModel>();
        containerRegistry.RegisterDialog<EmailVerificationView, EmailVerificationViewModel>();
        containerRegistry.RegisterDialog<EmailWelcomeView, EmailWelcomeViewModel>();
        containerRegistry.RegisterDialog<AccountCreateView, AccountCreateViewModel>();
        containerRegistry.RegisterDialog<CheckEmailView, CheckEmailViewModel>();
        containerRegistry.RegisterDialog<ForgotPasswordView, ForgotPasswordViewModel>();
        containerRegistry.RegisterDialog<ResetPasswordView, ResetPasswordViewModel>();
        containerRegistry.RegisterDialog<ErrorDialogView, ErrorDialogViewModel>();
        containerRegistry.RegisterDialog<DiagnosticView, DiagnosticViewModel>();
        containerRegistry.RegisterDialog<SendReportView, SendReportViewModel>();
        containerRegistry.RegisterDialog<DownloadReportView, DownloadReportViewModel>();
        containerRegistry.RegisterDialog<DownloadReportEndSession, DownloadReportEndSessionModel>();
        containerRegistry.RegisterDialog<DownloadReportSuccessView, DownloadReportSuccessViewModel>();
        containerRegistry.RegisterDialog<DownloadReportFailedView, DownloadReportFailedViewModel>();
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        moduleCatalog.AddModule<Modules.DaldaTroModule>();
    }

    protected override void ConfigureViewModelLocator()
    {
        base.ConfigureViewModelLocator();
        // Explicit view-to-view-model pairs take precedence over convention lookup. Prism's base
        // locator resolves through the container, so MainWindow gets the singleton
        // DaldaTroViewModel that CreateShell also resolves.
        Prism.Mvvm.ViewModelLocationProvider.Register<MainWindow, DaldaTroViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.ScanningView, ScanningViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCSettings, SettingsViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.ThreatFileView, ThreatViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<UCQuickScan, QuickScanViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCScanReport, ScanReportViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCLiveUpdate, LiveUpdateViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.ScanHistory, ScanHistoryViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<UCTools, ToolsViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCProductInfo, ProductInfoViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<LoginMessage, LoginMessageViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<EmailLoginView, EmailLoginViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<EmailVerificationView, EmailVerificationViewModel>();
		Prism.Mvvm.ViewModelLocationProvider.Register<EmailWelcomeView, EmailWelcomeViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCPrivacy, PrivacyViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCProfile, ProfileViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<AccountCreateView, AccountCreateViewModel>();
		Prism.Mvvm.ViewModelLocationProvider.Register<CheckEmailView, CheckEmailViewModel>();
		Prism.Mvvm.ViewModelLocationProvider.Register<ForgotPasswordView, ForgotPasswordViewModel>();
		Prism.Mvvm.ViewModelLocationProvider.Register<ResetPasswordView, ResetPasswordViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCIdentity, IdentityViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCIdentityActivate, IdentityActivateViewModel>();
		Prism.Mvvm.ViewModelLocationProvider.Register<Views.UCPerformance, PerformanceViewModel>();
		Prism.Mvvm.ViewModelLocationProvider.Register<ErrorDialogView, ErrorDialogViewModel>();

        Prism.Mvvm.ViewModelLocationProvider.Register<Views.Popup.DiagnosticView, ViewModels.Popup.DiagnosticViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.Popup.SendReportView, ViewModels.Popup.SendReportViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.Popup.DownloadReportView, ViewModels.Popup.DownloadReportViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.Popup.DownloadReportEndSession, ViewModels.Popup.DownloadReportEndSessionModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.Popup.DownloadReportSuccessView, ViewModels.Popup.DownloadReportSuccessViewModel>();
        Prism.Mvvm.ViewModelLocationProvider.Register<Views.Popup.DownloadReportFailedView, ViewModels.Popup.DownloadReportFailedViewModel>();
    }

    private void PrismApplication_Startup(object sender, StartupEventArgs e)
    {
        // initiallyOwned true means the creating thread holds the mutex at once; createdNew tells
        // whether this process created it or found it already existing.
        _myMutex = new Mutex(true, "DaldaTro-Application", out bool createdNew);
        _isMainInstance = createdNew;

        // Close this instance when it is not main
        if(!createdNew)
        {
            // A secondary instance forwards only its first argument to the running instance and
            // then shuts down, so it never shows a window.
            if(e.Args.Length > 0)
            {
                DeeplinkIPC.HandleLinkWithClient(e.Args [0]);
            }
            Application.Current.Shutdown();
            return;
        }

        // Register as the receiver for deeplinks
        DeeplinkIPC.Register();
        // Every URI forwarded by a later instance goes through HandleIpcDeepLink, which brings the
        // window forward and processes the link.
        DeeplinkIPC.UriArrived += (_, uri) => { HandleIpcDeepLink(uri); };
    }

    protected override void OnExit(ExitEventArgs e)
    {
        base.OnExit(e);
        // Releases the IPC receiver after Prism's exit handling.
        DeeplinkIPC.Unregister();
    }
}
