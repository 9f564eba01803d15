/*
 * Registers the data, text and product services in one assembly-wide Unity container, once, in the
 * static constructor. Each service is a container-controlled singleton, and the service locator
 * points at this container. Registrations with explicit arguments resolve their dependencies right
 * away, so order matters. The shared graph starts with one solution, and NewDevice puts each new
 * device in a new project of it.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Tests
{
    /// <summary>
    /// The program's services as 054's bootstrapper registers them, behind the service locator, over
    /// 035's data folder (App.config: DataFolderPath). No WPF popup, waiting or dialog service under Mono.
    /// </summary>
    internal static class Services
    {
        public static readonly UnityContainer Container = new UnityContainer();

        static Services()
        {
            // Makes this test assembly the main assembly only when nothing has set one yet.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(Services).Assembly;
            var locator = new ServiceLocatorService(Container);
            ServiceLocator.SetAction(() => locator);
            // Returns a new lifetime manager for each registration, since Unity does not let
            // registrations share one instance.
            var life = (Func<LifetimeManager>)(() => new ContainerControlledLifetimeManager());
            Container.RegisterType<ILogger, Logger>(life(), new InjectionConstructor(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"), "1"));
            Container.RegisterType<IXmlResourceService, XmlResourceService>(life());
            Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(life());
            Container.RegisterType<ILocaleTextService, LocaleTextService>(life());
            Container.RegisterType<ITextAppComponent, TextAppComponent>(life());
            // Get resolves the locale, resource and logger services now, so they must be
            // registered above; the last argument is null.
            Container.RegisterType<IProductDatabaseService, XmlDatabaseService>(life(), new InjectionConstructor(Get<ILocaleAppComponent>(), Get<IXmlResourceService>(), Get<ILogger>(), null));
            Container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(life());
            Container.RegisterType<INonPersistentProductService, NonPersistentProductService>(life());
            Container.RegisterType<IGroupService, XmlGroupService>(life());
            Container.RegisterType<IXmlService, XmlService>(life());
            Container.RegisterType<ICsvResourceService, CsvResourceService>(life());
            Container.RegisterType<IDeviceMigrationService, MigrationXmlService>(life());
            Container.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(life());
            // All of these dependencies must already be registered; the fourth argument is null.
            Container.RegisterType<IProductService, XmlProductService>(life(), new InjectionConstructor(Get<IProductDatabaseService>(), Get<IGroupService>(), Get<IXmlService>(), null,
                Get<INonPersistentProductService>(), Get<ICsvResourceService>(), Get<IDeviceMigrationService>(), Get<IStandardTo25MmMigrationService>(), Get<ILogger>()));
            Container.RegisterType<ISolutionGraph, SolutionGraph>(life());
            // The one solution that every project from NewDevice is added to.
            Get<ISolutionGraph>().Add(SolutionFactory.CreateSolution("Solution"));
        }

        /// <summary>
        /// Every registration is a singleton, so every call returns the same instance.
        /// </summary>
        public static T Get<T>() => Container.Resolve<T>();

        /// <summary>A new project of the solution with one device of the type.</summary>
        public static Device NewDevice(string deviceType)
        {
            var graph = Get<ISolutionGraph>();
            // Named after the current project count ("P0", then "P1"), so each device has a
            // project of its own.
            var project = SolutionFactory.CreateProject("P" + graph.GetProjects(graph.GetSolution()).Count());
            graph.Add(graph.GetSolution(), project);
            // Every device is named "D"; only the type and the project tell them apart.
            return graph.CreateDevice(project, "D", deviceType);
        }
    }
}
