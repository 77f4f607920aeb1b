/*
 * Drives BackendCommunicator end to end and watches it through the Prism events it publishes. Scan
 * progress entries go into a blocking queue that the tests take from with time limits, and status
 * changes go into a list guarded by its own lock. Each test instance gets its own temp folder with
 * clean files and, if asked, an EICAR test file. A quick scan is pointed at that folder, and later
 * steps (pause and resume, quarantine, history, live update) build on what that scan found.
 * Dispose stops any scan that is still running before it deletes the folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Services.DLLCommunicator;
using Prism.Events;
using Xunit;

// The native stand-ins keep one state per process, so these tests run one after another.
[Collection("Native engine")]
public class EngineTests : IDisposable
{
    readonly EventAggregator _events = new EventAggregator();
    readonly BackendCommunicator _backend;
    /// <summary>
    /// A blocking queue lets the tests wait for the next entry with a timeout instead of polling.
    /// </summary>
    readonly BlockingCollection<ScanStatusEntity> _progress = new BlockingCollection<ScanStatusEntity>();
    readonly List<ScanStatus> _states = new List<ScanStatus>();
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh, uniquely named folder.
    /// </summary>
    readonly string _folder = Path.Combine(Path.GetTempPath(), "engine-test-" + Guid.NewGuid().ToString("N"));

    public EngineTests()
    {
        Directory.CreateDirectory(_folder);
        _backend = new BackendCommunicator(_events);
        // Passing true keeps strong references to these delegates; with weak ones, Prism could let
        // the lambdas be collected, and the waits below would then time out with no events.
        _events.GetEvent<ScanningDataRecievedEventMessage>().Subscribe(_progress.Add, true);
        // Handlers run on the thread that publishes, so the list is only touched under its lock,
        // and the pause test reads it under the same lock.
        _events.GetEvent<ScanningStatusEventMessage>().Subscribe(s => { lock (_states) _states.Add(s.Status); }, true);
    }

    public void Dispose()
    {
        // A test that fails mid-scan would otherwise leave the shared engine scanning into the
        // next test of the collection.
        if (_backend.Scanningon()) _backend.StopScan();
        Directory.Delete(_folder, true);
    }

    // The test string is put together at run time so that no file in the repository holds it.
    static string Eicar() =>
        string.Concat("X5O!P%@AP[4\\PZX54(P^)7CC)7}$", "EICAR-STANDARD-", "ANTIVIRUS-", "TEST-FILE!$H+H*");

    /// <summary>
    /// Writes clean0.txt, clean1.txt and so on, plus sample.com when asked. The threat path is
    /// returned even when that file is not written; for example, MakeFiles(5, true) leaves six
    /// files.
    /// </summary>
    string MakeFiles(int cleanFiles, bool withEicar)
    {
        for (int i = 0; i < cleanFiles; i++)
            File.WriteAllText(Path.Combine(_folder, $"clean{i}.txt"), "nothing to see " + i);
        var threat = Path.Combine(_folder, "sample.com");
        if (withEicar) File.WriteAllText(threat, Eicar());
        return threat;
    }

    /// <summary>
    /// Takes progress entries until one is marked completed. The 30 s limit applies to each entry
    /// rather than to the whole scan, so a long scan passes as long as it keeps reporting.
    /// </summary>
    ScanStatusEntity WaitForEnd()
    {
        ScanStatusEntity last;
        do
        {
            Assert.True(_progress.TryTake(out last, TimeSpan.FromSeconds(30)), "the scan reported nothing for 30 s");
        } while (!last.IsCompleted);
        return last;
    }

    ScanStatusEntity QuickScan()
    {
        // The test folder is passed as the path to scan, so the counts asserted afterwards are
        // those of its own files.
        _backend.StartScan(TYPE_OF_SCAN.ENUM_SCAN_QUICK, customFilePath: _folder);
        return WaitForEnd();
    }

    [Fact]
    public void QuickScanOfAFolderReportsItsFilesAndFindsTheEicarFile()
    {
        var threat = MakeFiles(5, withEicar: true);

        var end = QuickScan();

        // Five clean files plus sample.com give 6, and only the EICAR file counts as a threat.
        Assert.Equal(6u, end.FilesCount);
        Assert.Equal(1u, end.ThreatCount);
        Assert.Equal("Scan Finished", end.ScanStatus);
        var found = Assert.Single(_backend.ThreatReportList);
        Assert.Equal(threat, found.ScanPath);
        Assert.False(string.IsNullOrEmpty(found.SpyName));
    }

    [Fact]
    public void PauseHoldsTheScanResumeGoesOnAndStopEndsItUnfinished()
    {
        // Four hundred files keep the scan running long enough for it to be paused and resumed
        // before it ends.
        MakeFiles(400, withEicar: false);
        _backend.StartScan(TYPE_OF_SCAN.ENUM_SCAN_QUICK, customFilePath: _folder);
        // The first progress entry shows that the scan has started before it is paused.
        Assert.True(_progress.TryTake(out _, TimeSpan.FromSeconds(10)));

        _backend.PauseScan();
        // Entries still on their way after the pause get 100 ms to arrive and are then drained. A
        // further 300 ms with no new entry shows the scan is holding, and a paused scan still
        // counts as scanning.
        Thread.Sleep(100);
        while (_progress.TryTake(out _)) { }
        Thread.Sleep(300);
        Assert.Empty(_progress);
        Assert.True(_backend.Scanningon());

        _backend.ResumeScan();
        // Progress comes back within 5 s, and it is not the end, because files remain to scan.
        Assert.True(_progress.TryTake(out var resumed, TimeSpan.FromSeconds(5)));
        Assert.False(resumed.IsCompleted);

        _backend.StopScan();
        // StopScan may return before the scanning flag clears, so the flag is polled every 20 ms
        // for up to 5 s.
        var deadline = DateTime.UtcNow.AddSeconds(5);
        while (_backend.Scanningon() && DateTime.UtcNow < deadline) Thread.Sleep(20);
        Assert.False(_backend.Scanningon());
        Assert.DoesNotContain(_progress.ToArray(), p => p.IsCompleted);
        // The exact sequence is expected: two Running states around the Paused one, then Stopped,
        // with no completed state.
        lock (_states) Assert.Equal(new[] { ScanStatus.Running, ScanStatus.Paused, ScanStatus.Running, ScanStatus.Stopped }, _states.ToArray());
    }

    [Fact]
    public void SettingsThatAreSetAreReadBack()
    {
        var index = (int)AdvanceSettings.AutoQuarantine;
        _backend.SetAdvSetting(index, 1);
        // The array is sized to the number of advanced flags, and count carries that size in by
        // reference.
        var flags = new int[(int)AdvanceSettings.MAX_NO_OF_ADV_FLAG];
        var count = flags.Length;
        _backend.GetAdvSettings(ref count, flags);
        Assert.Equal(1, flags[index]);

        // The proxy settings, password included, must be read back exactly as they were given.
        _backend.SetProxySetting(new ProxySettingEntity { ProxyServer = "127.0.0.1", ProxyPort = "3128", ProxyUserName = "user", ProxyPassword = "secret" });
        var proxy = new DaldaTro.Models.ComModels.ProxySetting();
        _backend.GetProxySettingUI(ref proxy);
        Assert.Equal("127.0.0.1", proxy.ProxyServer);
        Assert.Equal("3128", proxy.ProxyPort);
        Assert.Equal("secret", proxy.ProxyPassword);
    }

    [Fact]
    public void AFoundThreatIsQuarantinedAndThenRecovered()
    {
        var threat = MakeFiles(1, withEicar: true);
        QuickScan();

        // Every threat the scan found is quarantined, with their number passed separately as a
        // uint.
        _backend.ManualQuarantainData(_backend.ThreatReportList, (uint)_backend.ThreatReportList.Count);

        Assert.False(File.Exists(threat));
        var entry = Assert.Single(_backend.GetQuarantainDataList(), q => q.ThreatFilePath == threat);

        // Recovering returns the indexes it handled, and the test expects exactly the index of
        // this one entry.
        var handled = _backend.RecoverExcludeDeleteQuarantainData(new List<ThreatFileEntity> { entry }, E_RECOVER_SPYWARE_ACTION.E_ACTION_RECOVER);

        Assert.Equal(new List<int> { entry.Index }, handled);
        // Recovery must bring back the original file content, not just the file name.
        Assert.Equal(Eicar(), File.ReadAllText(threat));
        Assert.DoesNotContain(_backend.GetQuarantainDataList(), q => q.ThreatFilePath == threat);
    }

    [Fact]
    public void AFinishedScanAddsItsThreatsToTheScanHistory()
    {
        var threat = MakeFiles(2, withEicar: true);
        // The history is counted before the scan because the collection's engine state carries
        // entries over from earlier tests.
        var before = _backend.ShowFullScanHistoryList().Count;

        QuickScan();

        var history = _backend.ShowFullScanHistoryList();
        Assert.Equal(before + 1, history.Count);
        // The newest entry is expected first in the history list.
        Assert.Equal(threat, history[0].Path);
        // The graph must hold an entry for today with one threat.
        Assert.Contains(_backend.GetScannerGraph(), g => g.ScanDate == DateTime.Today && g.ThreatCount == 1);
    }

    [Fact]
    public void LiveUpdateReportsProgressAndReachesItsEnd()
    {
        var updates = new BlockingCollection<LiveUpdateStatusEntity>();
        _events.GetEvent<LiveUpdateFileReceivedMessage>().Subscribe(updates.Add, true);

        Assert.NotEqual(2, _backend.StartLiveUpdate());

        LiveUpdateStatusEntity last;
        var seen = new List<LiveUpdateStatusEntity>();
        do
        {
            Assert.True(updates.TryTake(out last, TimeSpan.FromSeconds(10)), "the live update went quiet");
            seen.Add(last);
        } while (last.DownloadStatus != "DaldaTro is up to date!");
        // At least one update strictly between 0 % and 100 % shows that progress was reported
        // along the way, not only at the end.
        Assert.Contains(seen, u => u.Percentage > 0 && u.Percentage < 100);
    }
}
