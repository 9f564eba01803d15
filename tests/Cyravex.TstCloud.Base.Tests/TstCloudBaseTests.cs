/*
 * Tests for the shared application services. They cover the export and import of app settings with
 * contacts and device id, printing a solution into a stream, and the web navigation service
 * answering with no modules. Each test gets its own temporary log folder and logger, which Dispose
 * closes and deletes.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.TstCloud.Base.ApplicationSettings;
using Cyravex.TstCloud.Base.Printing;
using Cyravex.TstCloud.Base.Services;
using Cyravex.Windows.Prism.Popup;
using Xunit;

namespace Cyravex.TstCloud.Base.Tests
{
    /// <summary>
    /// The web services run without a server; the web print document writes only to a file or a
    /// stream.
    /// </summary>
    public class TstCloudBaseTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own uniquely named
        /// folder.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly Logger _logger;

        public TstCloudBaseTests()
        {
            Directory.CreateDirectory(_logFolder);
            // MainAssembly is static, so it is set only when nothing has set it yet.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(TstCloudBaseTests).Assembly;
            _logger = new Logger(null, _logFolder, "1");
        }

        public void Dispose()
        {
            _logger.Dispose();
            Directory.Delete(_logFolder, true);
        }

        [Fact]
        public void AppSettings_AreExportedAndImportedIntoOtherSettings()
        {
            var other = new AppSettings();
            var grouping = other.OrderListGrouping;
            // The grouping differs from the default, so the import visibly changes it.
            var settings = new AppSettings { OrderListGrouping = grouping + "+" };
            var contact = new Cyravex.Person.Person { Name = Guid.NewGuid().ToString() };
            settings.AddContact(contact);
            var deviceId = settings.DeviceId;
            // The device id is 30 characters long and reads the same on a second read. Adding the
            // same contact twice throws, and an empty id throws ArgumentNullException.
            Assert.Equal(30, deviceId.Length);
            Assert.Equal(deviceId, settings.DeviceId);
            Assert.Throws<Exception>(() => settings.AddContact(contact));
            Assert.Throws<ArgumentNullException>(() => settings.DeviceId = "");

            // The exported settings carry the grouping, device id and contacts into the other
            // instance.
            other.ImportSettings(settings.ExportSettings());

            Assert.Equal(grouping + "+", other.OrderListGrouping);
            Assert.Equal(deviceId, other.DeviceId);
            Assert.Contains(contact, other.GetContacts());
            other.RemoveContact(contact);
            other.OrderListGrouping = grouping;
        }

        [Fact]
        public void PrintManager_PrintsTheSolutionIntoTheStream_AndRefusesAPrinter()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            var manager = new PrintManager(graph, new StateMachineClientBusiness(_logger, graph), _logger, null, null);
            // The Stream target sends the print into the MemoryStream.
            var options = new PrintOptions { PageNumberFormat = "{0}/{1}", CurrentCulture = new System.Globalization.CultureInfo("en"), TargetFormat = PrintFormats.Stream, TargetStream = new MemoryStream() };

            manager.Print(options, new[] { PrintTypes.OrderList, PrintTypes.PrintFeatureToggleConfiguration });
            Assert.False(manager.IsCancelled);

            options.TargetFormat = PrintFormats.Printer;
            // A Printer target makes Print throw PrintManagerException, with NotSupportedException
            // as its inner exception.
            Assert.IsType<NotSupportedException>(Assert.Throws<PrintManagerException>(() => manager.Print(options, new PrintTypes[0])).InnerException);
        }

        [Fact]
        public void WebServices_AnswerWithoutShowingAnything()
        {
            var navigation = new WebNavigationManager();
            navigation.RegisterModule("Module", null);
            // Registering a module does not make it listed.
            Assert.Empty(navigation.GetModuleNames());
            Assert.True(navigation.IsPortalActive());
        }
    }
}
