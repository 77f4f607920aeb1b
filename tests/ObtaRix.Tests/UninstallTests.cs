/*
 * Runs Backendcommunicator's uninstall synchronously, then checks the percentage and status it
 * leaves behind.
 */
using ObtaRix;
using Xunit;

public class UninstallTests
{
    [Fact]
    public void UninstallReachesHundredAndReportsTheFinalStep()
    {
        var backend = new Backendcommunicator();

        backend.uninstallproduct();

        Assert.Equal(100, backend.percentage);
        Assert.Equal("UnInstallation completed", backend.status);
    }
}
