// Stand-in for the app's cloud account service (CloudService.CSSettings URLs and the firmware list):
// HTTP on 127.0.0.1, with accounts, tokens and profiles kept in memory. Written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace CloudStandIn
{
    /// <summary>
    /// API paths are served under /Prod/api (as in the app's base URL), so the app's base URL setting is
    /// pointed at <see cref="BaseUrl"/>. The firmware list is at /Firmware/LatestVersion and the files it
    /// names at /Firmware/&lt;file&gt;.
    /// Firmware files: &lt;name&gt;_&lt;version&gt;.bin in the firmware folder, version an integer, name the app's
    /// file prefix without its '_' (Firmware_Scene: wifi, m4, mc, kw, audio, ac, listed as the types wifi,
    /// m4, motor, keyword, audio, action); the highest version of a type wins. Other files are
    /// not listed (the app puts an entry of unknown type into its first module's slot).
    /// </summary>
    public class CloudServer : IDisposable
    {
        public const string ApiPath = "/Prod/api";

        class Account { public string Email, Password, RefreshToken, Profile; }
        class Reply { public int Status; public string Type; public byte[] Body; public string Note; }

        static readonly Dictionary<string, string> PrefixTypes = new Dictionary<string, string>
        {
            { "wifi", "wifi" }, { "m4", "m4" }, { "mc", "motor" }, { "kw", "keyword" }, { "audio", "audio" }, { "ac", "action" }
        };
        static readonly Regex FirmwareName = new Regex(@"^([A-Za-z0-9]+)_(\d+)\.bin$");
        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Account> accessTokens = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> refreshTokens = new Dictionary<string, Account>();
        readonly List<string> log = new List<string>();
        HttpListener listener;

        /// <summary>Port 0 picks a free port.</summary>
        public CloudServer(int port, string firmwareFolder)
        {
            Port = port > 0 ? port : FreePort();
            FirmwareFolder = firmwareFolder;
        }

        public int Port { get; private set; }
        public string FirmwareFolder { get; set; }
        public string Root { get { return "http://127.0.0.1:" + Port; } }
        public string BaseUrl { get { return Root + ApiPath; } }
        public string FirmwareListUrl { get { return Root + "/Firmware/LatestVersion"; } }
        /// <summary>One line per request served: "METHOD /path?query -> status (note)".</summary>
        public event Action<string> RequestServed;
        public List<string> RequestLog { get { lock (gate) return log.ToList(); } }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            HttpListener l = listener;
            Task.Run(async () =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await l.GetContextAsync(); }
                    catch (Exception) { break; }
                    _ = Task.Run(() => Serve(ctx));
                }
            });
        }

        public void Stop()
        {
            HttpListener l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (Exception) { }
        }

        public void Dispose() { Stop(); }

        public void AddAccount(string email, string password)
        {
            lock (gate) accounts[email] = new Account { Email = email, Password = password };
        }

        public bool HasAccount(string email) { lock (gate) return accounts.ContainsKey(email); }

        /// <summary>The stored profile text, or null when the account has none (or does not exist).</summary>
        public string GetProfile(string email)
        {
            lock (gate) return accounts.TryGetValue(email, out Account a) ? a.Profile : null;
        }

        /// <summary>Stores the text as given (no timestamp is added), for tests of the profile merge.</summary>
        public void SetProfile(string email, string json)
        {
            lock (gate) accounts[email].Profile = json;
        }

        void Serve(HttpListenerContext ctx)
        {
            Reply r;
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                r = Route(ctx.Request, body);
            }
            catch (Exception e) { r = Error(500, e.Message); }
            string line = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " -> " + r.Status + (r.Note != null ? " (" + r.Note + ")" : "");
            lock (gate) log.Add(line);
            Action<string> served = RequestServed;
            if (served != null) served(line);
            try
            {
                ctx.Response.StatusCode = r.Status;
                ctx.Response.ContentType = r.Type;
                ctx.Response.ContentLength64 = r.Body.Length;
                ctx.Response.OutputStream.Write(r.Body, 0, r.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        Reply Route(HttpListenerRequest req, string body)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/');
            string p = path.ToLowerInvariant();
            bool get = req.HttpMethod == "GET", post = req.HttpMethod == "POST";
            string token = req.Headers["auth-token"];

            if (p == "/firmware/latestversion" && get) return FirmwareList();
            if (p.StartsWith("/firmware/") && get) return FirmwareFile(Uri.UnescapeDataString(path.Substring("/firmware/".Length)));
            if (!path.StartsWith(ApiPath + "/", StringComparison.OrdinalIgnoreCase)) return Error(404, "no such endpoint");
            p = p.Substring(ApiPath.Length);
            if (p == "/stormtrooper/apionline" && get) return Text(200, "text/plain", "APIUP", null);
            if (p == "/auth" && post) return Auth(Fields(body));
            if (p == "/auth/reauth" && post) return Reauth(Fields(body));
            if (p == "/auth/createuser" && post) return CreateUser(Fields(body));
            if (p == "/auth/sendpasswordresetemail" && get) return PasswordReset(req.QueryString["email"]);
            if (p == "/auth/sendverificationemail" && get)
            {
                Account a = ByToken(token);
                return a == null ? Error(401, "invalid auth-token") : Json(200, "{\"sent\":true}", a.Email);
            }
            if (p == "/stormtrooper/profile" && (get || post))
            {
                Account a = ByToken(token);
                if (a == null) return Error(401, "invalid auth-token");
                return get ? ProfileGet(a) : ProfilePost(a, body);
            }
            if (p == "/stormtrooper" && get && req.QueryString["node"] != null)
            {
                Account a = ByToken(token);
                return a == null ? Error(401, "invalid auth-token") : Node(a, req.QueryString["node"]);
            }
            return Error(404, "no such endpoint");
        }

        Reply Auth(Dictionary<string, string> f)
        {
            string email = Get(f, "email"), password = Get(f, "password");
            if (Get(f, "grantType") != "password") return Error(400, "grantType must be password");
            lock (gate)
            {
                if (!accounts.TryGetValue(email ?? "", out Account a)) return Error(404, "no account for " + email);
                if (a.Password != password) return Error(401, "wrong password for " + email);
                return Tokens(a, true);
            }
        }

        Reply Reauth(Dictionary<string, string> f)
        {
            lock (gate)
            {
                if (!refreshTokens.TryGetValue(Get(f, "refreshToken") ?? "", out Account a)) return Error(401, "invalid refresh token");
                return Tokens(a, false);
            }
        }

        Reply CreateUser(Dictionary<string, string> f)
        {
            string email = Get(f, "email"), password = Get(f, "password");
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password)) return Error(400, "email and password are required");
            lock (gate)
            {
                if (accounts.ContainsKey(email)) return Error(409, "an account exists for " + email);
                Account a = new Account { Email = email, Password = password };
                accounts[email] = a;
                return Tokens(a, true);
            }
        }

        Reply PasswordReset(string email)
        {
            if (string.IsNullOrEmpty(email)) return Error(400, "email is required");
            lock (gate)
                return accounts.ContainsKey(email) ? Json(200, "{\"sent\":true}", "reset email for " + email) : Error(404, "no account for " + email);
        }

        // Called with the lock held. The refresh token stays the same for an account (the app replaces its stored
        // auth info with each reauth answer, and saves run side by side); every access token issued stays valid.
        Reply Tokens(Account a, bool login)
        {
            if (a.RefreshToken == null)
            {
                a.RefreshToken = Guid.NewGuid().ToString("N");
                refreshTokens[a.RefreshToken] = a;
            }
            string access = Guid.NewGuid().ToString("N");
            accessTokens[access] = a;
            JsonObject o = new JsonObject
            {
                ["accessToken"] = access,
                ["refreshToken"] = a.RefreshToken,
                ["email"] = a.Email,
                ["isEmailVerified"] = true
            };
            return Json(200, o.ToJsonString(JsonOut), a.Email);
        }

        Account ByToken(string token)
        {
            lock (gate) return token != null && accessTokens.TryGetValue(token, out Account a) ? a : null;
        }

        Reply ProfileGet(Account a)
        {
            string profile;
            lock (gate) profile = a.Profile;
            return Json(200, profile ?? "null", a.Email + (profile == null ? ", no profile" : ""));
        }

        // The posted object is stored whole, with "timestamp" set to the time of the save (UTC, ISO 8601 without
        // a zone, which DateTime.TryParse reads in any culture as the same clock value the app writes).
        Reply ProfilePost(Account a, string body)
        {
            JsonObject o;
            try { o = JsonNode.Parse(body) as JsonObject; }
            catch (JsonException) { o = null; }
            if (o == null) return Error(400, "profile must be a JSON object");
            o["timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            string text = o.ToJsonString(JsonOut);
            lock (gate) a.Profile = text;
            return Json(200, text, a.Email + ", saved");
        }

        // node is a path of keys (or array indexes) separated by '/' into the stored profile.
        Reply Node(Account a, string path)
        {
            string profile;
            lock (gate) profile = a.Profile;
            JsonNode n = profile == null ? null : JsonNode.Parse(profile);
            foreach (string key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (n is JsonObject obj) n = obj[key];
                else if (n is JsonArray arr && int.TryParse(key, out int i) && i >= 0 && i < arr.Count) n = arr[i];
                else n = null;
            }
            return Json(200, n == null ? "null" : n.ToJsonString(JsonOut), a.Email);
        }

        Reply FirmwareList()
        {
            Dictionary<string, KeyValuePair<int, string>> best = new Dictionary<string, KeyValuePair<int, string>>();
            if (FirmwareFolder != null && Directory.Exists(FirmwareFolder))
                foreach (string file in Directory.GetFiles(FirmwareFolder).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal))
                {
                    Match m = FirmwareName.Match(file);
                    if (!m.Success || !int.TryParse(m.Groups[2].Value, out int version)) continue;
                    if (!PrefixTypes.TryGetValue(m.Groups[1].Value, out string type)) continue;
                    if (!best.ContainsKey(type) || best[type].Key < version) best[type] = new KeyValuePair<int, string>(version, file);
                }
            JsonArray list = new JsonArray();
            foreach (KeyValuePair<string, KeyValuePair<int, string>> e in best.OrderBy(x => x.Key, StringComparer.Ordinal))
                list.Add(new JsonObject
                {
                    ["type"] = e.Key,
                    ["version"] = e.Value.Key.ToString(CultureInfo.InvariantCulture),
                    ["url"] = Root + "/Firmware/" + Uri.EscapeDataString(e.Value.Value)
                });
            return Json(200, new JsonObject { ["list"] = list }.ToJsonString(JsonOut), best.Count + " modules");
        }

        Reply FirmwareFile(string name)
        {
            if (FirmwareFolder == null || name.Length == 0 || name != Path.GetFileName(name) || name == "." || name == "..")
                return Error(404, "no such firmware file");
            string file = Path.Combine(FirmwareFolder, name);
            if (!File.Exists(file)) return Error(404, "no such firmware file");
            byte[] bytes = File.ReadAllBytes(file);
            return new Reply { Status = 200, Type = "application/octet-stream", Body = bytes, Note = bytes.Length + " bytes" };
        }

        // Request fields from a JSON object body or a form-urlencoded body, whichever it is.
        static Dictionary<string, string> Fields(string body)
        {
            Dictionary<string, string> f = new Dictionary<string, string>();
            string t = body.Trim();
            if (t.StartsWith("{"))
            {
                try
                {
                    foreach (KeyValuePair<string, JsonNode> kv in JsonNode.Parse(t).AsObject())
                        f[kv.Key] = kv.Value == null ? null : kv.Value.ToString();
                }
                catch (JsonException) { }
                return f;
            }
            foreach (string pair in t.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
                f[Uri.UnescapeDataString(k.Replace('+', ' '))] = Uri.UnescapeDataString(v.Replace('+', ' '));
            }
            return f;
        }

        static string Get(Dictionary<string, string> f, string key) { return f.TryGetValue(key, out string v) ? v : null; }

        static Reply Text(int status, string type, string text, string note)
        {
            return new Reply { Status = status, Type = type, Body = Encoding.UTF8.GetBytes(text), Note = note };
        }

        static Reply Json(int status, string json, string note) { return Text(status, "application/json", json, note); }

        // Error bodies: {"error":"<message>"}; the app itself only looks at the status (WWW.error).
        static Reply Error(int status, string message)
        {
            return Json(status, new JsonObject { ["error"] = message }.ToJsonString(JsonOut), message);
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
