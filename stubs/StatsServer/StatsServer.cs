// Stand-in for the program's statistics server, which cannot be had here. It listens on 127.0.0.1 and answers
// the three form posts that InternetConnection (Network/ObjectConnect.cs) sends, in the JSON shape it reads:
// method=аuthorization, method=сheckupdate (their first letters are Cyrillic, as the program sends them) and
// method=errorreporting. Everything is kept in memory.
// Start: mono StatsServer.exe <port> [newest version] [download URL] [update info]; Ctrl+C stops it.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace StatsServer
{
    public class StatsServer : IDisposable
    {
        private class Machine
        {
            public int IDUser;
            public int NumberConnect;
            public string DateFirst;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Machine> machines = new Dictionary<string, Machine>();
        private readonly object sync = new object();

        public Version NewestVersion { get; }
        public string DownloadUrl { get; }
        public string UpdateInfo { get; }
        public List<Dictionary<string, string>> Reports { get; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// The address the program's ServerAddress setting takes.
        /// </summary>
        public string Address { get; }

        public StatsServer(int port, string newestVersion, string downloadUrl, string updateInfo)
        {
            NewestVersion = Version.Parse(newestVersion);
            DownloadUrl = downloadUrl;
            UpdateInfo = updateInfo;
            Address = $"http://127.0.0.1:{port}/input.php";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        private static Dictionary<string, string> ParseForm(string text)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in text.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) fields[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return fields;
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var form = ParseForm(body);
            ParseForm(context.Request.Url.Query).TryGetValue("method", out var method);

            object answer;
            lock (sync)
            {
                switch (method)
                {
                    case "\u0430uthorization": answer = Authorize(form, context.Request.RemoteEndPoint.Address.ToString()); break;
                    case "\u0441heckupdate": answer = CheckUpdate(form); break;
                    case "errorreporting": answer = ErrorReport(form); break;
                    default: answer = new { IsError = true, ConnectErrorResult = new { ErrorCode = 1, ErrorMessage = "Unknown method" } }; break;
                }
            }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object Authorize(Dictionary<string, string> form, string address)
        {
            form.TryGetValue("MACID", out var mac);
            var now = DateTime.Now.ToString("s");
            if (!machines.TryGetValue(mac ?? string.Empty, out var machine))
            {
                machine = new Machine { IDUser = machines.Count + 1, DateFirst = now };
                machines[mac ?? string.Empty] = machine;
            }
            machine.NumberConnect++;
            string Field(string name) => form.TryGetValue(name, out var value) ? value : null;
            return new
            {
                Result = new
                {
                    machine.IDUser,
                    IDMAC = mac,
                    OSVersion = Field("OSVersion"),
                    SWVersion = Field("SWVersion"),
                    OSLanguage = Field("OSLanguage"),
                    SWLanguage = Field("SWLanguage"),
                    IPAddress = address,
                    machine.NumberConnect,
                    machine.DateFirst,
                    DateLast = now
                },
                IsError = false
            };
        }

        private object CheckUpdate(Dictionary<string, string> form)
        {
            form.TryGetValue("Version", out var sent);
            bool isNew = !Version.TryParse(sent ?? string.Empty, out var version) || version < NewestVersion;
            return new
            {
                Result = new { IsNewVersion = isNew, Version = NewestVersion.ToString(), Info = UpdateInfo, URL = DownloadUrl },
                IsError = false
            };
        }

        private object ErrorReport(Dictionary<string, string> form)
        {
            Reports.Add(form);
            return new { Result = new { IDReport = Reports.Count }, IsError = false };
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            var server = new StatsServer(int.Parse(args[0]), args.Length > 1 ? args[1] : "1.0.0.0",
                args.Length > 2 ? args[2] : "http://127.0.0.1/download", args.Length > 3 ? args[3] : string.Empty);
            server.Start();
            Console.WriteLine("Statistics server stand-in on " + server.Address + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
