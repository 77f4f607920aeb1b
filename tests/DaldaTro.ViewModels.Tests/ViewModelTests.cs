using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using DaldaTro.Elite;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Services.DLLCommunicator;
using DaldaTro.ViewModels;
using DaldaTro.ViewModels.Popup;
using Prism.Events;
using Xunit;

/// <summary>
/// The antivirus view models as the program joins them: over the engine bridge (017) and the
/// account service (006) with their native stand-ins, and one event aggregator.
/// </summary>
public class ViewModelTests : IDisposable
{
    // The test string is put together at run time so that no file in the repository holds it.
    static readonly string Eicar = string.Concat(@"X5O!P%@AP[4\PZX54(P^)7CC)7}$", "EICAR-STANDARD-", "ANTIVIRUS-", "TEST-FILE!$H+H*");

    /// <summary>
    /// The backend and every view model receive this same aggregator, so events the backend
    /// publishes reach the view models' subscriptions and the test's own.
    /// </summary>
    readonly EventAggregator _events = new EventAggregator();
    /// <summary>
    /// Collects every toast the view models show; assertions look for a message equal to the
    /// resource key they expect.
    /// </summary>
    readonly RecordingPopupFactory _popups = new RecordingPopupFactory();
    readonly KeyResourceManager _resources = new KeyResourceManager();
    /// <summary>
    /// Assigned in the constructor because it needs _events, which a field initializer cannot
    /// reference.
    /// </summary>
    readonly BackendCommunicator _backend;
    /// <summary>
    /// Set only by FolderWithEicar; it stays null in tests that create no folder, and Dispose then
    /// deletes nothing.
    /// </summary>
    string _folder;

    public ViewModelTests()
    {
        // The view models hand their results back through the UI thread's context.
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        _backend = new BackendCommunicator(_events);
    }

    public void Dispose()
    {
        if (_folder != null) Directory.Delete(_folder, true);
    }

