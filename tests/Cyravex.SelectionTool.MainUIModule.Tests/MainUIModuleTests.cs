using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Prism.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Reflection;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.MainUIModule.Tests
{
    public class MainUIModuleTests
    {
        public MainUIModuleTests()
        {
            // Under the test runner there is no entry assembly; the program's own stands for it.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(AppSettings).Assembly;
            }
        }

        /// <summary>
        /// The bootstrapper's constructor takes WPF start arguments, which Mono cannot load, so
        /// its container setup is run on an instance built without it, as App's Run(true) does.
        /// </summary>
        private static IUnityContainer ConfigureContainer()
        {
            var bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
            var container = new UnityContainer();
            typeof(UnityBootstrapper).GetProperty("Container", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, container);
            typeof(UnityBootstrapper).GetField("_useDefaultConfiguration", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, true);
            typeof(Bootstrapper).GetField("_startArguments", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bootstrapper, new string[0]);
            typeof(Bootstrapper).GetMethod("ConfigureContainer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bootstrapper, null);
            // ConfigureServiceLocator points the Cyravex locator at the container, then resolves the
            // device event handler, whose views Mono cannot load.
            Cyravex.ServiceLocation.ServiceLocator.SetAction(() => container.Resolve<Cyravex.ServiceLocation.IServiceLocator>());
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
            Assert.IsType<AppSettings>(container.Resolve<Cyravex.Base.Settings.IAppSettingsExtension>());
        }

        [Fact]
        public void AppSettingsAreSavedInTheUsersSettingsFileAndImportedBack()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var settings = new AppSettings();
            var location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            settings.DefaultSaveLocation = location;

            // The settings file lies in the user's folder (on Linux under ~/.local/share).
            var userFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Assert.Contains(Directory.GetFiles(userFolder, "user.config", SearchOption.AllDirectories), file => File.ReadAllText(file).Contains(location));

            var exported = settings.ExportSettings();
            settings.DefaultSaveLocation = "other";
            settings.ImportSettings(exported);
            Assert.Equal(location, settings.DefaultSaveLocation);
        }
    }
}
