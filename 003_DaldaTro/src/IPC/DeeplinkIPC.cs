/*
 * Passes deep links between processes over a local named pipe. The process that calls Register
 * owns the single pipe instance and listens in a thread-pool loop. Another process sends its link
 * with HandleLinkWithClient as one UTF-8 line. The listener raises UriArrived with that line, then
 * closes and rebuilds the pipe. All state is static, so each process has at most one listener.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;

namespace DaldaTro.IPC
{
    public sealed class DeeplinkIPC
    {
        #region Public methods
        /// <summary>
        /// Raised with a null sender on a thread-pool thread, not the UI thread.
        /// </summary>
        public static event EventHandler<string> UriArrived;

        public static bool HasUriHandlerAttached => UriArrived != null;
        #endregion

        #region Deeplink IPC server side implementation

        /// <summary>
        /// Pipe name of deeplink IPC
        /// </summary>
        const string ServiceEndpoint = "DaldaTroDeepLinkHandler";

        /// <summary>
        /// Client IPC request timeout
        /// </summary>
        const int ClientOpenTimeout = 2500;

        private static bool _shoulListen;
        /// <summary>
        /// Non-null while registered; Register refuses to start a second listener while it is set.
        /// </summary>
        private static NamedPipeServerStream _server;

        /// <summary>
        /// Server side IP communication initializer
        /// </summary>
        public static bool Register()
        {
            Console.WriteLine("Deeplink IPC register");
            if (_server != null)
                return false;

            try
            {
                // Because at most one instance is allowed, creating the pipe fails when another
                // process already holds the name, and Register then reports false.
                _server = GetServer();
            }
            catch (Exception)
            {
                return false;
            }

            _shoulListen = true;
            Task.Run(() => StartServer());
            return true;
        }

        /// <summary>
        /// Connection processor.
        /// Waits for IPC connection from deeplink-spawned process and reads link from it
        /// </summary>
        private static async Task StartServer()
        {
            Console.WriteLine("Deeplink IPC start server");
            // Any exception, such as one from a pipe closed by Unregister during the wait, is
            // swallowed and ends the loop.
            try
            {
                while (_shoulListen && _server != null)
                {
                    await _server?.WaitForConnectionAsync();
                    // Only the first line is read; it is null if the client closed without
                    // writing, and HandleDeepLink ignores that.
                    var link = await new StreamReader(_server, Encoding.UTF8).ReadLineAsync();
                    HandleDeepLink(link);
                    // The single-instance server is disconnected and rebuilt after every link, so
                    // each client gets a fresh pipe.
                    CloseServer();
                    _server = GetServer();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Pipe instantiate
        /// </summary>
        private static NamedPipeServerStream GetServer()
        {
            Console.WriteLine("Deeplink IPC get server");
            var pipeSecurity = new PipeSecurity();
            // The pipe's ACL holds one rule, which allows read and write to the current Windows
            // user's SID.
            pipeSecurity.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User,
                                                          PipeAccessRights.ReadWrite,
                                                          System.Security.AccessControl.AccessControlType.Allow));
            // Arguments: at most one server instance, byte stream mode, asynchronous I/O, default
            // in and out buffer sizes, and the ACL above.
            return new NamedPipeServerStream(ServiceEndpoint,
                                                    PipeDirection.InOut,
                                                    1,
                                                    PipeTransmissionMode.Byte,
                                                    PipeOptions.Asynchronous,
                                                    0, 0,
                                                    pipeSecurity
                                                );

        }

        /// <summary>
        /// Close IPC connection to current client
        /// </summary>
        private static void CloseServer()
        {
            Console.WriteLine("Deeplink IPC close server");
            // Disconnect throws when no client is connected, as on Unregister while waiting,
            // so it is only called while a client is connected.
            if (_server?.IsConnected == true)
                _server.Disconnect();
            _server?.Close();
            _server?.Dispose();
        }

        /// <summary>
        /// De-Register IPC
        /// </summary>
        public static void Unregister()
        {
            Console.WriteLine("Deeplink IPC de-registration");
            try
            {
                // The flag is cleared first so the loop does not rebuild the pipe, and the field
                // is nulled afterwards so Register may run again.
                _shoulListen = false;
                CloseServer();
                _server = null;
            }
            catch (Exception)
            {
                Console.WriteLine("ERROR: Deeplink IPC de-registration");
            }
        }
        #endregion

        #region IPC Client part

        /// <summary>
        /// Communicate via IPC
        /// </summary>
        public static async void HandleLinkWithClient(string link)
        {
            if (string.IsNullOrEmpty(link))
                return;
            try
            {
                var client = new NamedPipeClientStream(".", ServiceEndpoint,
                                                        PipeDirection.InOut,
                                                        PipeOptions.Asynchronous);
                // Waits at most 2500 ms for a listener; a timeout or any other failure is caught
                // and only logged.
                await client.ConnectAsync(ClientOpenTimeout);
                StreamWriter writer = new StreamWriter(client, Encoding.UTF8);
                await writer.WriteLineAsync(link);
                // Because the method is async void, callers cannot await or observe whether the
                // line was delivered.
                writer.Flush();
            }
            catch (Exception)
            {
                Console.WriteLine("ERROR: Cannot process IPC request");
            }

        }
        #endregion

        #region Common methods

        /// <summary>
        /// When deeplink is received, process it and pass it to handler.
        /// </summary>
        private static void HandleDeepLink(string link)
        {
            if (string.IsNullOrEmpty(link))
                return;

            Console.WriteLine(">>> Processing : " + link);
            // Handlers run synchronously on the listener's thread, so a slow handler delays
            // accepting the next link.
            UriArrived?.Invoke(null, link);

            Console.WriteLine(">>> PROCESS LINK: " + link);
        }
        #endregion
    }
}