    string FolderWithEicar()
    {
        var folder = _folder = Path.Combine(Path.GetTempPath(), "daldatro-vm-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // The clean file gives the scan something to pass over, so Assert.Single in the report
        // test shows only eicar.com is listed.
        File.WriteAllText(Path.Combine(folder, "clean.txt"), "nothing to see");
        File.WriteAllText(Path.Combine(folder, "eicar.com"), Eicar);
        return folder;
    }

    void ScanAndWait(string folder)
    {
        var finished = false;
        // Subscribed before the scan starts, so a completion published quickly is not missed; the
        // true argument makes Prism keep a strong reference to the lambda so it is not collected
        // mid-scan.
        _events.GetEvent<ScanningDataRecievedEventMessage>().Subscribe(s => { if (s.IsCompleted) finished = true; }, true);
        _backend.StartScan(TYPE_OF_SCAN.ENUM_SCAN_CUSTOM, ENUM_SCAN_CONDITION.ENUM_SC_USERCLICKED, customFilePath: folder);
        // Fails after Wait.Until's default of 15000 ms.
        Assert.True(Wait.Until(() => finished), "the scan did not finish");
    }

    /// <summary>
    /// Cleaning from the report publishes a loader event that the report's own handler passes to
    /// Application.Current's dispatcher (WPF), so the test stops at the listing.
    /// </summary>
    [Fact]
    public void ScanReportListsWhatTheScanFound()
    {
        var folder = FolderWithEicar();
        ScanAndWait(folder);

        // Built after the scan so that loading reads the threats the scan has just left on the
        // backend.
        var report = new ScanReportViewModel(_backend, _events, _resources, _popups);
        report.OnLoadedCommand.Execute(null);

        var threat = Assert.Single(report.ThreatReportList);
        Assert.EndsWith("eicar.com", threat.ScanPath);
    }

    [Fact]
    public void ThreatListRecoversAQuarantinedFile()
    {
        var folder = FolderWithEicar();
        var eicar = Path.Combine(folder, "eicar.com");
        ScanAndWait(folder);
        // Quarantines every threat found, passing the list's own count, after which the file is
        // gone from the folder.
        _backend.ManualQuarantainData(_backend.ThreatReportList.ToList(), (uint)_backend.ThreatReportList.Count);
        Assert.False(File.Exists(eicar));

        var threats = new ThreatViewModel(_backend, _events, _popups, _resources);
        threats.LoadThreatListCommand.Execute(null);
        // Loading runs asynchronously, so the list is null or incomplete until the poll succeeds.
        Assert.True(Wait.Until(() => threats.ThreatFileList != null && threats.ThreatFileList.Any(t => t.ThreatFilePath.EndsWith("eicar.com"))));
        // Recover acts only on selected entries; selecting just this one limits recovery to
        // eicar.com.
        threats.ThreatFileList.First(t => t.ThreatFilePath.EndsWith("eicar.com")).IsSelected = true;
        threats.RecoverThreatListCommand.Execute(null);

        // Both the restored file and its removal from the quarantine list are polled, since the
        // command returns before either happens.
        Assert.True(Wait.Until(() => File.Exists(eicar)), "the file was not recovered");
        Assert.True(Wait.Until(() => !_backend.GetQuarantainDataList().Any(t => t.ThreatFilePath.EndsWith("eicar.com"))));
    }

    [Fact]
    public void ScanHistoryListsTheFinishedScanAndDeletesASelectedEntry()
    {
        var folder = FolderWithEicar();
        ScanAndWait(folder);

        var history = new ScanHistoryViewModel(_backend, _events, _popups, _resources);
        // A visit both navigates to the screen and loads it; each entry is still listed once.
        history.OnNavigatedTo(null);
        history.OnLoadedCommand.Execute(null);
        // Only this test's folder is looked for, because the history can also hold entries from
        // other scans.
        Assert.True(Wait.Until(() => history.FullScanReportList.Any(h => h.Path != null && h.Path.StartsWith(folder))), "the scan is not in the history");
        var listed = _backend.ShowFullScanHistoryList().Count;
        // Watches for 2000 ms that the list never grows past the backend's count; for example,
        // with 3 stored entries, loading twice without clearing would show 6.
        Assert.False(Wait.Until(() => history.FullScanReportList.Count > listed, 2000), "an entry is listed twice");

        var entry = history.FullScanReportList.First(h => h.Path.StartsWith(folder));
        entry.IsSelected = true;
        history.ClearScanHistoryCommand.Execute(null);
        // The delete toast is the signal that the asynchronous clear has finished before the
        // backend is queried.
        Assert.True(Wait.Until(() => _popups.Toasts.Any(t => t.Message == "ThreatViewModel_DeleteEntry_History")));
        // An entry is matched by both path and date string, so another scan of the same path does
        // not count as the deleted entry.
        Assert.DoesNotContain(_backend.ShowFullScanHistoryList(), h => h.Path == entry.Path && h.ScanDateTimeString == entry.ScanDateTimeString);
    }

    [Fact]
    public void RecoverWithNothingSelectedAsksForASelection()
    {
        var threats = new ThreatViewModel(_backend, _events, _popups, _resources);
        // The one entry is left unselected, so the command has nothing to recover.
        threats.ThreatFileList = new ObservableCollection<ThreatFileEntity> { new ThreatFileEntity { SpyName = "x", ThreatFilePath = "y" } };
        threats.RecoverThreatListCommand.Execute(null);

        Assert.True(Wait.Until(() => _popups.Toasts.Any(t => t.Message == "ThreatViewModel_Message_PleaseSelectThreat")));
    }

    /// <summary>
    /// SettingsViewModel holds a WPF ComboBoxItem field and cannot load under Mono; the extension
    /// exclusions of the settings screen go through their own view model.
    /// </summary>
    [Fact]
    public void SettingsExtensionListIsSavedToTheEngineAndRefusesExecutables()
    {
        var extensions = new ExtensionsViewModel(_backend, _events, _popups, _resources);
        // The extension list arrives asynchronously after construction.
        Assert.True(Wait.Until(() => extensions.ExtensionEntites != null));

        extensions.ExtensionStr = ".exe";
        extensions.AddExtensionCommand.Execute(null);
        // Checked without waiting, so the refusal of .exe happens synchronously inside the
        // command.
        Assert.Contains(_popups.Toasts, t => t.Message == "Exclude_Extension_NotAllowDLLEXE");

        // A fresh name means the later lookup can only succeed through this run's save.
        var name = ".x" + Guid.NewGuid().ToString("N").Substring(0, 4);
        extensions.ExtensionStr = name;
        extensions.AddExtensionCommand.Execute(null);
        extensions.SaveExtensionCommand.Execute(null);

        // A second view model reads the list back from the engine, showing the save reached the
        // engine and not just the first model's collection.
        var reopened = new ExtensionsViewModel(_backend, _events, _popups, _resources);
        Assert.True(Wait.Until(() => reopened.ExtensionEntites != null && reopened.ExtensionEntites.Any(e => e.Extension == name)));
        Assert.DoesNotContain(reopened.ExtensionEntites, e => e.Extension == ".exe");

        // The view learns of a loaded list through its change notification.
        var announced = false;
        // The compound assignment keeps the flag true once the notification has been seen, even if
        // other property names follow.
        reopened.PropertyChanged += (_, e) => announced |= e.PropertyName == nameof(ExtensionsViewModel.ExtensionEntites);
        reopened.InitializeData();
        Assert.True(Wait.Until(() => announced), "the loaded list is not announced to the view");
    }

    [Fact]
    public void UsbWhitelistAddsAndRefusesAnEmptySelection()
    {
        var popup = new USBManagerPopupViewModel(_backend, _events, _popups, _resources);
        popup.InitializeData();
        // Executed with no entities yet set, which is the empty selection the error toast refers
        // to.
        popup.AddWhitelistUSBCommand.Execute(null);
        Assert.Contains(_popups.Toasts, t => t.Message == "Tools_USBManager_SelectUSB_Error");

        var name = "Work" + Guid.NewGuid().ToString("N").Substring(0, 6);
        // A single selected drive, the shape the add command whitelists.
        popup.USBManagerEntity = new ObservableCollection<USBManagerEntity> { new USBManagerEntity { DriveName = "E:\\", USBSerial = "SERIAL1", IsSelected = true } };
        popup.USBNameStr = name;
        popup.AddWhitelistUSBCommand.Execute(null);

        Assert.Contains(_backend.GetUSBWhitelistAttachedList(), u => u.USBName == name);
        // After a successful add the popup empties its drive list.
        Assert.Empty(popup.USBManagerEntity);

        // Removes only the entries with this test's name, leaving any other whitelisted drives in
        // place.
        _backend.DeleteWhiteListUSB(new ObservableCollection<USBManagerEntity>(_backend.GetUSBWhitelistAttachedList().Where(u => u.USBName == name)));
        Assert.DoesNotContain(_backend.GetUSBWhitelistAttachedList(), u => u.USBName == name);
    }

    [Fact]
    public void EmailLoginRejectsEmptyAndMalformedAddresses()
    {
        var login = new EmailLoginViewModel(_resources, new EliteBackend(), new DialogManagerService());
        var closed = false;
        login.RequestClose += _ => closed = true;

        login.UserName = "";
        login.CreateAccountCommand.Execute(null);
        Assert.False(login.ValidEmail);
        // The empty case is checked against literal English, while the malformed case below is
        // checked against a resource key.
        Assert.Equal("Email cannot be empty", login.ToastMessage.Title);

        login.UserName = "not-an-address";
        login.CreateAccountCommand.Execute(null);
        Assert.False(login.ValidEmail);
        Assert.Equal("Invalid_Email_Format", login.ToastMessage.Title);
        // Neither invalid address closes the dialog.
        Assert.False(closed);
    }

    [Fact]
    public void AccountServiceRefusalReachesTheUser()
    {
        var login = new EmailLoginViewModel(_resources, new EliteBackend(), new DialogManagerService());
        var closed = false;
        login.RequestClose += _ => closed = true;

        login.UserName = "user@example.com";
        login.CreateAccountCommand.Execute(null);

        // IsBusy falling back to false together with the error icon marks the end of the call to
        // the account service.
        Assert.True(Wait.Until(() => login.ToastMessage.Icon == NotificationIcon.Error && !login.IsBusy));
        // The address passed the format check, so the error comes from the account service and not
        // from validation.
        Assert.True(login.ValidEmail);
        Assert.StartsWith("Account couldn", login.ToastMessage.Title);
        Assert.False(closed);

        // Forgot password shows an error and stays open.
        var forgot = new ForgotPasswordViewModel(_resources, new EliteBackend(), new DialogManagerService());
        // The same flag is reused, so a close of either dialog fails the assertion below.
        forgot.RequestClose += _ => closed = true;
        forgot.UserName = "user@example.com";
        forgot.SendResetLinkCommand.Execute(null);

        Assert.True(Wait.Until(() => forgot.ToastMessage != null && forgot.ToastMessage.Icon == NotificationIcon.Error && !forgot.IsBusy));
        Assert.False(closed);

        // The retry dialog that a failed start sign-in opens (UserLoginService.ShowErrorRetry)
        // tells of the failure.
        var error = new ErrorDialogViewModel(new DialogManagerService());
        // Empty parameters are enough for the dialog to show an error icon.
        error.OnDialogOpened(new Prism.Services.Dialogs.DialogParameters());
        Assert.Equal(NotificationIcon.Error, error.ToastMessage.Icon);
    }

    /// <summary>
    /// The confirm-email deep link (App.HandleDeepLinkEmailConfirm) hands its code to the login
    /// service; the open verification dialog receives it, and the refused code keeps it open.
    /// </summary>
    [Fact]
    public void ConfirmEmailCodeReachesTheOpenVerificationDialog()
    {
        var dialogs = new DialogManagerService();
        var elite = new EliteBackend();
        var logins = new DaldaTro.ViewModels.Service.UserLoginService(null, null, _backend, dialogs, _events, elite);
        // With no verification dialog open, the service has nowhere to deliver the code and
        // returns false.
        Assert.False(logins.HandleVerificationCode("123456"));

        var verification = new EmailVerificationViewModel(elite, logins, _resources, dialogs);
        var closed = false;
        verification.RequestClose += _ => closed = true;
        string received = null;
        verification.OnCodeUpdated += code => received = code;
        // After opening with an email, the service's HandleVerificationCode returns true and
        // raises OnCodeUpdated with the code.
        verification.OnDialogOpened(new Prism.Services.Dialogs.DialogParameters { { "Email", "user@example.com" } });

        Assert.True(logins.HandleVerificationCode("123456"));
        Assert.Equal("123456", received);

        verification.HandleVerificationCode(received);
        Assert.True(Wait.Until(() => verification.ToastMessage.Title == "Invalid code" && !verification.IsLoading));
        Assert.False(closed);

        // The account service refuses to send the code again, in both code dialogs.
        verification.ResendCodeCommand.Execute(null);
        // Checked immediately, so the resend error is set synchronously by the command.
        Assert.Equal(NotificationIcon.Error, verification.ToastMessage.Icon);
        var checkEmail = new CheckEmailViewModel(elite, logins, _resources, dialogs);
        checkEmail.ResendCodeCommand.Execute(null);
        Assert.Equal(NotificationIcon.Error, checkEmail.ToastMessage.Icon);
    }

    [Fact]
    public void MainWindowModelFollowsTheScanAndNavigatesTheMenu()
    {
        var regions = new RecordingRegionManager();
        // The recording region manager stands in for Prism's, so navigation requests can be read
        // back afterwards.
        var main = new DaldaTroViewModel(_backend, regions, _events, _resources, new EliteBackend(), null);

        _events.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent { EventName = "ScanningOnStatusUpdate", EventValue = true });
        // Asserted straight after Publish, so the view model handles this event synchronously on
        // the publishing thread.
        Assert.True(main.IsScanningOn);
        _events.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent { EventName = "ScanningOnStatusUpdate", EventValue = false });
        Assert.False(main.IsScanningOn);

