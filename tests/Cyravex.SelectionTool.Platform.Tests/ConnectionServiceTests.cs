/*
 * Runs the connection service against an `HttpListener` on localhost, which stands in for the TST
 * cloud that the localhost environment selects. The listener runs on a background task, logs each
 * request as one line made of method, raw URL, content type and user agent, and answers 200 only
 * for URLs ending in "HasUpdate"; any other URL gets 404. Its reply wraps the request body in a
 * `dataContent` object. xUnit builds a new instance for every test, so each test has its own
 * listener, request list and log folder, and `Dispose` closes and removes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Cyravex.Base.Web;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// Requests go to the TST cloud the connection code of the settings selects: a server on this
    /// machine, played by a listener that answers an update check with what it was sent.
    /// </summary>
    public class ConnectionServiceTests : IDisposable
    {
        /// <summary>
        /// A fresh folder under the temp path, removed again in `Dispose`, so the logs of one test
        /// never reach another.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly List<string> _requests = new List<string>();
        private readonly HttpListener _server = new HttpListener();

        public ConnectionServiceTests()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(ConnectionServiceTests).Assembly;
            }
            _server.Prefixes.Add("http://localhost:56973/");
            _server.Start();
            // `Serve` blocks in `GetContext`, so it runs on its own task while the test thread
            // sends requests.
            Task.Run(() => Serve());
        }

        public void Dispose()
        {
            // Closing the listener makes the pending `GetContext` throw `HttpListenerException`,
            // which ends the loop in `Serve`.
            _server.Close();
            if (Directory.Exists(_logFolder))
            {
                Directory.Delete(_logFolder, true);
            }
        }

        private void Serve()
        {
            while (_server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _server.GetContext();
                }
                catch (HttpListenerException)
                {
                    // An exception from `GetContext` means the listener was closed, so the loop
                    // ends quietly.
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                // The request list is filled on the server task, so additions are locked.
                lock (_requests)
                {
                    _requests.Add($"{context.Request.HttpMethod} {context.Request.RawUrl} {context.Request.ContentType} {context.Request.UserAgent}");
                }
                context.Response.StatusCode = context.Request.RawUrl.EndsWith("HasUpdate") ? 200 : 404;
                // The reply wraps the request body as it was sent: a posted
                // `{"Version":"1.0",...}` comes back as `{"dataContent":{"Version":"1.0",...}}`,
                // and the service reads the inner object back.
                var answer = Encoding.UTF8.GetBytes("{\"dataContent\":" + body + "}");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private static WebRequestSettings Settings()
        {
            // User agent and cookies otherwise come from the commercial service.
            return new WebRequestSettings { UserAgent = "TST/1", CookieContainer = new CookieContainer(), Timeout = 10000 };
        }

        [Fact]
        public void AnUpdateCheckPostsJsonToTheCloudOfTheSettings_AndReadsTheWrappedAnswer()
        {
            var service = new ConnectionService(new Logger(null, _logFolder, "1"));
            Assert.Equal(WebConstants.Environments.CyravexLocalhost, service.GetEnvironment());
            Assert.False(service.IsSiemensEnvironment());
            var url = service.GetTstCloudUrl("Api/Admin/Update/HasUpdate");
            Assert.Equal("http://localhost:56973/Api/Admin/Update/HasUpdate", url);

            UpdateInformation answer = null;
            var sent = new UpdateInformation { Version = "1.0", HashFiles = new Dictionary<string, ulong> { { "App.exe", 7 } } };
            // `Then` stores the read object in `answer`, and `RunAsync().Wait()` blocks until the
            // request has completed.
            service.MakePost(url, sent, Settings()).Then<UpdateInformation>((response, data) => answer = data).RunAsync().Wait();

            Assert.Equal("POST /Api/Admin/Update/HasUpdate application/json; charset=utf-8 TST/1", _requests.Single());
            Assert.Equal("1.0", answer.Version);
            Assert.Equal(7UL, answer.HashFiles["App.exe"]);
        }

        [Fact]
        public void AGetCarriesItsDataAsQuery_AndAFailureGoesToTheCatchHandlerOrElseToTheLog()
        {
            var logger = new Logger(null, _logFolder, "1");
            var service = new ConnectionService(logger);
            var url = service.GetTstCloudUrl("Api/Admin/Update/GetHistory");
            Exception caught = null;
            var queries = new Dictionary<string, string> { { "appName", "TIA Selection" }, { "language", "de" } };

            service.MakeGet(url, queries, Settings()).Then<string>((response, data) => { }).Catch(exception => { caught = exception; return true; }).RunAsync().Wait();
            // The query values are URL-encoded, so "TIA Selection" becomes "TIA%20Selection". A
            // GET sends no content type, which leaves two spaces between the URL and the user
            // agent in the logged line.
            Assert.Equal("GET /Api/Admin/Update/GetHistory?appName=TIA%20Selection&language=de  TST/1", _requests.Single());
            // The listener answers 404 here, and that failure reaches the `Catch` handler. The
            // handler returns true, and no error is logged.
            Assert.IsType<WebException>(caught.GetBaseException());
            Assert.DoesNotContain(logger.Logs, log => log.LogType == "Error");

            // Without a `Catch` handler the same 404 is written to the logger as an error.
            service.MakeGet(url, null, Settings()).Then(response => { }).RunAsync().Wait();
            Assert.Contains(logger.Logs, log => log.LogType == "Error");
        }
    }
}
