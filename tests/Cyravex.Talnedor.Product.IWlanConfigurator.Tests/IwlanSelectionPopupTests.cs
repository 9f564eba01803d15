using System.Windows.Input;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel.Popups;
using Cyravex.ServiceLocation;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Tests
{
    /// <summary>
    /// The device accessory popup of an IWLAN device's access point, in the program's container, over the
    /// device's core (as the main view model builds it, without the WPF services): the montage kit chosen
    /// there has no empty choice, and the popup's clear (ClearCommand with the option, as the clear button
    /// beside it hands it) takes it off again.
    /// </summary>
    public class IwlanSelectionPopupTests
    {
        [Fact]
        public void TheDeviceAccessoryPopupsClear_TakesTheChosenMontageKitOffAgain()
        {
            // The other tests of this assembly build their device factory service over the locator that Services sets:
            // the program container's locator, which holds the WPF plugins, is taken off again afterwards.
            var previous = ServiceLocator.HasCurrent ? ServiceLocator.Current : null;
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            try
            {
                var products = container.Resolve<IProductService>();
                var graph = container.Resolve<ISolutionGraph>();
                var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Wlan"), "W_1", "IWLAN");
                var wrapper = new ServiceWrapper(container.Resolve<ILocaleAppComponent>(), graph, products, container.Resolve<ILogger>(), container.Resolve<ITextAppComponent>());
                var factory = new IwlanConfiguratorFactory(wrapper);
                var selections = new LocalGraphUserSelectionService(graph, products, device);
                var core = new UserSelectionConfiguratorCore(new IwlanPersistenceManagerWithActions(container.Resolve<ILogger>(), device, selections), container.Resolve<IChangeTrackingService>(),
                    factory, factory.ModelInitializer, container.Resolve<ITextAppComponent>(), container.Resolve<ICommercialService>(), null, container.Resolve<ILocaleAppComponent>(), null, selections);
                IwlanStructureHelper.GetCountryOption(core.Model).Value = "Germany";
                var composition = IwlanStructureHelper.GetDeviceComposition(core.Model, IwlanStructureHelper.GetDevicePage(core.Model));
                IwlanStructureHelper.GetDeviceOption(core.Model, composition).Value = "6GK5788-1FC00-0AA0";
                // As DeviceViewModel opens it for the device's accessories.
                var popup = new DeviceAccesssorySelectionViewModel(core, composition, wrapper, true);
                popup.Refresh();
                var kit = popup.MontageKitOption;
                Assert.False(((ICommand)popup.ClearCommand).CanExecute(kit));
                kit.SelectedValue = "6GK5798-8MG00-0AA0";
                Assert.True(((ICommand)popup.ClearCommand).CanExecute(kit));

                popup.ClearCommand.Execute(kit);
                Assert.False(kit.HasValue);
                Assert.False(((ICommand)popup.ClearCommand).CanExecute(kit));
            }
            finally
            {
                if (previous != null)
                {
                    ServiceLocator.SetAction(() => previous);
                }
            }
        }
    }
}
