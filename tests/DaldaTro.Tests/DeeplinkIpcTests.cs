using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;
using DaldaTro.IPC;
using Xunit;

/// <summary>
/// The start path that runs without WPF: a second instance hands its argument to the first over
/// the named pipe "DaldaTroDeepLinkHandler". The receiving side (DeeplinkIPC.Register) builds its
/// pipe with a PipeSecurity for WindowsIdentity.GetCurrent().User, which Mono does not implement,
/// so here the first instance's end of the pipe is opened by the test with the same name and the
/// same one-line UTF-8 protocol that DeeplinkIPC.StartServer reads.
/// </summary>
public class DeeplinkIpcTests
{
    [Fact]
    public async Task SecondInstanceForwardsItsArgumentToTheFirst()
    {
        const string link = "daldatro://ks-email/dXNlckBleGFtcGxlLmNvbQ==";
        using var server = new NamedPipeServerStream("DaldaTroDeepLinkHandler", PipeDirection.InOut, 1,
                                                     PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        var received = Task.Run(async () =>
        {
            await server.WaitForConnectionAsync();
            return await new StreamReader(server, Encoding.UTF8).ReadLineAsync();
        });

        DeeplinkIPC.HandleLinkWithClient(link);

        Assert.True(await Task.WhenAny(received, Task.Delay(10000)) == received, "no link arrived over the pipe");
        Assert.Equal(link, received.Result);
    }
}
