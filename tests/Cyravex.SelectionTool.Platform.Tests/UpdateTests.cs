using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Settings;
using Cyravex.Base.Text;
using Cyravex.Base.Web;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.IO.Zip;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Siemens.Mall;
using Cyravex.SelectionTool.Platform.Siemens.Statistics;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.SelectionTool.Platform.Siemens.Update.Providers;
using Cyravex.SelectionTool.Platform.Siemens.Update.ValueObjects;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.Cache;
using Cyravex.Text;
using Cyravex.Windows.Extensions.ComponentOne.Zip;
using Microsoft.Practices.Unity;
using WebStandIn;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// The update check against the web stand-in (App.config: ConnectionCode, ServerTestUrl), through the TST cloud's
    /// update provider, which the update service takes as the stand-in names that update system, with the services
    /// of 054's Bootstrapper; no edition is chosen (Editions/ActualEdition.xml). The update service itself needs the
    /// statistics service, whose constructor reads WPF screen metrics, which Mono can't load; the providers only use
    /// it when starting the updater, so it is given unconstructed.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public UpdateTests()
        {
            // The settings schedule their recent file checks on the program's UI context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var container = Catalogue.Container;
            container.RegisterType<ISessionCacheAppComponent, SessionCacheAppComponent>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICacheAppComponent, CacheAppComponent>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICommercialService, CommercialMallService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, null, null, "en", null));
            container.RegisterType<IConnectionService, ConnectionService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAppSettings, AppSettings>(new ContainerControlledLifetimeManager());
            container.RegisterType<IAppSettingsBase, AppSettings>(new ContainerControlledLifetimeManager());
            container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILocaleTextService, LocaleTextService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ITextProvider<string>, TextAppComponent>(new ContainerControlledLifetimeManager());
            container.RegisterType<IZipService, ZipService>(new ContainerControlledLifetimeManager());
            // The statistics service reads WPF's screen size when it is built: the one the container hands out is never built.
            var statistics = new ContainerControlledLifetimeManager();
            statistics.SetValue(FormatterServices.GetUninitializedObject(typeof(StatisticsService)));
            container.RegisterType<IStatisticsService, StatisticsService>(statistics);
        }

        private static string ProgramVersion => AssemblyHelper.GetEntryAssembly().GetAssemblyVersion();

        public void Dispose()
        {
            if (Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }
        }

        /// <summary>
        /// A stand-in whose newest release has the given version.
        /// </summary>
        private WebStandInServer StandIn(string version)
        {
            Directory.CreateDirectory(_dataFolder);
            System.IO.File.WriteAllText(Path.Combine(_dataFolder, "version.txt"), version);
            return new WebStandInServer(dataFolder: _dataFolder);
        }

        [Fact]
        public void ANewerReleaseIsOffered_TheProgramsOwnVersionIsNot()
        {
            using (StandIn("99.0.0.0"))
            {
                var update = new TstCloudUpdateSystemProvider().Check(args => { });

                Assert.Equal(new[] { ProgramVersion, "99.0.0.0", "release-99.0.0.0" }, new[] { update.Version, update.NewVersion, update.ReleaseToken });
            }
            using (StandIn(ProgramVersion))
            {
                Assert.Null(new TstCloudUpdateSystemProvider().Check(args => { }));
            }
        }

        /// <summary>
        /// The SpiceCad provider's local update data (data/UpdateDatas.xml, read beside the program) name the
        /// stand-in's version file and the updates folder.
        /// </summary>
        [Fact]
        public void TheLocalUpdateDataNameTheStandInsVersionFile()
        {
            var local = UpdateHelper.ReadXmlFileData<LocalUpdateData>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "UpdateDatas.xml"));

            Assert.Equal(new[] { WebStandInServer.DefaultPrefix + "updates/SelectionToolVersion.xml", "Updates" }, new[] { local.XmlFileName, local.UpdateFolder });
        }
    }
}
