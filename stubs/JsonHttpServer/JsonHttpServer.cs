// Part of the local stand-ins for outside HTTP services: the HttpListener on 127.0.0.1 that answers
// each request with JSON, shared by the Aura auth and IdentityGuard stand-ins.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonHttpServer
{
    public abstract class JsonHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private Task _loop;

        protected JsonHttpServer(int port)
        {
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            _listener.Prefixes.Add(BaseAddress.ToString());
        }

        public Uri BaseAddress { get; }

        public void Start()
        {
            _listener.Start();
            _loop = Task.Run(Listen);
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }

            _listener.Close();
        }

        /// <summary>Answers one request; an exception it throws is answered with 500.</summary>
        protected abstract void Handle(HttpListenerContext context);

        protected static void Reply(HttpListenerContext context, int status, JObject body)
        {
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Reply(context, 500, new JObject { ["message"] = e.Message });
                }
            }
        }
    }
}
