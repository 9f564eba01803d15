using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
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
        /// the plugins and the wizard service, as the program's container registers them, get none of them (as
        /// ProgramContainer's editions service gets no dialog service).
        /// </summary>
        public static void RegisterWithoutWpfServices(UnityContainer container)
        {
            var wpfServices = new[] { typeof(IDialogService), typeof(IPopupService), typeof(IInfoWaitingPopUpService), typeof(INavigationManager) };
            foreach (var registration in container.Registrations.Where(r => r.RegisteredType == typeof(IConfigurationWizardService) || r.RegisteredType == typeof(IDeviceFactoryPlugin)).ToList())
            {
                var values = registration.MappedToType.GetConstructors().Single().GetParameters().Select(p => wpfServices.Contains(p.ParameterType) ? null : container.Resolve(p.ParameterType, null)).ToArray();
                container.RegisterType(registration.RegisteredType, registration.MappedToType, registration.Name, registration.LifetimeManager, new InjectionConstructor(values));
            }
        }
    }
}