        main.LoadMenuItemNames();
        // The label equals its key because KeyResourceManager returns keys unchanged.
        Assert.Equal("LeftSideMenu_MenuItemLabel_ScanOptions", main.MenuScanOptions);

        // The scan history item opens the history tab of the performance screen.
        main.NavigateCommand.Execute("UCQuickScan");
        // Where UCQuickScan is requested directly, ScanHistory is turned into a request for
        // UCPerformance carrying TAB=ScanHistory.
        main.NavigateCommand.Execute("ScanHistory");
        Assert.Equal(("MainContentRegion", "UCQuickScan"), (regions.Requests[0].Region, regions.Requests[0].Source));
        Assert.Equal("UCPerformance", regions.Requests[1].Source);
        Assert.Equal("ScanHistory", regions.Requests[1].Parameters.GetValue<string>("TAB"));
    }

    [Fact]
    public void AuthorizeTokenStartIsRefusedAndRegistersNobody()
    {
        var main = new DaldaTroViewModel(_backend, null, _events, _resources, new EliteBackend(), null);
        // With no stored token, authentication fails.
        Assert.False(main.AuthenticateToken());

        _backend.StoreRegistrationToken("stored-refresh-token", string.Empty, string.Empty);
        // A stored refresh token is still refused, and the failure leaves the backend signed out.
        Assert.False(main.AuthenticateToken());
        Assert.False(_backend.IsUserLoggedIn());
    }

    [Fact]
    public void ScanStartIsRefusedWhileSignedOut()
    {
        // No user has signed in on this backend, so the start command refuses with the
        // not-logged-in toast.
        var scanning = new ScanningViewModel(_backend, _events, null, _popups, _resources, new EliteBackend(), null);
        scanning.StartScanninngCommand.Execute(null);

        Assert.Contains(_popups.Toasts, t => t.Message == "Generic_Error_UserNotLoggedIn");
    }
}
