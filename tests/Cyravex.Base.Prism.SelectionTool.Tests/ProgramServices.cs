using System;
using System.IO;
using System.Linq;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Business.SelectionTool.Specific.Controller.S7300;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Siemens.Mall;
using Cyravex.SelectionTool.Program.Cache;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.TstCloud.Base.ApplicationSettings;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The program's services as 054's Bootstrapper registers them, over 035's data folder (App.config),
    /// behind the service locator. The settings are the TST cloud web's (071), as the desktop program's
    /// (054) are not built yet; the commercial service is the mall's without a mall address (no member,
    /// no prices). The product and database services get no editions service (every filter mode that
    /// asks for everything passes without one), the order export service no statistics service (it
    /// reads WPF screen metrics), the editions service no dialog service (WPF windows) and no text provider.
    /// </summary>
    internal static class ProgramServices
    {
        public static readonly UnityContainer Container = new UnityContainer();
        private static readonly ServiceLocatorService Locator = new ServiceLocatorService(Container);

        static ProgramServices()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(ProgramServices).Assembly;
            }

            var logFolder = Path.Combine(Path.GetTempPath(), "Cyravex.Base.Prism.SelectionTool.Tests") + "/";
            Directory.CreateDirectory(logFolder);
            Register<ILogger, Logger>(new InjectionConstructor(null, logFolder, "1"));
            Register<IEventAggregator, EventAggregator>();
            Register<IMessenger, MessengerService>();
            Register<IChangeTrackingService, ChangeTrackingService>();
            Register<IXmlResourceService, XmlResourceService>();
            Register<IAppSettings, AppSettings>();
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
            ServiceLocator.SetAction(() => Locator);

            var logger = Resolve<ILogger>();
            Register<IEditionsService, EditionsService>(new InjectionConstructor(Resolve<IAppSettings>(), null, null, logger, Resolve<ILocaleAppComponent>()));
            var database = new InjectionConstructor(Resolve<ILocaleAppComponent>(), Resolve<IXmlResourceService>(), logger, null);
            Register<IProductDatabaseService, XmlDatabaseService>(database);
            Register<IApplicationDatabaseService, XmlDatabaseService>(database);
            Register<IGroupService, XmlGroupService>();
            var products = new InjectionConstructor(Resolve<IProductDatabaseService>(), Resolve<IGroupService>(), Resolve<IXmlService>(), null, Resolve<INonPersistentProductService>(),
                Resolve<ICsvResourceService>(), Resolve<IDeviceMigrationService>(), Resolve<IStandardTo25MmMigrationService>(), logger);
            Register<IProductService, XmlProductService>(products);
            Register<IBaseProductService, XmlProductService>(products);
            Register<IProductApplicationService, ProductApplicationService>();
            Register<ISmartFilterService, SmartFilterService>();
            Register<ICsvService, CsvService>();
            Register<IOrderItemsService, OrderItemsService>();
            Register<ICommercialService, CommercialMallService>(new InjectionConstructor(null, null, null, "en", null));
            Register<IOrderExportService, OrderExportService>(new InjectionConstructor(Resolve<ICommercialService>(), Resolve<IOrderItemsService>(), logger, Resolve<ICsvService>(), null));
            Register<IDeviceFactoryService, DeviceFactoryService>();
            Register<INetworkDevicePlacementService, NetworkDevicePlacementService>();
            Register<IStateMachineClientApplication, StateMachineClientApplication>();
            Register<IStateMachineClientBusiness, StateMachineClientBusiness>();
            Register<IViolationReceiver, RuleConstraintViolationAppComponent>();
        }

        public static T Resolve<T>()
        {
            ServiceLocator.SetAction(() => Locator);
            return Container.Resolve<T>();
        }

        /// <summary>
        /// A new solution in the program's graph with the project "P1".
        /// </summary>
        public static Project NewProject()
        {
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
            var station = graph.CreateDevice(project, name, "S7_300");
            station.IsOrder = true;
            var rack = S7300Helper.CreateRacks(graph, station).Single();
            S7300Helper.CreateSlots(Resolve<IProductService>(), graph, rack);
            var slots = graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ToList();
            graph.CreateModule(slots[0], "6ES7314-1AG14-0AB0");
            if (module != null)
            {
                graph.CreateModule(slots[1], module);
            }
            return station;
        }

        private static void Register<TFrom, TTo>(params InjectionMember[] members) where TTo : TFrom
        {
            Container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager(), members);
        }
    }
}
