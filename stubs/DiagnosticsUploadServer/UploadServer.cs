// Stand-in for the crash-report "logs" service that the diagnostics tool (008 SengLogToServer)
// posts its support report to. It listens on 127.0.0.1, keeps every request body it receives,
// and joins the errorAttachment chunks of each report (file names ending .001, .002, ...) back
// into the archive that was sent.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace DiagnosticsUploadServer
{
    public class UploadServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly object _lock = new object();
        private readonly List<string> _bodies = new List<string>();
        // errorId -> (chunk file name -> bytes)
        private readonly Dictionary<string, SortedDictionary<string, byte[]>> _chunks = new Dictionary<string, SortedDictionary<string, byte[]>>();

        /// <summary>
        /// Address to put in the DiagnosticsApiUrl setting.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// When set, each body is written there as request-N.json and each report as
        /// errorId/name.zip, rewritten as its chunks arrive.
        /// </summary>
        public string StoreFolder { get; set; }

        /// <summary>
        /// Status code answered to every request; a test may set an error code.
        /// </summary>
        public int ResponseStatusCode { get; set; } = 200;

        public UploadServer(int port)
        {
            Url = $"http://127.0.0.1:{port}/logs?Api-Version=1.0.0";
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true };
            _thread.Start();
        }

        public IList<string> Bodies
        {
            get { lock (_lock) return _bodies.ToList(); }
        }

        public IList<string> ErrorIds
        {
            get { lock (_lock) return _chunks.Keys.ToList(); }
        }

        public int ChunkCount(string errorId)
        {
            lock (_lock) return _chunks.TryGetValue(errorId, out var c) ? c.Count : 0;
        }

        /// <summary>
        /// The chunks of one report joined in the order of their file name numbers.
        /// </summary>
        public byte[] Reassemble(string errorId)
        {
            lock (_lock)
            {
                return _chunks[errorId].Values.SelectMany(b => b).ToArray();
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                int status = Receive(context.Request);
                var answer = Encoding.UTF8.GetBytes(status == 200 ? "{\"status\":\"Success\"}" : "{\"status\":\"Failed\"}");
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private int Receive(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || string.IsNullOrEmpty(request.Headers["app-secret"]) || string.IsNullOrEmpty(request.Headers["install-id"]))
            {
                return 401;
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            lock (_lock)
            {
                _bodies.Add(body);
                Store($"request-{_bodies.Count}.json", Encoding.UTF8.GetBytes(body));

                if (ResponseStatusCode != 200)
                {
                    return ResponseStatusCode;
                }

                JObject payload;
                try
                {
                    payload = JObject.Parse(body);
                }
                catch (Exception)
                {
                    return 400;
                }

                foreach (var log in payload["logs"] ?? new JArray())
                {
                    if ((string)log["type"] != "errorAttachment")
                    {
                        continue;
                    }

                    string errorId = (string)log["errorId"];
                    string fileName = (string)log["fileName"];
                    if (!_chunks.TryGetValue(errorId, out var chunks))
                    {
                        _chunks[errorId] = chunks = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
                    }
                    chunks[fileName] = Convert.FromBase64String((string)log["data"]);

                    Store(Path.Combine(errorId, Path.GetFileNameWithoutExtension(fileName) + ".zip"), chunks.Values.SelectMany(b => b).ToArray());
                }
            }

            return 200;
        }

        private void Store(string relativePath, byte[] data)
        {
            if (string.IsNullOrEmpty(StoreFolder))
            {
                return;
            }

            string path = Path.Combine(StoreFolder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
