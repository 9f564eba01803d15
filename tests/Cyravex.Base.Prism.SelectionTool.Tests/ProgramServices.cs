using System;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.Windows;
using Cyravex.Windows.Clipboard;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The services of 054's Bootstrapper that the commands reach, registered as it registers them in
    /// the Unity stand-in behind the service locator, over a small project: the solution, the project
    /// "Line 1" and the S7-1500 "PLC_1" with a rack of two slots, a CPU in the first. Not there, as
    /// Mono can't build them: 017's SolutionGraphAppComponent (it opens the transaction of every
    /// business command and is the validation's context), 024's AppComponent (the file commands'
    /// context), the accessory type service (asked for by the device factory service) and the
    /// editions service (behind the texts); each holds 007's DialogService, whose fields are WPF
    /// types. The app component and the editions service also wait for 054's AppSettings.
    /// </summary>
    internal sealed class ProgramServices : IDisposable
    {
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";

        public ProgramServices()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(ProgramServices).Assembly;
            }
            Directory.CreateDirectory(_logFolder);
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IServiceLocator, ServiceLocatorService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, _logFolder, "1"));
            Container.RegisterType<IMessenger, MessengerService>(new ContainerControlledLifetimeManager());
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
            ServiceLocator.SetAction(() => Container.Resolve<IServiceLocator>());

            Project = Graph.CreateProject(Graph.CreateSolution("Solution"), "Line 1");
            Plc = Graph.CreateDevice(Project, "PLC_1", "S7_1500");
            var rack = Graph.CreateRack(Plc, "6ES7590-1AB60-0AA0");
            Graph.AddSlot(rack, SolutionFactory.CreateSlot("1", 1), SolutionFactory.CreateSlot("2", 2));
            Cpu = Graph.CreateModule(Graph.GetSlots(rack).Single(slot => slot.Name == "1"), "6ES7511-1AK02-0AB0");
            EmptySlot = Graph.GetSlots(rack).Single(slot => slot.Name == "2");
            Business.Process();
        }

        public UnityContainer Container { get; } = new UnityContainer();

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

        public void Dispose()
        {
            ((Logger)Container.Resolve<ILogger>()).Dispose();
            Directory.Delete(_logFolder, true);
        }
    }
}
