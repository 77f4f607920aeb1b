/*
 * Passes links between processes over a local named pipe. Register opens a single-instance server
 * and starts a background loop, and HandleLinkWithClient connects as a client and writes the link
 * as one UTF-8 line. Each line the server reads is raised through the static UriArrived event. All
 * state is static, and Unregister stops the loop and releases the pipe.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using NLog;

namespace ZenneBex.Executable.DeepLinkIPC
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public sealed class DeepLinkHandler
    {
        private static readonly ILogger s_log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Unregister clears this flag so the loop does not wait for another connection.
        /// </summary>
        private static bool s_running;
        private static NamedPipeServerStream s_server;

        public static event ValueEventHandler<string> UriArrived;

        public static bool HasUriHandlerAttached => UriArrived is not null;

        public static bool Register()
        {
            // A repeated call while a server exists returns false and creates no second pipe.
            if (s_server is not null)
                return false;

            try
            {
                // Creation can throw when another server already holds the pipe name, since only
                // one instance is allowed; Register then returns false.
                s_server = CreatePipe();
            }
            catch (Exception e)
            {
                s_log.Error(e, @"Could not create deep link server");
                return false;
            }

            s_running = true;
            // The loop is not awaited, so Register returns at once.
            Task.Run(ReadLoopAsync);
            return true;
        }

        private static async Task ReadLoopAsync()
        {
            try
            {
                while (s_running && s_server is not null)
                {
                    s_log.Info(@"Ready for connections");
                    await s_server.WaitForConnectionAsync();
                    s_log.Info(@"Server got data");
                    using var reader = new StreamReader(s_server, Encoding.UTF8);
                    string line = await reader.ReadLineAsync();
                    s_log.Info(@"Arrived: " + line);
                    OnUriArrived(line);
                    // Each pipe serves one connection and one line, so it is closed and a fresh
                    // one is created for the next client.
                    CloseServer();
                    s_server = CreatePipe();
                }
            }
            catch (Exception e)
            {
                s_log.Error(e, @"Loop crashed.");
            }
        }

        private static NamedPipeServerStream CreatePipe()
        {
            var security = new PipeSecurity();
            using (var identity = WindowsIdentity.GetCurrent())
            {
                // Only the current Windows user gets read/write access to the pipe.
                security.AddAccessRule(new PipeAccessRule(identity.User, PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow));
            }
            return new NamedPipeServerStream(@"deep_link_ipc", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0, security);
        }

        private static void CloseServer()
        {
            // Disconnect runs only on a connected pipe, while close and dispose run either way.
            if (s_server?.IsConnected == true)
                s_server.Disconnect();
            s_server?.Close();
            s_server?.Dispose();
        }

        public static void Unregister()
        {
            try
            {
                s_log.Info(@"Unregistering");
                s_running = false;
                CloseServer();
                // Clearing the field lets a later Register create a new server.
                s_server = null;
            }
            catch (Exception e)
            {
                s_log.Error(e, @"Could not kill server");
            }
        }
        
        public static async void HandleLinkWithClient([NotNull] string link)
        {
            Check.NotNull(link, nameof(link));
            try
            {
                using var client = new NamedPipeClientStream(@".", @"deep_link_ipc", PipeDirection.InOut, PipeOptions.Asynchronous);
                // The client waits at most 2500 ms for a server, and a timeout or any other
                // failure is logged rather than passed to the caller.
                await client.ConnectAsync(2500);
                using var writer = new StreamWriter(client, Encoding.UTF8);
                await writer.WriteLineAsync(link);
                writer.Flush();
            } 
            catch (Exception e)
            {
                s_log.Error(e, @"Could not deliver link to process");
            }
        }

        private static void OnUriArrived([NotNull] string link)
        {
            Check.NotNull(link, nameof(link));
            s_log.Info(@"OnUriArrived: " + link);
            // Handlers get a null sender because the event is static, and they run on the read
            // loop's thread.
            UriArrived?.Invoke(null, new ValueEventArgs<string>(link));
        }
    }
}
