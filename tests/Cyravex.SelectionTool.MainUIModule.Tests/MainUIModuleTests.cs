using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Prism.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Printing;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.MainUIModule.Tests
{
    public class MainUIModuleTests
    {
        /// <summary>
        /// The bootstrapper's constructor takes WPF start arguments, which Mono cannot load, so
        /// its container setup is run on an instance built without it, as UnityBootstrapper.Run does.
        /// </summary>
        private static IUnityContainer ConfigureContainer()
        {
            var bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
            var container = new UnityContainer();
            typeof(UnityBootstrapper).GetProperty("Container", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, container);
            typeof(Bootstrapper).GetField("_startArguments", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, new string[0]);
            typeof(Bootstrapper).GetMethod("ConfigureContainer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bootstrapper, null);
            return container;
        }

        [Fact]
        public void ContainerResolvesTheServicesTheProgramRegisters()
        {
            var container = ConfigureContainer();

            var changeTracking = container.Resolve<IChangeSetChangeTrackingService>();
            Assert.IsType<ChangeSetChangeTrackingService>(changeTracking);
            Assert.IsType<ChangeSetGraph>(container.Resolve<IChangeSetGraph>());
            Assert.Same(container.Resolve<IChangeSetChangeTrackingService>(), changeTracking);
            Assert.IsType<StatusService>(container.Resolve<IStatusService>());
            Assert.IsType<PrintingService>(container.Resolve<IPrintingService>());
            Assert.IsType<AppSettings>(container.Resolve<Base.Settings.IAppSettingsExtension>());
        }

        [Fact]
        public void AppSettingsAreSavedInTheUsersSettingsFileAndImportedBack()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var settings = new AppSettings();
            var location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            settings.DefaultSaveLocation = location;

            var userFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            Assert.Contains(location, File.ReadAllText(userFile));

            var exported = settings.ExportSettings();
            settings.DefaultSaveLocation = "other";
            settings.ImportSettings(exported);
            Assert.Equal(location, settings.DefaultSaveLocation);
        }
    }
}
