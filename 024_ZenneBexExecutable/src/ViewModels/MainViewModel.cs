/*
 * Drives a VPN client's home screen. Connection-state events are turned into a connect-button
 * state, a running connected-time counter, the shown virtual address and download/upload ratios.
 * Initialize reads and subscribes to services injected as properties, so it must run after
 * injection. ConnectCommand routes by button state to Connect or Disconnect. Each of those holds
 * its own one-slot semaphore, so a second click while a call is in flight is dropped rather than
 * queued. The navigation callbacks track whether the view is current, which gates the rating
 * dialog. Dispose releases the semaphores, the timer and the deep-link handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Diagnostics;
using Foundation.Common.Rpc;
using Foundation.Common.Rpc.Subscription;
using Foundation.Networking.Web;
using Foundation.Rpc.Client;
using Foundation.Vpn;
using Prism.Commands;
using Prism.Regions;
using Unity;
using ZenneBex.Executable.DeepLinkIPC;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.Bundle;
using ZenneBex.Executable.Views.Dialogs;
using ZenneBex.Executable.Views.Dialogs.Info;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Common.Traffic;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;
using Vpn.Client.Interface.ViewModels.Enums;
using Vpn.Client.Services.ActiveTunnelConnections;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.NetworkAvailability;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.UserIP;
using Vpn.Client.Services.UserSettings;
using Vpn.Client.Services.UserTraffic;

namespace ZenneBex.Executable.ViewModels;

internal sealed class MainViewModel : SelnerexViewModelBase, IDisposable
{
    private TrafficValue _usage;

    private TrafficValue _downloaded;

    private TrafficValue _uploaded;

    /// <summary>
    /// Share of total traffic that was downloaded, floored at 0.05 by UpdateTrafficStatistics;
    /// UploadRatio's field below follows the same rule.
    /// </summary>
    private double _downloadRatio;

    private double _uploadRatio;

    [SuppressMessage(
        "StyleCop.CSharp.NamingRules",
        "SA1311:Static readonly fields must begin with upper-case letter",
        Justification = "Reviewed.")]
    [SuppressMessage(
        "ReSharper",
        "InconsistentNaming",
        Justification = "Reviewed.")]
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// One-slot semaphore taken with a zero timeout, so a concurrent Connect returns at once
    /// instead of waiting.
    /// </summary>
    private readonly SemaphoreSlim _connectSemaphore;

    private readonly SemaphoreSlim _disconnectSemaphore;

    /// <summary>
    /// Ticks every 1000 ms while connected; each tick adds exactly one second, so ConnectedTime
    /// counts ticks since EstablishConnectionTimer rather than reading a clock.
    /// </summary>
    private readonly System.Timers.Timer _connectedTimeTimer;

    private ConnectButtonState _connectButtonState;

    private string _virtualAdress;

    private TimeSpan _connectedTime;

    /// <summary>
    /// Backing field of IsBundleAvailable.
    /// </summary>
    private bool _isProtocolsAvailable;

    /// <summary>
    /// True between OnNavigatedTo and OnNavigatedFrom; the rating dialog after a disconnect is
    /// shown only while it is true.
    /// </summary>
    private bool _isCurrentView;

    private bool _isBundlePopupVisible;

    /// <summary>
    /// Unity sets these properties after construction, so the constructor cannot use them;
    /// Initialize and later callbacks do.
    /// </summary>
    [Dependency]
    internal IUserService UserService { get; set; }

    [Dependency]
    internal INetworkAvailabilityChecker NetworkAvailabilityChecker { get; set; }

    [Dependency]
    internal IUserIPInformationService UserIPInformationService { get; set; }

    [Dependency]
    internal IUserTrafficUpdateSevice UserTrafficUpdateSevice { get; set; }

    [Dependency]
    internal IUserSettingsService UserSettingsService { get; set; }

    [Dependency]
    internal IActiveTunnelConnectionsChecker ActiveTunnelConnectionsChecker { get; set; }

    public TrafficValue Usage
    {
        get => _usage;
        set => SetProperty(ref _usage, value);
    }

    public TrafficValue Downloaded
    {
        get => _downloaded;
        set => SetProperty(ref _downloaded, value);
    }

    public TrafficValue Uploaded
    {
        get => _uploaded;
        set => SetProperty(ref _uploaded, value);
    }

    public double DownloadRatio
    {
        get => _downloadRatio;
        set => SetProperty(ref _downloadRatio, value);
    }

    public double UploadRatio
    {
        get => _uploadRatio;
        set => SetProperty(ref _uploadRatio, value);
    }

    private void OnTrafficStatisticsChanged(object sender, ValueEventArgs<UserTrafficStatistics[]> e)
    {
        UpdateTrafficStatistics(e.Value);
    }

    /// <summary>
    /// Sums Rx as download and Tx as upload over every entry. For Rx 900 and Tx 100 the total is
    /// 1000, giving ratios 0.9 and 0.1. For Rx 1000 and Tx 0 the upload ratio is floored from 0 to
    /// 0.05, so the two ratios add up to 1.05. An empty array gives zero sums, and both ratios
    /// become 0.05.
    /// </summary>
    private void UpdateTrafficStatistics(UserTrafficStatistics[] d)
    {
        var downloadSum = d.Sum(x => x.Rx);

        var uploadSum = d.Sum(x => x.Tx);

        var totalSum = downloadSum + uploadSum;
        var downloadedPercentage = totalSum > 0 ? (double)downloadSum / totalSum : 0;
        var uploadedPercentage = totalSum > 0 ? 1 - downloadedPercentage : 0;

        DownloadRatio = Math.Max(downloadedPercentage, 0.05);
        UploadRatio = Math.Max(uploadedPercentage, 0.05);

        Usage = new TrafficValue(totalSum);

        // Inherit unit, as we want to show traffic in same units next to the graph
        Downloaded = new TrafficValue(downloadSum, Usage.Unit, true);
        Uploaded = new TrafficValue(uploadSum, Usage.Unit, true);
    }

    /// <summary>
    /// The timer is created but not started, and the button starts Disconnected until a state event
    /// or Initialize says otherwise.
    /// </summary>
    public MainViewModel()
    {
        _usage = new TrafficValue(0);
        _connectSemaphore = new SemaphoreSlim(1, 1);
        _disconnectSemaphore = new SemaphoreSlim(1, 1);
        _connectedTimeTimer = new System.Timers.Timer(1000);

        _connectedTimeTimer.Elapsed += (_, _) =>
        {
            ConnectedTime += TimeSpan.FromMilliseconds(1000);
        };

        ConnectButtonState = ConnectButtonState.Disconnected;
    }

    /// <summary>
    /// Each get of a command property builds a new DelegateCommand instance.
    /// </summary>
    public ICommand SettingsCommand => new DelegateCommand<UIEventDescription>(d =>
    {
        TrackUIClickEvent(d);
        NavigateTo<SettingsView>();
    });

    public ICommand BundleCommand => new DelegateCommand<UIEventDescription>(d =>
    {
        TrackUIClickEvent(d);
        NavigateTo<BundleView>();
    });

    /// <summary>
    /// The command never sets the button state itself; the state only changes when the connection
    /// service raises StateChanged. Pressing during Connecting calls Disconnect. Pressing while
    /// Connected may offer a rating afterwards: this needs Disconnect to return true, the rating
    /// setting to be on and this view to be current. The dialog receives d.Action under the key
    /// "Notes".
    /// </summary>
    public ICommand ConnectCommand => new DelegateCommand<UIEventDescription>(async d =>
    {
        TrackUIClickEvent(d);
        switch (ConnectButtonState)
        {
            case ConnectButtonState.Disconnected:
                await Connect();
                break;
            case ConnectButtonState.Connecting:
                await Disconnect();
                break;
            case ConnectButtonState.Connected:
                if (await Disconnect())
                {
                    if (UserSettingsService.ConnectionRating.Value)
                    {
                        var navigationParams = new NavigationParameters
                        {
                            { nameof(Notes), d.Action },
                        };

                        if (_isCurrentView)
                        {
                            DialogService.Show<RatingDialog>(navigationParams);
                        }
                    }
                }

                break;
            default:
                // Any enum value outside the three handled states throws.
                throw new NotSupportedException($"Unsupported button state '{ConnectButtonState}'");
        }
    });

    public ICommand ProtocolsCommand => new DelegateCommand<UIEventDescription>(d =>
    {
        TrackUIClickEvent(d);
        NavigateTo<ProtocolsView>();
    });

    public ICommand SecuredInfoCommand => new DelegateCommand<UIEventDescription>(d => SecuredInfo(d));

    public ICommand LocationInfoCommand => new DelegateCommand<UIEventDescription>(d => LocationInfo(d));

    public ICommand ConnectionInfoCommand => new DelegateCommand<UIEventDescription>(d => ConnectionInfo(d));

    public ICommand SelectLocationCommand => new DelegateCommand<UIEventDescription>(d =>
    {
        TrackUIClickEvent(d);
        NavigateTo<SelectVirtualLocationView>();
    });

    private void SecuredInfo(UIEventDescription description)
    {
        TrackUIClickEvent(description);
        DialogService.Show<SecuredInfoDialog>();
    }

    private void LocationInfo(UIEventDescription description)
    {
        TrackUIClickEvent(description);
        DialogService.Show<LocationInfoDialog>();
    }

    private void ConnectionInfo(UIEventDescription description)
    {
        TrackUIClickEvent(description);
        DialogService.Show<ConnectionInfoDialog>();
    }

    /// <summary>
    /// Read fresh on each get; the CurrentLocationChanged handler wired in Initialize raises the
    /// change notification.
    /// </summary>
    public string CurrentVirtualLocationCode => VirtualLocationService.CurrentLocation.Code;

    /// <summary>
    /// No change event backs this value, so OnNavigatedTo and OnConnectionEstablished raise
    /// PropertyChanged to make the view re-read it.
    /// </summary>
    public string SelectedProtocol => UserSettingsService.Protocol.Value;

    public TimeSpan ConnectedTime
    {
        get => _connectedTime;
        set => SetProperty(ref _connectedTime, value);
    }

    public ConnectButtonState ConnectButtonState
    {
        get => _connectButtonState;
        set => SetProperty(ref _connectButtonState, value);
    }

    public string VirtualAddress
    {
        get => _virtualAdress;
        set => SetProperty(ref _virtualAdress, value);
    }

    public bool IsBundleAvailable
    {
        get => _isProtocolsAvailable;
        set => SetProperty(ref _isProtocolsAvailable, value);
    }

    public bool IsBundlePopupVisible
    {
        get => _isBundlePopupVisible;
        set => SetProperty(ref _isBundlePopupVisible, value);
    }

    /// <summary>
    /// The current state is replayed before the handlers are attached, so a view created while
    /// Connecting or Connected shows the right button. Disconnected is skipped because the
    /// constructor already set it, and replaying it would run OnConnectionLost, which may show the
    /// no-internet alert.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (ConnectionStateInfo.State != ConnectionState.Disconnected)
        {
            HandleConnectionStateChange(ConnectionStateInfo.State);
        }

        VirtualLocationService.CurrentLocationChanged += (_, _) => RaisePropertyChanged(nameof(CurrentVirtualLocationCode));
        ConnectionStateInfo.StateChanged += (_, e) => HandleConnectionStateChange(e.Value);
        UserIPInformationService.UserIPInformationChanged += OnUserIPInformationChanged;
        UserService.SignedInChanged += HandleSignedInChanged;
        UserTrafficUpdateSevice.TrafficStatisticsChanged += OnTrafficStatisticsChanged;

        // UserIPInformation must be non-null here, since ConvertIpToString reads its Address
        // without a check.
        VirtualAddress = ConvertIpToString(UserIPInformationService.UserIPInformation);
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
        base.OnNavigatedTo(navigationContext);

        TrackUIViewEvent(TrackingValues.App.HomeView);
        RaisePropertyChanged(nameof(SelectedProtocol));

        _isCurrentView = true;
        // The bundle counts as available only with a non-null config holding at least one
        // application. The popup also requires that the bundle view has not been shown before.
        IsBundleAvailable = SubscriptionService.BundleConfig != null && SubscriptionService.BundleConfig.Applications.Any();
        IsBundlePopupVisible = !SettingsService.BundleViewShown.Value && IsBundleAvailable;
    }

    public override void OnNavigatedFrom(NavigationContext navigationContext)
    {
        base.OnNavigatedFrom(navigationContext);

        // Closes any open dialog so it does not stay on screen over another view.
        DialogService.DismissDialog();
        _isCurrentView = false;
    }

    public void Dispose()
    {
        _connectSemaphore?.Dispose();
        _disconnectSemaphore?.Dispose();

        _connectedTimeTimer?.Dispose();

        DeepLinkHandler.Unregister();
    }

    private static string ConvertIpToString(IIPInformation d)
    {
        var address = d.Address;
        return !address.Equals(IPAddress.Any) ? address.ToString() : string.Empty;
    }

    private void OnUserIPInformationChanged(object sender, ValueEventArgs<IIPInformation> e)
    {
        Check.NotNull(e.Value, "Value");

        VirtualAddress = ConvertIpToString(e.Value);
    }

    /// <summary>
    /// Dismisses dialogs, then asks the service to connect to the current location. Only
    /// service-unavailable and communication failures become logged alerts; other exceptions pass
    /// to the command. The finally block frees the semaphore in every case.
    /// </summary>
    private async Task Connect()
    {
        var acquired = await _connectSemaphore.WaitAsync(0);
        if (!acquired)
        {
            return;
        }

        try
        {
            DialogService.DismissDialog();

            try
            {
                await ConnectionService.ConnectAsync(VirtualLocationService.CurrentLocation, VpnConnectionReason.UI);
            }
            catch (ServiceUnavailableException)
            {
                _logger.Error($"{nameof(MainViewModel)}.{nameof(Connect)}: Service is not available!");
                AlertService.ShowError(LocalizedResources.Connection_ServiceConnectionFailure, TrackingValues.App.HomeView);
            }
            catch (ServiceCommunicationException)
            {
                _logger.Error($"{nameof(MainViewModel)}.{nameof(Connect)}: Service unable to communicate!");
                AlertService.ShowError(LocalizedResources.Connection_RepairApp, TrackingValues.App.HomeView);
            }
        }
        finally
        {
            _connectSemaphore.Release();
        }
    }

    /// <summary>
    /// Clears the first-time flag once. A DataAccessException is only logged, while any other
    /// exception is also reported. Nothing is rethrown, so OnConnectionEstablished still goes on to
    /// start the timer.
    /// </summary>
    private void TryResetFirstTimeConnection()
    {
        try
        {
            if (SettingsService.FirstTimeConnection.Value)
            {
                SettingsService.FirstTimeConnection.Value = false;
            }
        }
        catch (DataAccessException e)
        {
            _logger.Error(e, StringValues.ActionSaveFailed, nameof(SettingsService.FirstTimeConnection));
        }
        catch (Exception e)
        {
            _logger.Error(e, StringValues.ActionSaveFailed, nameof(SettingsService.FirstTimeConnection));
            ExceptionPolicy.ReportException(e);
        }
    }

    /// <summary>
    /// Returns false both when another disconnect holds the semaphore and when the service reports
    /// failure; only the latter shows an alert. In both cases ConnectCommand skips the rating
    /// dialog.
    /// </summary>
    private async Task<bool> Disconnect()
    {
        var acquired = await _disconnectSemaphore.WaitAsync(0);
        if (!acquired)
        {
            return false;
        }

        try
        {
            var result = await ConnectionService.DisconnectAsync(VpnConnectionReason.UI);

            if (!result)
            {
                AlertService.ShowError(LocalizedResources.Connection_RepairApp, TrackingValues.App.HomeView);
                _logger.Error("Disconnection failed!");
            }

            return result;
        }
        finally
        {
            _disconnectSemaphore.Release();
        }
    }

    /// <summary>
    /// Maps service states to button states; any other state value is ignored because the switch
    /// has no default.
    /// </summary>
    private void HandleConnectionStateChange(ConnectionState state)
    {
        switch (state)
        {
            case ConnectionState.Connecting:
                ConnectButtonState = ConnectButtonState.Connecting;
                break;
            case ConnectionState.Connected:
                ConnectButtonState = ConnectButtonState.Connected;
                // The address is blanked on connect and stays empty until the next
                // UserIPInformationChanged event sets it.
                VirtualAddress = string.Empty;
                OnConnectionEstablished();
                break;
            case ConnectionState.Disconnected:
                ConnectButtonState = ConnectButtonState.Disconnected;
                OnConnectionLost();
                break;
        }
    }

    /// <summary>
    /// Refreshes the shown protocol, clears the first-time flag and restarts the timer from zero.
    /// It then pulls traffic statistics once by direct call rather than waiting for an event. The
    /// split-tunneling notice appears when either domain-routing setting is on.
    /// </summary>
    private void OnConnectionEstablished()
    {
        RaisePropertyChanged(nameof(SelectedProtocol));

        TryResetFirstTimeConnection();
        EstablishConnectionTimer();
        UpdateTrafficStatistics(UserTrafficUpdateSevice.GetTrafficStatistics());

        if (UserSettingsService.ExcludeDomains.Value || UserSettingsService.RouteDomains.Value)
        {
            AlertService.ShowSuccess(LocalizedResources.Connection_SplitTunneling, TrackingValues.App.HomeView);
        }
    }

    /// <summary>
    /// Stopping leaves ConnectedTime at its last value; it is reset to zero only on the next
    /// connect.
    /// </summary>
    private void OnConnectionLost()
    {
        StopConnectionTimer();

        // The no-internet error shows only when the network is unavailable and no tunnel
        // connection is active.
        if (!NetworkAvailabilityChecker.IsNetworkAvailable && !ActiveTunnelConnectionsChecker.HasActiveTunnelConnections)
        {
            AlertService.ShowError(LocalizedResources.Connection_NoInternetConnection, TrackingValues.App.HomeView);
        }
    }

    private void EstablishConnectionTimer()
    {
        ConnectedTime = TimeSpan.Zero;
        _connectedTimeTimer.Start();
    }

    private void StopConnectionTimer()
    {
        _connectedTimeTimer.Stop();
    }

    /// <summary>
    /// A sign-in shows a success alert, while a sign-out is only traced.
    /// </summary>
    private void HandleSignedInChanged(object sender, ValueEventArgs<bool> e)
    {
        var signedIn = e.Value;
        _logger.Trace(CultureInfo.InvariantCulture, "[{0}.{1}] SignedIn = {2}.", nameof(MainViewModel), nameof(HandleSignedInChanged), signedIn);

        if (signedIn)
        {
            AlertService.ShowSuccess(LocalizedResources.SignIn_SignedIn, TrackingValues.App.HomeView);
        }
    }
}
