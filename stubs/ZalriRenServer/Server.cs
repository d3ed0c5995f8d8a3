// Stand-in for the ZalriRen server, which can't be had here: a small HTTPS server on loopback that answers
// the /ProWebApi calls the plug-in makes and serves a plain page at /synopsis/.
// Its certificate (loopback.cer, for 127.0.0.1) is self-signed: a client must trust it.
// Start: mono ZalriRenServer.exe PORT user:password[:language] ...
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ZalriRenServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string[]> _accounts = new ConcurrentDictionary<string, string[]>();
        private readonly ConcurrentDictionary<string, string> _sessions = new ConcurrentDictionary<string, string>();

        public Server(int port, params string[] accounts)
        {
            foreach (var account in accounts.Select(a => a.Split(':')))
            {
                _accounts[account[0]] = new[] { account[1], account.Length > 2 ? account[2] : "en" };
            }
            // Mono's HttpListener takes the certificate and key for an https port from PORT.cer and PORT.pvk here.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.cer"), Path.Combine(folder, port + ".cer"), true);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "loopback.pvk"), Path.Combine(folder, port + ".pvk"), true);
            _listener.Prefixes.Add($"https://127.0.0.1:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var body = new StreamReader(request.InputStream).ReadToEnd();
            var user = _sessions.TryGetValue(request.QueryString["sid"] ?? string.Empty, out var u) ? u : null;
            string answer = null, contentType = "application/json";
            var status = 200;
            switch (Regex.Replace(request.Url.AbsolutePath, "/+", "/").ToLowerInvariant())
            {
                case "/prowebapi/authenticationapi/login":
                    var login = JObject.Parse(body);
                    if (_accounts.TryGetValue((string)login["UserName"] ?? string.Empty, out var account) && account[0] == (string)login["Password"])
                    {
                        var sessionId = Guid.NewGuid().ToString("N");
                        _sessions[sessionId] = (string)login["UserName"];
                        answer = new JObject { ["SessionId"] = sessionId }.ToString();
                    }
                    else status = 401;
                    break;
                case "/prowebapi/authenticationapi/logout":
                    _sessions.TryRemove((string)JObject.Parse(body)["SessionId"] ?? string.Empty, out _);
                    break;
                case "/prowebapi/clientsettings/getclientsettings":
                    if (user != null) answer = new JObject { ["Version"] = "1", ["Settings"] = new JObject { ["language"] = _accounts[user][1] } }.ToString();
                    else status = 401;
                    break;
                case "/prowebapi/authenticationapi/keepalive":
                    status = user != null ? 200 : 401;
                    break;
                case "/synopsis/":
                    // The session comes in the cookie jwt=user=NAME,sessionId=ID; without a live one the page goes to #/login.
                    var jwt = Regex.Match(request.Headers["Cookie"] ?? string.Empty, "sessionId=(\\w+)");
                    user = _sessions.TryGetValue(jwt.Groups[1].Value, out u) ? u : null;
                    contentType = "text/html";
                    answer = user != null
                        ? $"<html><body><h1>ZalriRen</h1><p>Signed in as {WebUtility.HtmlEncode(user)}</p></body></html>"
                        : "<html><body><script>location.hash = '/login';</script><h1>ZalriRen</h1><p>Not signed in</p></body></html>";
                    break;
                default:
                    status = 404;
                    break;
            }

            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            var bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public static void Main(string[] args)
        {
            new Server(int.Parse(args[0]), args.Skip(1).ToArray()).Start();
            Console.WriteLine($"ZalriRen stand-in listening on https://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
