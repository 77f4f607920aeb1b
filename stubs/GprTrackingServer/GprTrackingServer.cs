// Stands in for the GPR tracking endpoint (the event collector that tracked events are posted to in
// batches), which is not available: a plain local collector on HttpListener at 127.0.0.1. It takes
// POSTed batches of newline-separated JSON events that carry an API key, keeps them in memory and,
// when started as a program, prints each received event. The tracking endpoint setting points at it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace GprTrackingServer
{
    public sealed class GprTrackingServer : IDisposable
    {
        private readonly object _lock = new object();
        private readonly List<Batch> _batches = new List<Batch>();
        private HttpListener _listener;

        public GprTrackingServer(int port)
        {
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
        }

        public Uri BaseAddress { get; }

        public event Action<Batch> BatchReceived;

        public IReadOnlyList<Batch> Batches
        {
            get
            {
                lock (_lock)
                {
                    return _batches.ToArray();
                }
            }
        }

        /// <summary>Starts listening; a stopped collector can be started again.</summary>
        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseAddress.ToString());
            _listener.Start();
            var listener = _listener;
            Task.Run(() => Listen(listener));
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Stop();
                listener.Close();
            }
        }

        public void Dispose() => Stop();

        public static int Main(string[] args)
        {
            // GprTrackingServer.exe [--port N]
            var port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 5102;
            using var server = new GprTrackingServer(port);
            server.BatchReceived += batch =>
            {
                foreach (var e in batch.Events)
                {
                    Console.WriteLine(e.ToString(Newtonsoft.Json.Formatting.None));
                }
            };
            server.Start();
            Console.WriteLine("GPR tracking stand-in listening on {0}; press Enter to stop.", server.BaseAddress);
            Console.ReadLine();
            return 0;
        }

        private async Task Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    Reply(context, 400);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.HttpMethod != "POST")
            {
                Reply(context, 405);
                return;
            }

            var apiKey = request.Headers["X-Api-Key"];
            if (string.IsNullOrEmpty(apiKey))
            {
                Reply(context, 403);
                return;
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            // One JSON event per line; a line that is not JSON rejects the whole batch.
            var events = body.Split('\n').Where(x => x.Length > 0).Select(JObject.Parse).ToArray();
            var batch = new Batch(apiKey, events);
            lock (_lock)
            {
                _batches.Add(batch);
            }
            BatchReceived?.Invoke(batch);
            Reply(context, 200);
        }

        private static void Reply(HttpListenerContext context, int status)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = 0;
            context.Response.Close();
        }

        public sealed class Batch
        {
            public Batch(string apiKey, IReadOnlyList<JObject> events)
            {
                ApiKey = apiKey;
                Events = events;
            }

            public string ApiKey { get; }

            public IReadOnlyList<JObject> Events { get; }
        }
    }
}
