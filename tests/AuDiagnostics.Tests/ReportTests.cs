using DaldaTro.Diagnostics.Models.Diagnostic;
using DaldaTro.Diagnostics.Models.Properties;
using DiagnosticsUploadServer;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// The report steps of CollectAndSendLog.GenrateAndSendLog and GenrateAndSaveLog, in their order.
/// The WMI and systeminfo steps and the save dialog are left out: they need Windows (and WPF).
/// </summary>
public class ReportTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "AuDiagnosticsTests-" + Guid.NewGuid().ToString("N"));
    private readonly string _temp;
    private readonly string _zip;

    public ReportTests()
    {
        _temp = Path.Combine(_root, "TempDiagnostic");
        _zip = Path.Combine(_temp, "Zip", "DaldaTro-Report.zip");
    }

    public void Dispose()
    {
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Collects the user info and the product's log folder (with an 8 MB log, over one 7 MB
    /// chunk) and zips them, as the send and save flows do.
    /// </summary>
    private void CollectAndZip()
    {
        string logSource = Path.Combine(_root, "Log");
        Directory.CreateDirectory(Path.Combine(logSource, "Scan"));
        var big = new byte[8 * 1024 * 1024];
        new Random(1).NextBytes(big);
        File.WriteAllBytes(Path.Combine(logSource, "Scan", "scan.log"), big);
        File.WriteAllText(Path.Combine(logSource, "update.log"), "update done");

        Assert.True(CollectLogs.CreateTempLogFolder(_temp));
        CollectLogs.WriteUserInfoToFile(Path.Combine(_temp, "Logs", "UserInfo.txt"), "HASH|U1", "U1", "user@example.com");
        CollectLogs.CopyDirectory(logSource, Path.Combine(_temp, "Logs", "av"));
        Assert.True(CollectLogs.ZipTheFiles(Path.Combine(_temp, "Logs"), _zip));
    }

    private static UploadServer StartServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new UploadServer(port);
        Settings.Default["DiagnosticsApiUrl"] = server.Url;
        return server;
    }

    [Fact]
    public void SendingReportUploadsTheZipInChunksThatReassembleIntoTheSameArchive()
    {
        CollectAndZip();
        using (var server = StartServer())
        {
            Assert.True(SengLogToServer.SendData(_zip, "HASH|U1", "scan hangs"));

            string errorId = Assert.Single(server.ErrorIds);
            Assert.Equal(2, server.ChunkCount(errorId));
            byte[] archive = server.Reassemble(errorId);
            Assert.Equal(File.ReadAllBytes(_zip), archive);

            using (var zip = new ZipArchive(new MemoryStream(archive)))
            {
                var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                Assert.Contains("UserInfo.txt", names);
                Assert.Contains("av/update.log", names);
                Assert.Contains("av/Scan/scan.log", names);
            }

            // The message and the device hash reach their own fields (SendData swaps its arguments).
            var crashLog = JObject.Parse(server.Bodies[0])["logs"][0];
            Assert.Equal("HASH|U1", (string)crashLog["userId"]);
            Assert.Equal("scan hangs", (string)crashLog["exception"]["message"]);
            Assert.Equal(errorId, (string)crashLog["id"]);
        }
    }

    [Fact]
    public void SendingReportFailsAndStopsAtTheFirstRefusedChunk()
    {
        CollectAndZip();
        using (var server = StartServer())
        {
            server.ResponseStatusCode = 500;

            Assert.False(SengLogToServer.SendData(_zip, "HASH|U1", "scan hangs"));
            Assert.Single(server.Bodies);
        }
    }

    [Fact]
    public void SavingReportWritesTheArchiveToTheChosenPathAndAgainOverAnEarlierReport()
    {
        string chosen = Path.Combine(_root, "chosen", "MyReport.zip");
        Directory.CreateDirectory(Path.GetDirectoryName(chosen));

        CollectAndZip();
        Assert.Equal(chosen, CollectLogs.SaveToDisk(_zip, chosen));
        Assert.Equal(File.ReadAllBytes(_zip), File.ReadAllBytes(chosen));

        // A second report starts from a fresh temp folder, so zipping does not meet the old
        // archive, and the copy replaces the file chosen before.
        File.WriteAllText(Path.Combine(_temp, "Logs", "stale.txt"), "old");
        CollectAndZip();
        Assert.Equal(chosen, CollectLogs.SaveToDisk(_zip, chosen));
        using (var zip = ZipFile.OpenRead(chosen))
        {
            Assert.DoesNotContain(zip.Entries, e => e.Name == "stale.txt");
        }
    }

    [Fact]
    public void SavingReportWithoutAnArchiveWritesNothing()
    {
        string chosen = Path.Combine(_root, "MyReport.zip");
        Directory.CreateDirectory(_root);

        Assert.Equal("", CollectLogs.SaveToDisk(Path.Combine(_root, "missing.zip"), chosen));
        Assert.False(File.Exists(chosen));
    }
}
