using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.IO.Zip;
using Cyravex.Talnedor.Product.SizerConfigurator.Helpers;
using Cyravex.Windows.Extensions.ComponentOne.Zip;
using Xunit;

namespace Cyravex.Talnedor.Product.SizerConfigurator.Tests
{
    /// <summary>
    /// The SIZER helper is internal and the part's assembly attributes name WPF, which Mono cannot
    /// load for a friend assembly, so the helper is called by reflection. SIZER itself is not here (SizerDataTests reads its result
    /// back); the basis configuration waits for the program's IAppSettings (054).
    /// </summary>
    public class SizerConfiguratorTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ZipService _zipService = new ZipService();

        /// <summary>Calls a method of 068's internal SizerHelper.</summary>
        internal static T Helper<T>(string method, params object[] args)
        {
            // The type is looked up by its full name in the assembly that holds SizerConstants; if
            // the name does not match, GetType returns null and the call fails.
            var helper = typeof(SizerConstants).Assembly.GetType("Cyravex.Talnedor.Product.SizerConfigurator.Helpers.SizerHelper");
            // GetMethods returns only public methods, and Invoke with a null target needs them to
            // be static. Single throws if no method, or more than one, has this name and argument
            // count. Exceptions thrown inside the method arrive wrapped in
            // TargetInvocationException.
            return (T)helper.GetMethods().Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);
        }

        public SizerConfiguratorTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TheStoredConfigurationBecomesTheSizerProject_AndItsContentIsUnpackedBesideIt()
        {
            var source = Path.Combine(_folder, "source");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, SizerConstants.ConfigurationXml), "<xs:c xmlns:xs=\"http://siemens.com\" />");
            // Packs the XML file into the archive named by SizerConstants.BasisConfiguration
            // inside the source folder; GetEncryptedBasisSizerConfiguration then reads that folder
            // into the device property.
            _zipService.PackArchiveRecursively(new ZipProperties(Path.Combine(source, SizerConstants.BasisConfiguration), new[] { Path.Combine(source, SizerConstants.ConfigurationXml) }));
            var device = new Device { Name = "Drive 1" };
            device.SetProperty(SizerConstants.SizerConfiguration, Helper<string>("GetEncryptedBasisSizerConfiguration", source));

            // The project lies in a temp subfolder that does not exist yet, so decoding must
            // create it; the device name, space included, becomes the file name.
            var project = Path.Combine(_folder, "temp", device.Name + SizerConstants.Extension);
            Assert.True(Helper<bool>("DecodeConfigurationToSizerProject", project, device.GetProperty(SizerConstants.SizerConfiguration)));
            // The project path is passed in quotes, which keeps a path with spaces as one
            // argument.
            Assert.Equal("\"" + project + "\"", Helper<ProcessStartInfo>("GetSizerInfo", project, "sizer.exe").Arguments);
            Assert.True(Helper<bool>("UnpackConfigurationFile", project, _zipService));

            // Unpacking places the configuration XML in the project's folder, with the same
            // content as the packed file.
            Assert.Equal(File.ReadAllText(Path.Combine(source, SizerConstants.ConfigurationXml)), File.ReadAllText(Path.Combine(_folder, "temp", SizerConstants.ConfigurationXml)));
            Assert.Null(Helper<object>("DeserializeConfigurationFile", project, null));
            // The test folder itself holds no basis configuration archive, and this yields an
            // empty string rather than an exception.
            Assert.Equal(string.Empty, Helper<string>("GetEncryptedBasisSizerConfiguration", _folder));
        }

        [Fact]
        public void ASizerThatWritesMuchOutput_IsWaitedForToItsEnd()
        {
            // The shell stands in for SIZER: it runs the "project" and writes more than a pipe holds.
            var script = Path.Combine(_folder, "sizer.sh");
            File.WriteAllText(script, "head -c 300000 /dev/zero\n");
            // Runs on a worker task, so a StartSizer that hangs shows up as a failed 30-second
            // wait instead of blocking the test run; the script becomes the quoted argument of
            // /bin/sh.
            var run = Task.Run(() => Helper<bool>("StartSizer", Helper<ProcessStartInfo>("GetSizerInfo", script, "/bin/sh")));
            Assert.True(run.Wait(TimeSpan.FromSeconds(30)) && run.Result);
        }

        /// <summary>
        /// The number is read out of the text: 3.13 as written, 4,3 with the comma read as 4.3, and
        /// a text without a number gives 0.
        /// </summary>
        [Theory]
        [InlineData("3.13", 3.13)]
        [InlineData("SIZER 4,3 SP1", 4.3)]
        [InlineData("none", 0.0)]
        public void TheSizerVersionIsReadFromTheProductVersion(string productVersion, double version)
        {
            Assert.Equal(version, Helper<double>("GetSizerVersion", productVersion));
        }

        [Fact]
        public void ASizerGroupMatchesTheCountOfTheFirstSiblingProjectThatHasOne()
        {
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            var project = graph.GetProjects(graph.GetSolution()).Single();
            var device = graph.CreateDevice(project, "Drive", "SizerDriveSystem");
            // Without a SizerDevicesCount property the check fails.
            Assert.False(Helper<bool>("CheckSizerGroup", device, graph));

            device.SetProperty("SizerDevicesCount", "0");
            // With the property at 0 the check passes, and at 2 it fails again, while the device
            // is the only one in its project and solution.
            Assert.True(Helper<bool>("CheckSizerGroup", device, graph));
            device.SetProperty("SizerDevicesCount", "2");
            Assert.False(Helper<bool>("CheckSizerGroup", device, graph));
        }
    }
}
