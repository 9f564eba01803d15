/*
 * Builds the product, group, XML, CSV and migration services once per test run, over the data
 * folder, inside one shared Unity container, and publishes that container through the service
 * locator. The static constructor fills `Database` first, because the group and product services
 * receive it as an explicit constructor argument. Each service is resolved before the next
 * registration needs it, so every registration is a container-controlled singleton shared by all
 * tests. `CreateDatabase` makes further databases for other cultures over the same `Resources`,
 * and these stay outside the container.
 */
using System;
using System.Globalization;
using System.IO;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Platform.Data.CsvResourceService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService;
using Cyravex.SelectionTool.Platform.Data.XmlDatabaseService.CacheGroups;
using Cyravex.SelectionTool.Platform.Data.XmlService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.SelectionTool.Platform.Services;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Platform.Tests
{
    /// <summary>
    /// 035's services over the shipped data folder (App.config: DataFolderPath "/data\"), joined as
    /// the program joins them, behind the service locator. The database service is built from its
    /// cache groups for one culture, as a culture change rebuilds its texts, because the locale
    /// component it subscribes to is not written yet; no edition is active.
    /// </summary>
    internal static class Catalogue
    {
        /// <summary>
        /// The single container every test resolves from; it is filled only in the static
        /// constructor.
        /// </summary>
        public static readonly UnityContainer Container = new UnityContainer();
        public static readonly XmlResourceService Resources = new XmlResourceService();

        static Catalogue()
        {
            // The main assembly is set only when nothing has set it yet, so a test class that ran
            // earlier keeps the assembly it chose.
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Catalogue).Assembly;
            }

            // English is the culture of the registered database, so texts read through `Products`
            // or `Database` come back in English.
            Database = CreateDatabase(new CultureInfo("en"));
            Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"), "1"));
            Container.RegisterType<INonPersistentProductService, NonPersistentProductService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IXmlService, XmlService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ICsvResourceService, CsvResourceService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDeviceMigrationService, MigrationXmlService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(new ContainerControlledLifetimeManager());
            // The database and the already resolved singletons are passed in explicitly, so the
            // group service and the product service share the very same instances the container
            // hands out elsewhere.
            Container.RegisterType<IGroupService, XmlGroupService>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(Database, Container.Resolve<INonPersistentProductService>(), Container.Resolve<ILogger>()));
            // This resolves `IGroupService`, which is registered just above, so the two
            // registrations must stay in this order.
            Container.RegisterType<IProductService, XmlProductService>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(Database, Container.Resolve<IGroupService>(), Container.Resolve<IXmlService>(), null, Container.Resolve<INonPersistentProductService>(),
                    Container.Resolve<ICsvResourceService>(), Container.Resolve<IDeviceMigrationService>(), Container.Resolve<IStandardTo25MmMigrationService>(), Container.Resolve<ILogger>()));
            Container.RegisterType<IDeviceFactoryService, DeviceFactoryService>(new ContainerControlledLifetimeManager());
            // The locator is published last, so that code reaching services through
            // `ServiceLocator` only ever sees a fully registered container.
            var locator = new ServiceLocatorService(Container);
            ServiceLocator.SetAction(() => locator);
        }

        public static XmlDatabaseService Database { get; }

        /// <summary>
        /// Each read resolves again, but the container-controlled lifetime returns the same product
        /// service every time.
        /// </summary>
        public static IProductService Products => Container.Resolve<IProductService>();

        /// <summary>
        /// Each call builds a new database, whose general and text cache groups are loaded for the
        /// given culture; the shared `Resources` instance is reused.
        /// </summary>
        public static XmlDatabaseService CreateDatabase(CultureInfo culture)
        {
            return new XmlDatabaseService(new GeneralCacheGroup(culture, Resources), new TextCacheGroup(culture, Resources), Resources);
        }
    }
}
