using System;
using System.Globalization;
using System.IO;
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
using Microsoft.Practices.Unity;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// The product catalogue as the program reads it: 035's product service over its data folder
    /// (App.config: DataFolderPath). Its database service is built from its cache groups for
    /// English, as the locale component it follows is not written yet; no edition is active. The
    /// container behind the service locator hands it out.
    /// </summary>
    internal static class Catalogue
    {
        public static readonly UnityContainer Container = new UnityContainer();

        public static readonly IProductService Products = Create();

        private static IProductService Create()
        {
            if (AssemblyHelper.MainAssembly == null)
            {
                AssemblyHelper.MainAssembly = typeof(Catalogue).Assembly;
            }

            var resources = new XmlResourceService();
            var culture = new CultureInfo("en");
            var database = new XmlDatabaseService(new GeneralCacheGroup(culture, resources), new TextCacheGroup(culture, resources), resources);
            var logger = new Logger(null, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"), "1");
            var nonPersistent = new NonPersistentProductService();
            Container.RegisterType<IProductService, XmlProductService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(database,
                new XmlGroupService(database, nonPersistent, logger), new XmlService(), null, nonPersistent, new CsvResourceService(), new MigrationXmlService(),
                new StandardTo25MmMigrationXmlService(), logger));
            return Container.Resolve<IProductService>();
        }
    }
}
