/*
 * Tests for the web models that travel as JSON. They cover the data-contract round trip of
 * tracking objects and how their event description maps to an event id. They also cover child
 * order in simple nodes, the type carried by folders, and URL helpers including the intranet
 * header check.
 */
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using Cyravex.TstCloud.Business;
using Cyravex.TstCloud.Business.Web.Helpers;
using Cyravex.TstCloud.Business.Web.Models;
using Cyravex.TstCloud.Business.Web.Models.Statistics;
using Xunit;
using static Cyravex.Business.GlobalConstants;

namespace Cyravex.TstCloud.Business.Web.Tests
{
    public class WebModelTests
    {
        /// <summary>
        /// Writes the model with DataContractJsonSerializer, returns the JSON text through json,
        /// then rewinds the stream and reads it back into a new object.
        /// </summary>
        static T RoundTrip<T>(T model, out string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, model);
                json = Encoding.UTF8.GetString(stream.ToArray());
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void TrackingObject_JsonRoundTrip_CarriesTheEventUnderItsDescription()
        {
            var sent = new WebTrackingObject { EventId = StatisticsEventIds.CreateArticle, Language = "en", LoggedIn = true };

            var received = RoundTrip(sent, out var json);

            // The event is written under its description text, not only its id.
            Assert.Contains("\"eventDescription\":\"Create - Article\"", json);
            Assert.Equal(StatisticsEventIds.CreateArticle, received.EventId);
            Assert.Equal("en", received.Language);
            Assert.True(received.LoggedIn);
        }

        [Fact]
        public void EventDescription_ObsoleteRedirects_UnknownFallsBackAndKeepsTheText()
        {
            var tracking = new WebTrackingObject { EventDescription = "Export - PDF" };
            // A description that is no longer current still maps to the current id.
            Assert.Equal(StatisticsEventIds.OrderListExportPdf, tracking.EventId);

            tracking.EventDescription = "Clicked somewhere";
            Assert.Equal(StatisticsEventIds.MissingStatisticEventId, tracking.EventId);
            // Unknown text gives MissingStatisticEventId and keeps the text in Parameters under
            // that key.
            Assert.Equal("Clicked somewhere", tracking.Parameters["Missing statistic event id"]);
        }

        [Fact]
        public void SimpleNode_AddsChildrenFirst_NullChildrenBecomeEmpty()
        {
            var node = new WebSimpleNode();
            node.Add(new WebSimpleNode { Id = "a" });
            node.Add(new WebSimpleNode { Id = "b" });
            // Add puts each child at the front, so "b", added last, comes first.
            Assert.Equal(new[] { "b", "a" }, System.Linq.Enumerable.Select(node.Children, c => c.Id));

            node.Children = null;
            // Setting the children to null reads back as an empty list.
            Assert.Empty(node.Children);
        }

        [Fact]
        public void Folder_IsSentWithTheFolderType()
        {
            var folder = new Folder { AccountId = "acc", FolderName = "Plants" };

            var web = WebFolder.ConvertFrom(folder);

            Assert.Equal("Folder", web.Type);
            // The converted folder carries the same type string as a plain business object built
            // from that folder.
            Assert.Equal(new WebBusinessObject(folder).Type, web.Type);
            Assert.Equal("Plants", web.FolderName);
        }

        [Fact]
        public void UrlHelper_CombinesUrls_AndReadsTheIntranetHeaderInTheConfiguredEnvironment()
        {
            // Slashes between the parts are merged, so exactly one separates each part.
            Assert.Equal("http://host/app/a/b", WebUrlHelper.Combine("http://host/app/", "a/", "/b"));
            // For https the domain includes port 443, and for http no port is written.
            Assert.Equal("https://host:443", WebUrlHelper.GetDomain(new System.Uri("https://host/x")));
            Assert.Equal("http://host", WebUrlHelper.GetDomain(new System.Uri("http://host/x")));

            var request = new HttpRequestMessage();
            Assert.False(WebUrlHelper.IsSiemensIntranet(request));
            request.Headers.Add("X-Original-Remote-Net", "Intranet");
            // The check is false without the X-Original-Remote-Net header and true once the header
            // is "Intranet".
            Assert.True(WebUrlHelper.IsSiemensIntranet(request));
        }
    }
}
