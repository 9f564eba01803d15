/*
 * Provides two containers. A static, shared one is filled once by the static constructor and read
 * through Resolve, and each instance has a container of its own that holds the small project.
 * Every registration uses ContainerControlledLifetimeManager, so within one container each service
 * is a single object. ServiceLocator.SetAction is global: the instance constructor points it at
 * the instance's container, and every static Resolve points it back at the shared one. Code that
 * reaches services through the locator therefore sees whichever container set it last, so a test
 * that mixes static and instance calls depends on their order.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Settings;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
using Cyravex.Business.Services;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Siemens.Mall;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.Cache;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows;
using Cyravex.Windows.Clipboard;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The program's services as 054's Bootstrapper registers them, in the Unity stand-in behind the
    /// service locator, over 035's data folder (App.config). Each instance is the small project of the
    /// command and device-creation tests: the solution, the project "Line 1" and the S7-1500 "PLC_1"
    /// with a rack of two slots, a CPU in the first. The static part, shared by the export, printing
    /// and view model tests, adds 054's AppSettings with the shipped Editions/ActualEdition.xml (no
    /// edition chosen), so texts run through LocaleTextService and the editions service.
    /// Not there, as Mono can't build them: 017's SolutionGraphAppComponent, 024's AppComponent, the
    /// accessory type service and 007's DialogService (WPF types); the editions service gets no dialog
    /// service and the order export service no statistics service (it reads WPF screen metrics). The
    /// commercial service is the mall's without a mall address (no member, no prices).
    /// </summary>
    internal sealed class ProgramServices : IDisposable
    {
        /// <summary>
        /// This container is built once and shared by every test that uses the static members; it
        /// is never reset, apart from the graph cleared in NewProject.
        /// </summary>
        private static readonly UnityContainer Shared = new UnityContainer();
        private static readonly ServiceLocatorService Locator = new ServiceLocatorService(Shared);
        /// <summary>
        /// Each instance gets a unique log folder, ending in "/", which Dispose deletes.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";

        /// <summary>
        /// Runs once, before the first static or instance use of the class, so the shared
        /// registrations exist before any Resolve.
        /// </summary>
        static ProgramServices()
        {
            // The main assembly is set only if it has no value yet, so a value set earlier is
            // kept.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(ProgramServices).Assembly;
            }

            // The shared logger writes to one fixed temporary folder, which is created here and
            // never deleted.
            var logFolder = Path.Combine(Path.GetTempPath(), "Cyravex.Base.Prism.SelectionTool.Tests") + "/";
            Directory.CreateDirectory(logFolder);
            Register<ILogger, Logger>(new InjectionConstructor(null, logFolder, "1"));
            Register<IEventAggregator, EventAggregator>();
            Register<IMessenger, MessengerService>();
            Register<IChangeTrackingService, ChangeTrackingService>();
            Register<IXmlResourceService, XmlResourceService>();
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            Register<IAppSettings, AppSettings>();
            Register<IAppSettingsBase, AppSettings>();
            Register<IAppSettingsExtension, AppSettings>();
            Register<ICacheAppComponent, CacheAppComponent>();
            Register<ISessionCacheAppComponent, SessionCacheAppComponent>();
            Register<ILocaleAppComponent, LocaleAppComponent>();
            Register<IInsertStrategy, SolutionGraphInsertStrategy>();
            Register<ISolutionGraph, SolutionGraph>();
            Register<ILocaleTextService, LocaleTextService>();
            Register<ITextAppComponent, TextAppComponent>();
            Register<ITextProvider<string>, TextAppComponent>();
            Register<INonPersistentProductService, NonPersistentProductService>();
            Register<IXmlService, XmlService>();
            Register<ICsvResourceService, CsvResourceService>();
            Register<IDeviceMigrationService, MigrationXmlService>();
            Register<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>();
            // The locator must point at the shared container before the Resolve calls below build
            // services that may look things up through it.
            ServiceLocator.SetAction(() => Locator);

            var logger = Resolve<ILogger>();
            // Services whose constructors get explicit arguments are built from singletons already
            // resolved, so they must be registered after those services.
            Register<IEditionsService, EditionsService>(new InjectionConstructor(Resolve<IAppSettings>(), null, null, logger, Resolve<ILocaleAppComponent>()));
            // One InjectionConstructor is used by both database registrations, so both interfaces
            // build XmlDatabaseService from the same arguments.
            var database = new InjectionConstructor(Resolve<ILocaleAppComponent>(), Resolve<IXmlResourceService>(), logger, null);
            Register<IProductDatabaseService, XmlDatabaseService>(database);
            Register<IApplicationDatabaseService, XmlDatabaseService>(database);
            Register<IGroupService, XmlGroupService>();
            // The arguments must follow XmlProductService's constructor order; null fills the
            // fourth parameter.
            var products = new InjectionConstructor(Resolve<IProductDatabaseService>(), Resolve<IGroupService>(), Resolve<IXmlService>(), null, Resolve<INonPersistentProductService>(),
                Resolve<ICsvResourceService>(), Resolve<IDeviceMigrationService>(), Resolve<IStandardTo25MmMigrationService>(), logger);
            Register<IProductService, XmlProductService>(products);
            Register<IBaseProductService, XmlProductService>(products);
            Register<IProductApplicationService, ProductApplicationService>();
            Register<ISmartFilterService, SmartFilterService>();
            Register<ICsvService, CsvService>();
            Register<IOrderItemsService, OrderItemsService>();
            // The commercial service gets "en" and null for its other arguments.
            Register<ICommercialService, CommercialMallService>(new InjectionConstructor(null, null, null, "en", null));
            Register<IOrderExportService, OrderExportService>(new InjectionConstructor(Resolve<ICommercialService>(), Resolve<IOrderItemsService>(), logger, Resolve<ICsvService>(), null));
            Register<IDeviceFactoryService, DeviceFactoryService>();
            Register<INetworkDevicePlacementService, NetworkDevicePlacementService>();
            Register<IStateMachineClientApplication, StateMachineClientApplication>();
            Register<IStateMachineClientBusiness, StateMachineClientBusiness>();
            Register<IViolationReceiver, RuleConstraintViolationAppComponent>();
        }

        /// <summary>
        /// Points the locator back at the shared container before each resolve, because an instance
        /// constructor may have pointed it at its own container.
        /// </summary>
        public static T Resolve<T>()
        {
            ServiceLocator.SetAction(() => Locator);
            return Shared.Resolve<T>();
        }

        /// <summary>
        /// A new solution in the program's graph with the project "P1".
        /// </summary>
        public static Project NewProject()
        {
            // Clearing the shared graph discards whatever an earlier test left in it before the
            // new solution and project are added.
            var graph = Resolve<ISolutionGraph>();
            graph.Clear();
            var solution = SolutionFactory.CreateSolution("Solution");
            graph.Add(solution);
            var project = SolutionFactory.CreateProject("P1");
            graph.Add(solution, project);
            return project;
        }

        /// <summary>
        /// An S7-300 station of the project as its device factory builds it: the mounting rail with the
        /// slots the catalogue gives it (2 and 4), the CPU 314 in slot 2 and the given module in slot 4.
        /// </summary>
        public static Device S7300Station(Project project, string name, string module = null)
        {
            var graph = Resolve<ISolutionGraph>();
            // The device is created with the type "S7_300" in the given project.
            var station = graph.CreateDevice(project, name, "S7_300");
            station.IsOrder = true;
            var rack = S7300Helper.CreateRacks(graph, station).Single();
            S7300Helper.CreateSlots(Resolve<IProductService>(), graph, rack);
            // The slots are sorted by position: the first takes the CPU and the second the
            // optional module, so the catalogue must give at least two slots.
            var slots = graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            graph.CreateModule(slots[0], "6ES7314-1AG14-0AB0");
            if (module != null)
            {
                graph.CreateModule(slots[1], module);
            }
            return station;
        }

        public ProgramServices()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(ProgramServices).Assembly;
            }
            // The folder must exist before the logger registered below writes to it.
            Directory.CreateDirectory(_logFolder);
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IServiceLocator, ServiceLocatorService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            Container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
            // The clipboard and the insert strategy are singletons of this container, so copy and
            // paste in a test share them.
            Container.RegisterType<IClipboard, ClipboardService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IInsertStrategy, SolutionGraphInsertStrategy>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IUndoRedoService, UndoRedoService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ICommandService, CommandService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IXmlResourceService, XmlResourceService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(new ContainerControlledLifetimeManager());
            Container.RegisterType<INonPersistentProductService, NonPersistentProductService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IXmlService, XmlService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ICsvResourceService, CsvResourceService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDeviceMigrationService, MigrationXmlService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IGroupService, XmlGroupService>(new ContainerControlledLifetimeManager());
            // From here on, code that uses the locator reaches this instance's container, until a
            // static Resolve points it back at the shared one.
            ServiceLocator.SetAction(() => Container.Resolve<IServiceLocator>());

            // The project is built through Graph, which resolves this container's SolutionGraph
            // singleton; Plc, Cpu and EmptySlot all point into that one graph.
            Project = Graph.CreateProject(Graph.CreateSolution("Solution"), "Line 1");
            Plc = Graph.CreateDevice(Project, "PLC_1", "S7_1500");
            var rack = Graph.CreateRack(Plc, "6ES7590-1AB60-0AA0");
            Graph.AddSlot(rack, SolutionFactory.CreateSlot("1", 1), SolutionFactory.CreateSlot("2", 2));
            // The CPU goes into slot "1", and slot "2" stays empty for the paste and placement
            // tests.
            Cpu = Graph.CreateModule(Graph.GetSlots(rack).Single(slot => slot.Name == "1"), "6ES7511-1AK02-0AB0");
            EmptySlot = Graph.GetSlots(rack).Single(slot => slot.Name == "2");
            Business.Process();
        }

        /// <summary>
        /// The initializer runs before the constructor body, so Container already exists when the
        /// constructor registers services.
        /// </summary>
        public UnityContainer Container { get; } = new UnityContainer();

        /// <summary>
        /// These resolve on every access, but because the registrations are singletons they always
        /// return the same object.
        /// </summary>
        public ISolutionGraph Graph => Container.Resolve<ISolutionGraph>();

        public IStateMachineClientBusiness Business => Container.Resolve<IStateMachineClientBusiness>();

        public ICommandService Commands => Container.Resolve<ICommandService>();

        public Project Project { get; }

        public Device Plc { get; }

        public Module Cpu { get; }

        public Slot EmptySlot { get; }

        /// <summary>
        /// 035's product service over the data folder (App.config: DataFolderPath), registered as the
        /// Bootstrapper registers it but given no editions service, so no edition is active.
        /// </summary>
        public IProductService Products
        {
            get
            {
                // The product service and its database are registered on first access only; on
                // later calls the registration already exists, so the same singleton is returned.
                if (!Container.Registrations.Any(registration => registration.RegisteredType == typeof(IProductService)))
                {
                    Container.RegisterType<IProductDatabaseService, XmlDatabaseService>(new ContainerControlledLifetimeManager(),
                        new InjectionConstructor(Container.Resolve<ILocaleAppComponent>(), Container.Resolve<IXmlResourceService>(), Container.Resolve<ILogger>(), null));
                    Container.RegisterType<IProductService, XmlProductService>(new ContainerControlledLifetimeManager(),
                        new InjectionConstructor(Container.Resolve<IProductDatabaseService>(), Container.Resolve<IGroupService>(), Container.Resolve<IXmlService>(), null,
                            Container.Resolve<INonPersistentProductService>(), Container.Resolve<ICsvResourceService>(), Container.Resolve<IDeviceMigrationService>(),
                            Container.Resolve<IStandardTo25MmMigrationService>(), Container.Resolve<ILogger>()));
                }
                return Container.Resolve<IProductService>();
            }
        }

        /// <summary>
        /// The logger is disposed first so that it lets go of its files before the log folder is
        /// deleted.
        /// </summary>
        public void Dispose()
        {
            ((Logger)Container.Resolve<ILogger>()).Dispose();
            Directory.Delete(_logFolder, true);
        }

        private static void Register<TFrom, TTo>(params InjectionMember[] members) where TTo : TFrom
        {
            // Every shared registration is a singleton, so each Resolve<T> returns the same object
            // for the whole test run.
            Shared.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager(), members);
        }
    }
}
