using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Base.Prism.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.IO;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.File;
using Cyravex.SelectionTool.Platform.Siemens.Update;
using Cyravex.Tests.Shared;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using WebStandIn;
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
        private static IUnityContainer ConfigureContainer(out Bootstrapper bootstrapper)
        {
            bootstrapper = (Bootstrapper)FormatterServices.GetUninitializedObject(typeof(Bootstrapper));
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
            var container = ConfigureContainer(out _);

            var changeTracking = container.Resolve<IChangeSetChangeTrackingService>();
            Assert.IsType<ChangeSetChangeTrackingService>(changeTracking);
            Assert.IsType<ChangeSetGraph>(container.Resolve<IChangeSetGraph>());
            Assert.Same(container.Resolve<IChangeSetChangeTrackingService>(), changeTracking);
            Assert.IsType<StatusService>(container.Resolve<IStatusService>());
            Assert.IsType<Cyravex.TstCloud.Base.Printing.PrintingService>(container.Resolve<IPrintingService>());
            Assert.IsType<AppSettings>(container.Resolve<Cyravex.Base.Settings.IAppSettingsExtension>());
        }

        /// <summary>
        /// Run's steps up to the shell: the module catalog, the Prism locator over the container and each
        /// module resolved and initialized as InitializeModules does; then a new project in the registered
        /// solution graph (the app components that handle "new" need the product service, whose
        /// editions service takes the WPF dialog service).
        /// </summary>
        [Fact]
        public void BootstrapperInitializesTheModulesAndANewProjectIsCreated()
        {
            var container = ConfigureContainer(out var bootstrapper);
            var catalog = typeof(UnityBootstrapper).GetProperty("ModuleCatalog", BindingFlags.Instance | BindingFlags.NonPublic);
            catalog.SetValue(bootstrapper, new ModuleCatalog());
            typeof(Bootstrapper).GetMethod("ConfigureModuleCatalog", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bootstrapper, null);
            // The stand-in's own ConfigureServiceLocator, called past the override (see ConfigureContainer).
            var baseLocator = new DynamicMethod("ConfigureServiceLocator", null, new[] { typeof(UnityBootstrapper) }, typeof(UnityBootstrapper), true);
            var il = baseLocator.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(UnityBootstrapper).GetMethod("ConfigureServiceLocator", BindingFlags.Instance | BindingFlags.NonPublic));
            il.Emit(OpCodes.Ret);
            baseLocator.Invoke(null, new object[] { bootstrapper });

            var modules = ((ModuleCatalog)catalog.GetValue(bootstrapper)).Modules.ToList();
            var initialized = new List<string>();
            foreach (var module in modules)
            {
                try
                {
                    ((IModule)container.Resolve(Type.GetType(module.ModuleType, true))).Initialize();
                    initialized.Add(module.ModuleName);
                }
                catch (Exception e)
                {
                    // The others reach DialogService or PopupService, whose members carry WPF types.
                    while (e.InnerException != null) e = e.InnerException;
                    Assert.Contains("PresentationFramework", e.Message);
                }
            }
            Assert.Equal(57, modules.Count);
            Assert.Equal(new[] { "SitopConfiguratorModule", "SiriusOverviewModule", "RuntimeOptionsModule" }, initialized);

            var graph = container.Resolve<Cyravex.Business.SelectionTool.Model.ISolutionGraph>();
            var project = graph.CreateProject(graph.CreateSolution("S"), "P");
            Assert.Same(project, Cyravex.Business.SelectionTool.Model.SolutionHelper.GetDefaultProject(graph));
        }

        /// <summary>
        /// The start resolves the update service, whose constructor waits for the web stand-in's answer; the answer
        /// builds the TST cloud's update provider on another thread, which resolves its services through the service
        /// locator while the container still builds the update service.
        /// </summary>
        [Fact]
        public void TheUpdateServiceIsResolvedWhileItsProviderResolvesThroughTheServiceLocator()
        {
            using (new WebStandInServer())
            {
                var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
                ProgramContainer.RegisterStatisticsBeforeWpf(container);

                var resolve = Task.Run(() => container.Resolve<IUpdateService>());
                Assert.True(resolve.Wait(TimeSpan.FromSeconds(30)), "The update service is never built.");
                // The TST cloud's provider answers with the stand-in's history (the default provider with none).
                Assert.NotNull(resolve.Result.GetHistory("SelectionTool").Result);
            }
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

        /// <summary>
        /// AppComponent.FileSave's .tia branch (its question and dialogs are WPF): the file written, then its path's
        /// file info added to the settings' recent projects, where 051's Local tab looks for platform Local.
        /// </summary>
        [Fact]
        public void ASavedTiaFileIsARecentLocalProject()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var graph = container.Resolve<Cyravex.Business.SelectionTool.Model.ISolutionGraph>();
            graph.CreateProject(graph.CreateSolution("S"), "P");
            var file = Path.Combine(Path.GetDirectoryName(typeof(AppSettings).Assembly.Location), "Saved.tia");
            new TiaFileSerializer { SolutionGraph = graph }.Serialize(file);

            var settings = container.Resolve<Cyravex.Base.SelectionTool.Settings.IAppSettings>();
            settings.AddRecentProject(PathHelper.GetPathFileInfo(file));
            Assert.Contains(settings.RecentProjects, project => project.Path == file && project.Platform == FilePlatforms.Local);
            File.Delete(file);
        }
    }
}
