/*
 * Checks that a refused login through EliteBackend gives a non-blank error description and an
 * anonymous user, and that BackendCommunicator then reports no one logged in; the shared "Native
 * engine" collection keeps it from running alongside EngineTests.
 */
using DaldaTro.Elite;
using DaldaTro.Services.DLLCommunicator;
using Prism.Events;
using Xunit;

[Collection("Native engine")]
public class EliteTests
{
    [Fact]
    public void LoginIsRefusedWithAReasonAndTheUserStaysLoggedOut()
    {
        var elite = new EliteBackend();
        var backend = new BackendCommunicator(new EventAggregator());

        var login = elite.Login("someone@example.com", "password");

        Assert.False(login.Item1);
        Assert.False(string.IsNullOrWhiteSpace(elite.LastErrorDescription()));
        Assert.True(login.Item2.IsAnonymous);
        Assert.False(backend.IsUserLoggedIn());
    }
}
