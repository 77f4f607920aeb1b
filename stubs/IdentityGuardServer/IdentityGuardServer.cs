// Stands in for the IdentityGuard dark web scan API, which is not available: a plain local service
// on HttpListener at 127.0.0.1 (service discovery's "IdentityGuardDomains" points at it). It knows
// the breach records that are added to it; a scan of an e-mail (POST /api/result) turns the records
// of that e-mail into alerts of the signed-in user, and GET /api/dark-web-alerts lists that user's
// alerts. The user is the "aud" claim of the bearer JWT; a request without one is refused (401).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace IdentityGuardServer
{
    public sealed class IdentityGuardServer : JsonHttpServer.JsonHttpServer
    {
        private readonly object _lock = new object();
        private readonly List<Breach> _breaches = new List<Breach>();
        private readonly Dictionary<string, List<JObject>> _alerts = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

        public IdentityGuardServer(int port)
            : base(port)
        {
        }

        /// <summary>A record of a breach that exposed this e-mail.</summary>
        public void AddBreach(string email, string source, DateTime breachDate)
        {
            lock (_lock)
            {
                _breaches.Add(new Breach(email, source, breachDate));
            }
        }

        public static int Main(string[] args)
        {
            // IdentityGuardServer.exe [--port N] [--breach email:source]...
            var port = 5103;
            var breaches = new List<string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--breach") breaches.Add(args[i + 1]);
            }

            using var server = new IdentityGuardServer(port);
            foreach (var breach in breaches)
            {
                var parts = breach.Split(new[] { ':' }, 2);
                server.AddBreach(parts[0], parts.Length > 1 ? parts[1] : "unknown", DateTime.UtcNow.Date);
            }

            server.Start();
            Console.WriteLine("IdentityGuard stand-in listening on {0}; press Enter to stop.", server.BaseAddress);
            Console.ReadLine();
            return 0;
        }

        protected override void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var user = UserOf(request.Headers["Authorization"]);
            if (user == null)
            {
                Reply(context, 401, new JObject { ["message"] = "Unauthorized" });
                return;
            }

            var path = request.Url.AbsolutePath.Trim('/');
            if (request.HttpMethod == "GET" && path == "api/dark-web-alerts")
            {
                lock (_lock)
                {
                    var alerts = _alerts.TryGetValue(user, out var list) ? list : new List<JObject>();
                    Reply(context, 200, new JObject
                    {
                        ["totalPages"] = 1,
                        ["pageSize"] = alerts.Count,
                        ["page"] = 0,
                        ["total"] = alerts.Count,
                        ["content"] = new JArray(alerts),
                    });
                }

                return;
            }

            if (request.HttpMethod == "POST" && path == "api/result")
            {
                JObject body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = JObject.Parse(reader.ReadToEnd());
                }

                var email = (string)body["email"] ?? string.Empty;
                lock (_lock)
                {
                    if (!_alerts.TryGetValue(user, out var list))
                    {
                        _alerts[user] = list = new List<JObject>();
                    }

                    foreach (var breach in _breaches.Where(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)))
                    {
                        if (list.All(x => (string)x["id"] != breach.Id))
                        {
                            list.Add(Alert(breach, user));
                        }
                    }
                }

                Reply(context, 200, new JObject());
                return;
            }

            Reply(context, 404, new JObject { ["message"] = "Not found" });
        }

        private static JObject Alert(Breach breach, string user)
        {
            var now = DateTime.UtcNow;
            return new JObject
            {
                ["id"] = breach.Id,
                ["createdAt"] = now,
                ["updatedAt"] = now,
                ["syncedAt"] = now,
                ["notify"] = true,
                ["product"] = "identity_guard",
                ["type"] = "dark_web",
                ["category"] = "breach",
                ["userId"] = user,
                ["state"] = "new",
                ["payload"] = new JObject
                {
                    ["type"] = "email",
                    ["information"] = new JObject { ["email"] = breach.Email, ["breach_date"] = breach.Date.ToString("yyyy-MM-dd") },
                    ["source"] = new JObject { ["name"] = breach.Source, ["exposure_date"] = breach.Date.ToString("yyyy-MM-dd") },
                },
            };
        }

        /// <summary>The "aud" claim of the JWT at the end of the Authorization header.</summary>
        private static string UserOf(string authorization)
        {
            var token = authorization?.Split(' ').LastOrDefault();
            var parts = token?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            try
            {
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                var audience = claims["aud"];
                return audience is JArray array ? (string)array.FirstOrDefault() : (string)audience;
            }
            catch (Exception e) when (e is FormatException || e is Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        private sealed class Breach
        {
            public Breach(string email, string source, DateTime date)
            {
                Email = email;
                Source = source;
                Date = date;
                Id = (email + "|" + source).ToLowerInvariant().GetHashCode().ToString("x8");
            }

            public string Email { get; }

            public string Source { get; }

            public DateTime Date { get; }

            public string Id { get; }
        }
    }
}
