// Stand-in for the web servers the program calls, which are not reached from here: the mall's product API and server
// tests, the mall's sign-in pages (a plain page that never signs in), the TST cloud's update (its packages are zips
// built for the version asked for, the updater in them a stand-in file), statistics and server project file services.
// It answers on one address of this machine, by default http://localhost:56973/, the root the connection code 19773659
// names. Its data are the files of WebStandInData beside it: the products the mall knows (products.txt, one
// description for every language) and the version of the newest release (version.txt). Other addresses, e.g. the TST
// cloud's search, answer 404 Not Found.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace WebStandIn
{
    /// <summary>
    /// Serves the stand-in's addresses from its start until it is disposed; each request is answered on a pool
    /// thread.
    /// </summary>
    public sealed class WebStandInServer : IDisposable
    {
        public const string DefaultPrefix = "http://localhost:56973/";

        private readonly string _dataFolder;
        private readonly JavaScriptSerializer _json = new JavaScriptSerializer();
        private readonly HttpListener _listener = new HttpListener();
        private readonly ProjectStore _projects;
        private bool _statisticsStarted;

        /// <param name="prefix">The address served, ending with a slash.</param>
        /// <param name="dataFolder">The folder of products.txt and version.txt; by default WebStandInData beside this assembly.</param>
        public WebStandInServer(string prefix = DefaultPrefix, string dataFolder = null)
        {
            _dataFolder = dataFolder ?? Path.Combine(Path.GetDirectoryName(typeof(WebStandInServer).Assembly.Location), "WebStandInData");
            _projects = new ProjectStore(prefix);
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The version of the newest release, read anew for each request so that it can be changed while running.
        /// </summary>
        private string Version => File.ReadAllText(Path.Combine(_dataFolder, "version.txt")).Trim();

        public void Dispose()
        {
            _listener.Close();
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
                    // The listener was closed.
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                byte[] body;
                using (var content = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(content);
                    body = content.ToArray();
                }
                var answer = Route(context.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant(), context.Request.QueryString, body);
                response.StatusCode = answer.Status;
                response.ContentType = answer.ContentType;
                response.ContentLength64 = answer.Body.Length;
                response.OutputStream.Write(answer.Body, 0, answer.Body.Length);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        private Answer Route(string path, NameValueCollection query, byte[] body)
        {
            switch (path)
            {
                case "/mall/webapi/tiaselectiontoolapi/product":
                    return Answer.Json(_json, Products(query));
                case "/shop/servertest":
                case "/mall/servertest":
                    return Answer.Text("text/plain", "OK");
                case "/regpublic/login.aspx":
                    return Answer.Text("text/html", "<html><body>Signing in to the mall is not available on the local stand-in.</body></html>");
                case "/goos/srm/logoutwithcheck.aspx":
                    return Answer.Text("text/html", "<html><body>Signed out.</body></html>");
                case "/api/admin/update/getupdatesystem":
                    return Answer.Json(_json, Wrap("TSTCLOUD"));
                case "/api/admin/update/hasupdate":
                    return Answer.Json(_json, Wrap(Update(Encoding.UTF8.GetString(body))));
                case "/api/admin/update/getupdatecontent":
                    return Answer.Json(_json, Wrap(Content(Encoding.UTF8.GetString(body))));
                case "/api/admin/update/getpackage":
                    return Package(query["token"]);
                case "/api/admin/update/gethistory":
                    return Answer.Json(_json, Wrap(History(query["appName"])));
                case "/api/admin/statistics/startstatistics":
                case "/api/admin/statistics/settrackingdatas":
                    return Statistics(path.EndsWith("startstatistics"), Encoding.UTF8.GetString(body));
            }
            if (path.StartsWith("/updates/"))
            {
                return Answer.Text("application/xml", new XElement("Version", new XElement("CurrentVersion", Version)).ToString());
            }
            if (path.StartsWith("/api/externalprojects/") || path.StartsWith("/api/signalr/"))
            {
                return _projects.Serve(_json, path.Substring(path.LastIndexOf('/') + 1), query, body);
            }
            return Answer.NotFound;
        }

        /// <summary>
        /// A body that is no JSON is refused. The start of the statistics opens the session; tracking data sent
        /// before it is open answer that the session is lost, so the program starts it again.
        /// </summary>
        private Answer Statistics(bool start, string body)
        {
            object sent = null;
            try
            {
                sent = _json.DeserializeObject(body);
            }
            catch (ArgumentException)
            {
            }
            if (sent == null)
            {
                return new Answer(400, "text/plain", Encoding.UTF8.GetBytes("The statistics are no JSON."));
            }
            _statisticsStarted |= start;
            return Answer.Json(_json, new Dictionary<string, object> { { "sessionLost", !_statisticsStarted } });
        }

        private static Dictionary<string, object> Wrap(object content)
        {
            return new Dictionary<string, object> { { "dataContent", content } };
        }

        /// <summary>
        /// The product data of each order number asked for (articleNumbers[0], [1], ...); an unknown one is answered
        /// as not found.
        /// </summary>
        private Dictionary<string, object> Products(NameValueCollection query)
        {
            var known = File.ReadAllLines(Path.Combine(_dataFolder, "products.txt"))
                .Where(line => line.Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split('|'))
                .ToDictionary(fields => fields[0]);
            var products = new List<object>();
            for (var index = 0; query[$"articleNumbers[{index}]"] != null; index++)
            {
                var number = query[$"articleNumbers[{index}]"];
                var product = new Dictionary<string, object> { { "requestedArticleNumber", number }, { "productFound", known.ContainsKey(number) ? "true" : "false" } };
                if (known.TryGetValue(number, out var fields))
                {
                    product["articleNumber"] = number;
                    product["description"] = fields[1];
                    product["listprice"] = double.Parse(fields[2], CultureInfo.InvariantCulture);
                    product["listpriceText"] = fields[2] + " " + fields[3];
                    product["currency"] = fields[3];
                }
                products.Add(product);
            }
            return new Dictionary<string, object> { { "products", products } };
        }

        /// <summary>
        /// The update information asked about, answered with the newest release.
        /// </summary>
        private Dictionary<string, object> Release(string body)
        {
            var release = string.IsNullOrEmpty(body) ? new Dictionary<string, object>() : _json.Deserialize<Dictionary<string, object>>(body);
            var version = Version;
            release["newVersion"] = version;
            release["releaseToken"] = "release-" + version;
            release["licenseConfirmationRequired"] = false;
            return release;
        }

        /// <summary>
        /// The newest release with the tokens of its two packages, which GetPackage serves.
        /// </summary>
        private Dictionary<string, object> Content(string body)
        {
            var release = Release(body);
            release["sourcePackageToken"] = "sources-" + release["newVersion"];
            release["updaterPackageToken"] = "updater-" + release["newVersion"];
            return release;
        }

        /// <summary>
        /// The package a token names, a zip built for the version it names: the sources hold that version's
        /// version.txt (the stand-in holds no build of the program); the updater, an outside program, is a stand-in
        /// file under its name TstUpdater.exe that runs nothing.
        /// </summary>
        private static Answer Package(string token)
        {
            var parts = (token ?? string.Empty).Split(new[] { '-' }, 2);
            var entry = parts.Length < 2 ? null : parts[0] == "sources" ? "version.txt" : parts[0] == "updater" ? "TstUpdater.exe" : null;
            if (entry == null)
            {
                return Answer.NotFound;
            }
            using (var zip = new MemoryStream())
            {
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                using (var writer = new StreamWriter(archive.CreateEntry(entry).Open()))
                {
                    writer.Write(entry == "version.txt" ? parts[1] : "Stand-in for the updater of version " + parts[1] + ", an outside program.");
                }
                return new Answer(200, "application/zip", zip.ToArray());
            }
        }

        /// <summary>
        /// The newest release when it is newer than the version asked about, else none.
        /// </summary>
        private Dictionary<string, object> Update(string body)
        {
            var release = Release(body);
            return release.TryGetValue("version", out var version) && System.Version.TryParse(version as string, out var own) && own < System.Version.Parse(Version) ? release : null;
        }

        private Dictionary<string, object> History(string appName)
        {
            var release = new Dictionary<string, object>
            {
                { "version", Version },
                { "liverelease", File.GetLastWriteTimeUtc(Path.Combine(_dataFolder, "version.txt")).ToString("s") },
                { "features", string.Empty },
                { "bugfixes", string.Empty }
            };
            return new Dictionary<string, object> { { "appname", appName }, { "history", new[] { release } } };
        }
    }
}
