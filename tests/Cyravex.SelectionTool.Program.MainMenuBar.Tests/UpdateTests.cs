/*
 * Checks the program's update service end to end while a WebStandInServer runs for the whole test.
 * CheckUpdateAsync reports the new version, DownloadUpdateAsync then fills the Updates folder next
 * to the entry assembly, and a ToolBarViewModel created beforehand reports the update as
 * available. The written TstUpdaterInfos JSON and version.txt are read back. The finally block
 * deletes the downloaded files whatever the outcome, and the server is disposed last.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects;
using Cyravex.SelectionTool.Program.MainMenuBar.ViewModel;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using WebStandIn;
using Xunit;

namespace Cyravex.SelectionTool.Program.MainMenuBar.Tests
{
    /// <summary>
    /// The update as the start runs it (054's Bootstrapper.StartUpdate: check, then download), through the
    /// program's update service against the web stand-in, whose newest release is 99.0.0.0.
    /// </summary>
    public class UpdateTests
    {
        [Fact]
        public void ANewerVersionIsDownloaded_TheUpdateButtonShowsAndTheUpdaterInformationIsWritten()
        {
            using (new WebStandInServer())
            {
                var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
                ProgramContainer.RegisterStatisticsBeforeWpf(container);
                // Created before the download, so IsUpdateAvailable has to change in response to
                // it rather than be read when the view model is built.
                var toolBar = new ToolBarViewModel();
                var update = container.Resolve<IUpdateService>();

                try
                {
                    // Result and Wait block the test thread, so the check completes before the
                    // download starts.
                    Assert.Equal("99.0.0.0", update.CheckUpdateAsync().Result.NewVersion);
                    update.DownloadUpdateAsync().Wait();

                    Assert.True(toolBar.IsUpdateAvailable);
                    var updates = Path.Combine(AssemblyHelper.GetEntryAssemblyFolder(), "Updates");
                    TstUpdaterInfos infos;
                    using (var file = File.OpenRead(Path.Combine(updates, "TstUpdaterInfos")))
                    {
                        // The file is read as JSON into TstUpdaterInfos, whose update system,
                        // version and updater path are compared below.
                        infos = (TstUpdaterInfos)new DataContractJsonSerializer(typeof(TstUpdaterInfos)).ReadObject(file);
                    }
                    Assert.Equal(new[] { "TSTCLOUD", "99.0.0.0", Path.Combine(updates, "TstUpdater.exe") }, new[] { infos.UpdateSystem, infos.NewVersion, infos.UpdaterExePath });
                    Assert.Equal("99.0.0.0", File.ReadAllText(Path.Combine(updates, "version.txt")));
                }
                finally
                {
                    update.DeleteDownloadedFiles();
                }
            }
        }
    }
}
