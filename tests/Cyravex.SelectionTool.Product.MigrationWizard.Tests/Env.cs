/*
 * Builds one static Unity container for the test assembly the first time Env is touched. It
 * registers the program's services as container-controlled singletons and points the service
 * locator at that container. Most registrations let Unity build the type when it is first
 * resolved. WithoutEditions instead resolves constructor arguments at registration time, so every
 * service those constructors take must already be registered above it. NewProject adds projects to
 * the graph's single solution, creating that solution on first use.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Platform;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.Platform.Text;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Tests
{
    /// <summary>
    /// The program's services over 035's data folder, registered as 054's Bootstrapper registers
    /// them, behind the service locator. The editions service needs 054's AppSettings, still being
    /// brought in: the database and product service get none, and texts (LocaleTextService asks it
    /// for the edition's texts) wait.
    /// </summary>
    internal static class Env
    {
        /// <summary>
        /// Static, so the registrations and the singletons they produce are shared by every test in
        /// the assembly.
        /// </summary>
        public static readonly UnityContainer Container = new UnityContainer();

        static Env()
        {
            // Sets the main assembly only when none is set, keeping any value already there.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            }
            Container.RegisterType<IServiceLocator, ServiceLocatorService>(Single());
            // The action resolves the locator on each call; as a singleton registration it returns
            // the same instance every time.
            ServiceLocator.SetAction(() => Container.Resolve<IServiceLocator>());
            // The logger gets null, a "t040log" path in the temp folder, and "1" as its
            // constructor arguments.
            Container.RegisterType<ILogger, Logger>(Single(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t040log"), "1"));
            Container.RegisterType<IXmlResourceService, XmlResourceService>(Single());
            Container.RegisterType<ILocaleAppComponent, LocaleAppComponent>(Single());
            Container.RegisterType<IEditionsService, EditionsService>(Single());
            Container.RegisterType<ILocaleTextService, LocaleTextService>(Single());
            Container.RegisterType<ITextAppComponent, TextAppComponent>(Single());
            Container.RegisterType<ITextProvider<string>, TextAppComponent>(Single());
            Container.RegisterType<ISolutionGraph, SolutionGraph>(Single());
            Container.RegisterType<INonPersistentProductService, NonPersistentProductService>(Single());
            Container.RegisterType<IXmlService, XmlService>(Single());
            Container.RegisterType<ICsvResourceService, CsvResourceService>(Single());
            Container.RegisterType<IDeviceMigrationService, MigrationXmlService>(Single());
            Container.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(Single());
            // Resolves the constructor's arguments at this point, so their registrations above
            // must already be in place.
            WithoutEditions<IProductDatabaseService, XmlDatabaseService>();
            // Registered plainly, so Unity builds this mapping itself when it is first resolved.
            Container.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(Single());
            Container.RegisterType<IGroupService, XmlGroupService>(Single());
            // Resolves its arguments at this point, including the IProductDatabaseService
            // registered just above, so it must follow every service its constructor takes.
            WithoutEditions<IProductService, XmlProductService>();
            // Registered plainly, so Unity builds it on first resolve rather than with the
            // arguments fixed by WithoutEditions.
            Container.RegisterType<global::Cyravex.Business.Services.IBaseProductService, XmlProductService>(Single());
            Container.RegisterType<IProductApplicationService, ProductApplicationService>(Single());
            Container.RegisterType<ICalculationServiceLocator, CalculationServiceLocator>(Single());
            Container.RegisterType<IDeviceFactoryService, DeviceFactoryService>(Single());
        }

        public static T Get<T>() => Container.Resolve<T>();

        /// <summary>A new project in the solution of the program's solution graph.</summary>
        public static Project NewProject(string name)
        {
            var graph = Get<ISolutionGraph>();
            var solution = graph.GetSolution();
            // The first call finds no solution and adds one named "Solution"; later calls reuse
            // it, so projects from all tests collect there.
            if (solution == null)
            {
                graph.Add(solution = SolutionFactory.CreateSolution("Solution"));
            }
            var project = SolutionFactory.CreateProject(name);
            graph.Add(solution, project);
            return project;
        }

        /// <summary>
        /// A fresh lifetime manager is made per call, because each registration takes its own
        /// instance.
        /// </summary>
        private static LifetimeManager Single() => new ContainerControlledLifetimeManager();

        /// <summary>Registers a service built with every argument resolved but the editions service.</summary>
        private static void WithoutEditions<TFrom, TTo>() where TTo : TFrom
        {
            // Takes the constructor with the most parameters; with constructors of 4 and 6
            // parameters, for example, the 6-parameter one is used, and a tie goes to whichever
            // one GetConstructors lists first.
            var parameters = typeof(TTo).GetConstructors().OrderByDescending(c => c.GetParameters().Length).First().GetParameters();
            // Each IEditionsService parameter gets null, and every other parameter gets the
            // container's default registration of its type, resolved now rather than when TFrom is
            // first resolved.
            Container.RegisterType<TFrom, TTo>(Single(), new InjectionConstructor(parameters
                .Select(p => p.ParameterType == typeof(IEditionsService) ? null : Container.Resolve(p.ParameterType, null)).ToArray()));
        }
    }
}
