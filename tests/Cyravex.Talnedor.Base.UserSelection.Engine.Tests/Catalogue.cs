using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory;
using Cyravex.Talnedor.Product.IWlanConfigurator.Factory;
using Cyravex.Talnedor.Product.ProductsConfigurator.Factory;
using Cyravex.Talnedor.Product.SiriusConfigurator.Factory;
using Microsoft.Practices.Unity;
using Cyravex.Tests.Shared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// The product catalogue as the program reads it: the container as 054's Bootstrapper configures
    /// it (tests/Shared/ProgramContainer.cs), with 035's product service over its data folder
    /// (App.config: DataFolderPath) and the editions service reading 054's AppSettings; no edition
    /// is active. The device factory service takes every device factory plugin; the plugins, and the
    /// accessory type service through the configuration wizard service, take 007's dialog and waiting
    /// services, 021's popup service and 052's navigation manager (it takes 024's AppComponent), which
    /// hold WPF types: these are registered as the Bootstrapper registers them but given none of them.
    /// </summary>
    internal static class Catalogue
    {
        public static readonly UnityContainer Container = CreateContainer();

        public static readonly IProductService Products = Container.Resolve<IProductService>();

        private static UnityContainer CreateContainer()
        {
            var container = ProgramContainer.Create(typeof(Catalogue).Assembly);
            var products = container.Resolve<IProductService>();
            var locale = container.Resolve<ILocaleAppComponent>();
            var logger = container.Resolve<ILogger>();
            var texts = container.Resolve<ITextAppComponent>();
            var changes = container.Resolve<IChangeTrackingService>();
            var commercial = container.Resolve<ICommercialService>();
            container.RegisterType<IConfigurationWizardService, ConfigurationWizardService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(changes, products,
                container.Resolve<ILocaleTextService>(), locale, logger, container.Resolve<ISolutionGraph>(), container.Resolve<IMessenger>(), container.Resolve<IXmlResourceService>(),
                null, null, null));
            var accessoryTypes = container.Resolve<IAccessoryTypeService>();
            container.RegisterType<IDeviceFactoryPlugin, RfidSystemsDeviceFactoryPlugin>(nameof(RfidSystemsDeviceFactoryPlugin), new ContainerControlledLifetimeManager(),
                new InjectionConstructor(products, locale, logger, texts, null, changes, commercial, null, null, container.Resolve<IUserSelectionService>(), accessoryTypes));
            container.RegisterType<IDeviceFactoryPlugin, SiriusFactoryPlugin>(nameof(SiriusFactoryPlugin), new ContainerControlledLifetimeManager(),
                new InjectionConstructor(locale, accessoryTypes, products, container.Resolve<IConfigurationWizardService>(), null, logger, changes, commercial, texts, null, null));
            container.RegisterType<IDeviceFactoryPlugin, WlanFactoryPlugin>(nameof(WlanFactoryPlugin), new ContainerControlledLifetimeManager(),
                new InjectionConstructor(locale, products, logger, changes, commercial, texts, null, null));
            container.RegisterType<IDeviceFactoryPlugin, CodeReadingSystemsDeviceFactoryPlugin>(nameof(CodeReadingSystemsDeviceFactoryPlugin), new ContainerControlledLifetimeManager(),
                new InjectionConstructor(products, locale, logger, texts, null, changes, commercial, null, null, accessoryTypes));
            container.RegisterType<IDeviceFactoryPlugin, IdentCommunicationDeviceFactoryPlugin>(nameof(IdentCommunicationDeviceFactoryPlugin), new ContainerControlledLifetimeManager(),
                new InjectionConstructor(products, locale, logger, texts, null, changes, commercial, null, null, accessoryTypes));
            container.RegisterType<IDeviceFactoryPlugin, SoftwareControllerDeviceFactoryPlugin>(nameof(SoftwareControllerDeviceFactoryPlugin), new ContainerControlledLifetimeManager(),
                new InjectionConstructor(locale, accessoryTypes, products, texts, container.Resolve<IStateMachineClientBusiness>(), container.Resolve<IStateMachineClientApplication>(),
                    changes, logger, null, commercial, null));
            return container;
        }
    }
}
