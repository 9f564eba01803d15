using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory;
using Cyravex.Talnedor.Product.IdentConfigurator.ViewModels;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// A composition view model whose option handler reads another option: 056's communication page of
    /// an RFID system, on the configurator core that 056's device factory builds (IdentFactoryHelper) over
    /// the program's services, created as IdentConfiguratorMainViewModel creates it and refreshed as it
    /// refreshes its pages. No WPF popup, waiting or dialog service; no accessory type service, which only
    /// the plant's result page reads and which the container builds through WPF (024's AppComponent).
    /// </summary>
    public class IdentCommunicationPageTests
    {
        [Fact]
        public void TheCommunicationPage_OpensWithItsOptionsRefreshed_AndNoModuleGraphicBeforeAReader()
        {
            var services = Catalogue.Container;
            var graph = services.Resolve<ISolutionGraph>();
            if (graph.GetSolution() == null)
                graph.Add(SolutionFactory.CreateSolution("Solution"));
            var project = SolutionFactory.CreateProject("Project");
            graph.Add(graph.GetSolution(), project);
            var device = graph.CreateDevice(project, "D", "RfidSystems");
            var wrapper = new ServiceWrapper(Catalogue.Products, services.Resolve<ILocaleAppComponent>(), services.Resolve<ILogger>(),
                services.Resolve<ITextAppComponent>(), null, graph, device, services.Resolve<IChangeTrackingService>(), services.Resolve<ICommercialService>(),
                null, null, null, null);
            var page = new CommunicationPageViewModel(IdentFactoryHelper.CreateCore(device, wrapper, IdentFactoryHelper.CreateFactory(device, wrapper)), wrapper);

            page.Refresh();

            // Without a reader there is no communication module to choose, so no module graphic.
            Assert.Empty(page.CommunicationModuleMlfbOption.AvailableValues);
            Assert.False(page.CommunicationModuleMlfbOption.HasValue);
            Assert.Null(page.CommunicationModuleImageName);
        }
    }
}
