using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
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
public class ViewModelTests
{
    const string Eicar = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";

    readonly EventAggregator _events = new EventAggregator();
    readonly RecordingPopupFactory _popups = new RecordingPopupFactory();
    readonly KeyResourceManager _resources = new KeyResourceManager();
    readonly BackendCommunicator _backend;

    public ViewModelTests()
    {
        _backend = new BackendCommunicator(_events);
    }

    static string FolderWithEicar()
    {
        var folder = Path.Combine(Path.GetTempPath(), "daldatro-vm-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "clean.txt"), "nothing to see");
        File.WriteAllText(Path.Combine(folder, "eicar.com"), Eicar);
        return folder;
    }

    void ScanAndWait(string folder)
    {
        var finished = false;
        _events.GetEvent<ScanningStatusEventMessage>().Subscribe(s => { if (s.Status == ScanStatus.Stopped) finished = true; }, true);
        _backend.StartScan(TYPE_OF_SCAN.ENUM_SCAN_CUSTOM, customFilePath: folder);
        Assert.True(Wait.Until(() => finished), "the scan did not finish");
    }

    [Fact]
    public void ScanReportListsWhatTheScanFound()
    {
        var folder = FolderWithEicar();
        ScanAndWait(folder);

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
        _backend.ManualQuarantainData(_backend.ThreatReportList.ToList(), (uint)_backend.ThreatReportList.Count);
        Assert.False(File.Exists(eicar));

        var threats = new ThreatViewModel(_backend, _events, _popups, _resources);
        threats.LoadThreatListCommand.Execute(null);
        Assert.True(Wait.Until(() => threats.ThreatFileList != null && threats.ThreatFileList.Any(t => t.ThreatFilePath.EndsWith("eicar.com"))));
        threats.ThreatFileList.First(t => t.ThreatFilePath.EndsWith("eicar.com")).IsSelected = true;
        threats.RecoverThreatListCommand.Execute(null);

        Assert.True(Wait.Until(() => File.Exists(eicar)), "the file was not recovered");
        Assert.True(Wait.Until(() => !_backend.GetQuarantainDataList().Any(t => t.ThreatFilePath.EndsWith("eicar.com"))));
    }

    [Fact]
    public void RecoverWithNothingSelectedAsksForASelection()
    {
        var threats = new ThreatViewModel(_backend, _events, _popups, _resources);
        threats.ThreatFileList = new ObservableCollection<ThreatFileEntity> { new ThreatFileEntity { SpyName = "x", ThreatFilePath = "y" } };
        threats.RecoverThreatListCommand.Execute(null);

        Assert.True(Wait.Until(() => _popups.Toasts.Any(t => t.Message == "ThreatViewModel_Message_PleaseSelectThreat")));
    }

    [Fact]
    public void SettingsToggleReachesTheEngineAndIsReadBack()
    {
        var settings = new SettingsViewModel(_backend, _events, _popups, _resources, new ExtensionsViewModel(_backend, _events, _popups, _resources));
        settings.IsAutomaticLiveUpdate = true;

        var values = new int[16];
        var length = values.Length;
        _backend.GetCustomSettings(ref length, values);
        Assert.Equal(1, values[(int)CustomSettings.AutoLiveUpdate]);

        settings.IsAutomaticLiveUpdate = false;
        var reopened = new SettingsViewModel(_backend, _events, _popups, _resources, new ExtensionsViewModel(_backend, _events, _popups, _resources));
        Assert.False(reopened.IsAutomaticLiveUpdate);
    }

    [Fact]
    public void UsbWhitelistAddsAndRefusesAnEmptySelection()
    {
        var popup = new USBManagerPopupViewModel(_backend, _events, _popups, _resources);
        popup.InitializeData();
        popup.AddWhitelistUSBCommand.Execute(null);
        Assert.Contains(_popups.Toasts, t => t.Message == "Tools_USBManager_SelectUSB_Error");

        var name = "Work" + Guid.NewGuid().ToString("N").Substring(0, 6);
        popup.USBManagerEntity = new ObservableCollection<USBManagerEntity> { new USBManagerEntity { DriveName = "E:\\", USBSerial = "SERIAL1", IsSelected = true } };
        popup.USBNameStr = name;
        popup.AddWhitelistUSBCommand.Execute(null);

        Assert.Contains(_backend.GetUSBWhitelistAttachedList(), u => u.USBName == name);
        Assert.Empty(popup.USBManagerEntity);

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
        Assert.Equal("Email cannot be empty", login.ToastMessage.Title);

        login.UserName = "not-an-address";
        login.CreateAccountCommand.Execute(null);
        Assert.False(login.ValidEmail);
        Assert.Equal("Invalid_Email_Format", login.ToastMessage.Title);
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

        Assert.True(Wait.Until(() => login.ToastMessage.Icon == NotificationIcon.Error && !login.IsBusy));
        Assert.True(login.ValidEmail);
        Assert.StartsWith("Account couldn", login.ToastMessage.Title);
        Assert.False(closed);
    }

    [Fact]
    public void MainWindowModelFollowsTheScanAndNamesTheMenu()
    {
        var main = new DaldaTroViewModel(_backend, null, _events, _resources, new EliteBackend(), null);

        _events.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent { EventName = "ScanningOnStatusUpdate", EventValue = true });
        Assert.True(main.IsScanningOn);
        _events.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent { EventName = "ScanningOnStatusUpdate", EventValue = false });
        Assert.False(main.IsScanningOn);

        main.LoadMenuItemNames();
        Assert.Equal("LeftSideMenu_MenuItemLabel_ScanOptions", main.MenuScanOptions);
    }

    [Fact]
    public void AuthorizeTokenStartWithoutAStoredTokenRegistersNobody()
    {
        var main = new DaldaTroViewModel(_backend, null, _events, _resources, new EliteBackend(), null);

        Assert.False(main.AuthenticateToken());
        Assert.False(_backend.IsUserLoggedIn());
    }
}
