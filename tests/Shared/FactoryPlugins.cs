using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Services.Resources;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory;
using Cyravex.Talnedor.Product.IWlanConfigurator.Factory;
using Cyravex.Talnedor.Product.ProductsConfigurator.Factory;
using Cyravex.Talnedor.Product.SiriusConfigurator.Factory;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Unity;

namespace Cyravex.Tests.Shared
{
    /// <summary>
    /// The device factory plugins of the program's container, for the tests that create devices
    /// through 003's DeviceFactoryService.
    /// </summary>
    internal static class FactoryPlugins
    {
        /// <summary>
        /// DeviceFactoryService builds every device factory plugin that 054 registers (Ident, SIRIUS, WLAN,
        /// software controller) and its factories take the accessory type service; their constructors take
        /// 007's dialog and waiting services, 021's popup service and, through the accessory types, 003's
        /// wizard service with the navigation and 024's AppComponent. These load WPF, which Mono can't: here
        /// the plugins and the wizard service get none of them (as ProgramContainer's editions service gets
        /// no dialog service).
        /// </summary>
        public static void RegisterWithoutWpfServices(UnityContainer container)
        {
            container.RegisterType<IConfigurationWizardService, ConfigurationWizardService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                container.Resolve<IChangeTrackingService>(), container.Resolve<IProductService>(), container.Resolve<ILocaleTextService>(), container.Resolve<ILocaleAppComponent>(),
                container.Resolve<ILogger>(), container.Resolve<ISolutionGraph>(), container.Resolve<IMessenger>(), container.Resolve<IXmlResourceService>(), null, null, null));
            var wpfServices = new[] { typeof(IDialogService), typeof(IPopupService), typeof(IInfoWaitingPopUpService) };
            foreach (var plugin in new[] { typeof(RfidSystemsDeviceFactoryPlugin), typeof(SiriusFactoryPlugin), typeof(WlanFactoryPlugin), typeof(CodeReadingSystemsDeviceFactoryPlugin),
                typeof(IdentCommunicationDeviceFactoryPlugin), typeof(SoftwareControllerDeviceFactoryPlugin) })
            {
                var values = plugin.GetConstructors().Single().GetParameters().Select(p => wpfServices.Contains(p.ParameterType) ? null : container.Resolve(p.ParameterType, null)).ToArray();
                container.RegisterType(typeof(IDeviceFactoryPlugin), plugin, plugin.Name, new ContainerControlledLifetimeManager(), new InjectionConstructor(values));
            }
        }
    }
}
