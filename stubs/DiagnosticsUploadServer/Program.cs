// Starts the stand-in for the diagnostics report upload service (see UploadServer.cs).
// Usage: DiagnosticsUploadServer [port] [folder]; defaults 5080 and "received".
using System;

namespace DiagnosticsUploadServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            string folder = args.Length > 1 ? args[1] : "received";

            using (var server = new UploadServer(port) { StoreFolder = folder })
            {
                Console.WriteLine($"Listening on {server.Url}, storing into {folder}. Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
