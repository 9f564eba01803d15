/*
 * Sets up, once per AppDomain, the Unity container of singleton services that the rules tests
 * reach through ServiceLocator, and exposes the XML-backed product service built from it.
 * Registrations go in dependency order, because the editions service's arguments are resolved as
 * it is registered, and that is also where AppSettings is first created, after the synchronization
 * context is in place. Products resolves on every access but always gets back the same
 * container-held instance.
 */
using System;
using System.IO;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.MainUIModule;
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

namespace Cyravex.SelectionTool.Base.Rules.Tests
{
    /// <summary>
    /// The container behind the service locator as 054's Bootstrapper sets it up for the rules: 035's
    /// product service over its data folder (App.config: DataFolderPath) and the editions service
    /// reading 054's AppSettings (no edition chosen; Mono can't build the dialog service, which only
    /// shows an edition's load error).
    /// </summary>
    internal static class Env
    {
        private static readonly UnityContainer Container = new UnityContainer();

        static Env()
        {
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(Env).Assembly;
            // The settings look at the recent files on the synchronization context the program's window gives.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Threading.SynchronizationContext());
            var c = Container;
            // Each call makes a new lifetime manager, so every registration gets its own
            // container-controlled lifetime instead of one manager being handed to several
            // registrations.
            var single = (Func<LifetimeManager>)(() => new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(c);
            ServiceLocator.SetAction(() => locator);
            c.RegisterType<ILogger, Logger>(single(), new InjectionConstructor(null, Path.Combine(Path.GetTempPath(), "t004log"), "1"));
            c.RegisterType<IXmlResourceService, XmlResourceService>(single());
            c.RegisterType<ILocaleAppComponent, LocaleAppComponent>(single());
            c.RegisterType<Cyravex.Base.SelectionTool.Settings.IAppSettings, AppSettings>(single());
            c.RegisterType<ILocaleTextService, LocaleTextService>(single());
            c.RegisterType<ITextAppComponent, TextAppComponent>(single());
            c.RegisterType<ITextProvider<string>, TextAppComponent>(single());
            // These Resolve calls run during registration, so the settings, text provider, logger
            // and locale component must be registered above; this is where their singletons are
            // first built.
            c.RegisterType<IEditionsService, EditionsService>(single(), new InjectionConstructor(c.Resolve<Cyravex.Base.SelectionTool.Settings.IAppSettings>(),
                c.Resolve<ITextProvider<string>>(), null, c.Resolve<ILogger>(), c.Resolve<ILocaleAppComponent>()));
            c.RegisterType<IProductDatabaseService, XmlDatabaseService>(single());
            c.RegisterType<IApplicationDatabaseService, XmlDatabaseService>(single());
            c.RegisterType<INonPersistentProductService, NonPersistentProductService>(single());
            c.RegisterType<IGroupService, XmlGroupService>(single());
            c.RegisterType<IXmlService, XmlService>(single());
            c.RegisterType<ICsvResourceService, CsvResourceService>(single());
            c.RegisterType<IDeviceMigrationService, MigrationXmlService>(single());
            c.RegisterType<IStandardTo25MmMigrationService, StandardTo25MmMigrationXmlService>(single());
            // Registered last; nothing builds the product service until a test reads Products.
            c.RegisterType<IProductService, XmlProductService>(single());
        }

        /// <summary>
        /// Each access resolves anew, but the singleton lifetime hands back the instance built on
        /// the first access.
        /// </summary>
        public static IProductService Products => Container.Resolve<IProductService>();
    }
}
