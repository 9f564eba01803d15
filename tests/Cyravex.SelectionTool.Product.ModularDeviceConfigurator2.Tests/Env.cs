/*
 * Builds one static Unity container for the test assembly on first use of Env and places a service
 * locator over it. Registration runs in layers: basic services first, then the locator, then data,
 * product and configuration services. Their InjectionConstructors resolve arguments at
 * registration time, so each must come after the services it passes in, and null stands for each
 * service not built here. The settings come after a synchronization context is installed, and the
 * editions service comes last because it takes the settings. Graph and Products resolve the shared
 * singletons on every access, and CreateS71500 resets that one graph for each device it builds.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cyravex.Base.AppComponents.Rules;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.ChangeTracking;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Settings;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Platform;
using Cyravex.Business.SelectionTool.Specific.Controller.S71500;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Reflection;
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
using Cyravex.Text;
using Cyravex.SelectionTool.Program.State.App;
using Cyravex.SelectionTool.Program.State.Business;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Windows.Clipboard;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Tests
{
    /// <summary>
    /// The program's services registered as 054's Bootstrapper registers them, behind the service
    /// locator, over 035's data folder (App.config). Left out, as their types can't load under Mono
    /// or are not in the solution yet: the dialog service (WPF windows), the statistics service
    /// (WPF screen size) and with them the solution graph app component, so no business command
    /// runs here. The settings are 054's AppSettings, the editions service is built without the dialog service.
    /// </summary>
    internal static class Env
    {
        public static readonly UnityContainer Container = new UnityContainer();

        static Env()
        {
            // Sets the main assembly only when none is set yet.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            var c = Container;
            // A factory is used because each registration needs its own lifetime manager instance,
            // and each one makes its type a container-wide singleton.
            var single = (Func<LifetimeManager>)(() => new ContainerControlledLifetimeManager());
            // The logger's arguments are null, an "mdc-log" path in the temp folder, and "1".
            c.RegisterType<ILogger, Logger>(single(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "mdc-log"), "1"));
            c.RegisterType<IEventAggregator, EventAggregator>(single());
            c.RegisterType<IMessenger, MessengerService>(single());
            c.RegisterType<IChangeTrackingService, ChangeTrackingService>(single());
            c.RegisterType<ISolutionGraph, SolutionGraph>(single());
            c.RegisterType<IXmlResourceService, XmlResourceService>(single());
            c.RegisterType<ILocaleAppComponent, LocaleAppComponent>(single());
            c.RegisterType<ILocaleTextService, LocaleTextService>(single());
            c.RegisterType<ITextAppComponent, TextAppComponent>(single());
            c.RegisterType<ITextProvider<string>, TextAppComponent>(single());
            // Both state machine clients are singletons, so every test that resolves them shares
            // one state.
            c.RegisterType<IStateMachineClientApplication, StateMachineClientApplication>(single());
            c.RegisterType<IStateMachineClientBusiness, StateMachineClientBusiness>(single());
            // The locator wraps the container directly rather than being a registration, and the
            // action below always returns this same instance.
            var locator = new ServiceLocatorService(c);
            ServiceLocator.SetAction(() => locator);

            // Resolved once and passed into every explicit constructor below, so they all share
            // one logger.
            var logger = c.Resolve<ILogger>();
            // Locale and resources are resolved at this point, so their registrations above must
            // come first; the last argument is null.
            c.RegisterType<IProductDatabaseService, XmlDatabaseService>(single(), new InjectionConstructor(c.Resolve<ILocaleAppComponent>(), c.Resolve<IXmlResourceService>(), logger, null));
            // A second registration with the same arguments, made for the application database
            // interface.
            c.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(single(), new InjectionConstructor(c.Resolve<ILocaleAppComponent>(), c.Resolve<IXmlResourceService>(), logger, null));
            c.RegisterType<INonPersistentProductService, NonPersistentProductService>(single());
            c.RegisterType<IGroupService, XmlGroupService>(single());
            c.RegisterType<IXmlService, XmlService>(single());
            c.RegisterType<ICsvResourceService, CsvResourceService>(single());
            c.RegisterType<IDeviceMigrationService, MigrationXmlService>(single());
            c.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(single());
            // Every argument except the fourth, which is null, is resolved at this point. That is
            // why this line follows the database, group, XML, non-persistent, CSV and migration
            // registrations.
            c.RegisterType<IProductService, XmlProductService>(single(), new InjectionConstructor(c.Resolve<IProductDatabaseService>(), c.Resolve<IGroupService>(), c.Resolve<IXmlService>(), null,
                c.Resolve<INonPersistentProductService>(), c.Resolve<ICsvResourceService>(), c.Resolve<IDeviceMigrationService>(), c.Resolve<IStandardTo25MmMigrationService>(), logger));
            // Registered without arguments, so Unity builds this mapping itself when it is first
            // resolved.
            c.RegisterType<IBaseProductService, XmlProductService>(single());
            c.RegisterType<IProductApplicationService, ProductApplicationService>(single());
            // Resolves the product service and the other listed services at this point, so it must
            // follow their registrations; the last three arguments are null.
            c.RegisterType<IConfigurationWizardService, ConfigurationWizardService>(single(), new InjectionConstructor(c.Resolve<IChangeTrackingService>(), c.Resolve<IProductService>(),
                c.Resolve<ILocaleTextService>(), c.Resolve<ILocaleAppComponent>(), logger, c.Resolve<ISolutionGraph>(), c.Resolve<IMessenger>(), c.Resolve<IXmlResourceService>(), null, null, null));
            c.RegisterType<IAccessoryTypeService, AccessoryTypeService>(single());
            c.RegisterType<IUserSelectionService, UserSelectionService>(single());
            c.RegisterType<IDeviceFactoryService, DeviceFactoryService>(single());
            c.RegisterType<IViolationReceiver, RuleConstraintViolationAppComponent>(single());
            c.RegisterType<IRuleViolationsInformationService, RuleViolationsInformationService>(single());
            c.RegisterType<IMlfbSearchService, MlfbSearchService>(single());
            c.RegisterType<IClipboard, ClipboardService>(single());
            c.RegisterType<ICacheAppComponent, CacheAppComponent>(single());
            // Started without mall arguments, as the Bootstrapper builds it then: not connected.
            c.RegisterType<ICommercialService, CommercialMallService>(single(), new InjectionConstructor(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
            // The settings schedule their saving on the UI thread's context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // The same AppSettings type stands behind all three settings interfaces.
            c.RegisterType<IAppSettings, AppSettings>(single());
            c.RegisterType<IAppSettingsBase, AppSettings>(single());
            c.RegisterType<IAppSettingsExtension, AppSettings>(single());
            // Resolves the settings at this point, so it must follow their registrations; the
            // third argument is null.
            c.RegisterType<IEditionsService, EditionsService>(single(), new InjectionConstructor(
                c.Resolve<IAppSettings>(), c.Resolve<ITextProvider<string>>(), null, logger, c.Resolve<ILocaleAppComponent>()));
        }

        /// <summary>
        /// Resolved on every access; because the registration is a singleton, each call returns the
        /// same graph.
        /// </summary>
        public static ISolutionGraph Graph => Container.Resolve<ISolutionGraph>();

        public static IProductService Products => Container.Resolve<IProductService>();

        /// <summary>
        /// A new project with one S7-1500 built as its device factory builds it: the mounting rail with
        /// its slots (0 power module, 1 power supply, 2 CPU, 3 and on modules), the CPU in slot 2.
        /// </summary>
        public static Device CreateS71500()
        {
            var graph = Graph;
            // Empties the shared graph, so a device from an earlier call is gone after the next
            // call.
            graph.Clear();
            var solution = SolutionFactory.CreateSolution("Solution");
            graph.Add(solution);
            var project = SolutionFactory.CreateProject("Line 1");
            graph.Add(solution, project);
            // The option container the program's initial rule adds to every solution (its base option
            // takes a text, and texts wait for the settings).
            ConfigurationOptionHelper.CreateNewContainerIfNeeded(solution, graph);
            var device = graph.CreateDevice(project, "PLC_1", "S7_1500");
            var rack = S71500Helper.CreateRack(graph, device);
            rack.RackType = "Central";
            S71500Helper.CreateSlots(Products, graph, rack);
            // ElementAt(2) on the slots ordered by position picks the third slot, and it throws if
            // the rack has fewer than three slots.
            graph.CreateModule(graph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).ElementAt(2), "6ES7511-1AK02-0AB0");
            return device;
        }
    }
}
